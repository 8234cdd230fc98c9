/*
 * Shows the subscription offer during the tutorial unless a subscription or all non-consumables
 * are already bought. Complete is passed as the offer's close callback and removes the purchase
 * listener. Show and buy events are sent to statistics under an offer name chosen by a template
 * flag.
 */
using Newtonsoft.Json;
using UnityDI;
using DRARITEC.Cubes.Purchases;

namespace DRARITEC.Cubes.UI
{
    public class StepTutorialShowSubscription : TutorialStepBase
    {
        private const string Offer = "Offer";
        private const string Tutorial = "tutorial";
        private const string OfferSolo = "offer_solo";
        private const string Show = "show";
        private const string Buy = "buy";

		[Dependency]
		public InappController InappController { get; private set; }

        private bool _showingOnStart;

        /// <summary>
        /// Example: with ShowSubscriptionOfferOnStart true the name is offer_solo1; otherwise it is
        /// offer_solo2.
        /// </summary>
        private string OfferName => OfferSolo + (_showingOnStart ? "1" : "2");

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
			_showingOnStart = data.ShowSubscriptionOfferOnStart;
        }

        public override void Start()
        {
            base.Start();
            // Buyers of either kind skip the offer and complete without the show event.
            if (PurchaseInfoProvider.Instance.IsSubscriptionPurchased || PurchaseInfoProvider.Instance.IsAllNonConsumablePurchased)
            {
				CompleteWithoutShowing();
				return;
            }

			ShowSubscriptionOffer(Complete);
        }

        public override void Complete()
        {
            InappController.OnPurchaseProcessCompleted -= OnProcessPurchaseCompleted;
            base.Complete();
        }

		private void ShowSubscriptionOffer(System.Action onClose = null)
        {
			// The purchase listener is added before the offer opens and stays until Complete
			// removes it.
			InappController.OnPurchaseProcessCompleted += OnProcessPurchaseCompleted;
			PurchaseHelper.Instance.ShowSubscriptionOffer(onClose);
            Statistics.StatisticsSender.SendEvent(Offer, Tutorial, OfferName, Show);
        }

        private void OnProcessPurchaseCompleted(PurchaseResult result, string purchaseId)
        {
            // Only completed purchases send the buy event; other results are ignored.
            if (result != PurchaseResult.Completed)
                return;

            Statistics.StatisticsSender.SendEvent(Offer, Tutorial, OfferName, Buy);
        }

        private void CompleteWithoutShowing()
        {
            // On the path where no offer is shown, the inherited dataStat is set to the default
            // statistics data before completing.
            dataStat = Statistics.StatisticsEventData.defaultData;
            Complete();
        }
    }
}
