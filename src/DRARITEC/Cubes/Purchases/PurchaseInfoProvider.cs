using System;
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.UI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DRARITEC.Cubes.Purchases
{
    public enum PurchaseItemStates
    {
        NonPurchasable,
        Purchasable,
        Purchased
    }

    public enum PurchaseResult
    {
        Completed,
        Failed
    }

    /// <summary>
    /// Answers from ConfigProducts and the store what the player owns.
    /// </summary>
    public class PurchaseInfoProvider
    {
        private static PurchaseInfoProvider _instance;

        private readonly ConfigProducts _products = Resources.Load<ConfigProducts>(nameof(ConfigProducts));

        public static PurchaseInfoProvider Instance => _instance ?? (_instance = new PurchaseInfoProvider());

        public bool IsSubscriptionPurchased => _products.Products.Any(p => p.IsSubscription && Store.IsOwned(p.Id));

        public bool IsAllNonConsumablePurchased => _products.Products.OfType<ConfigProductObjectsPack>().All(p => Store.IsOwned(p.Id));

        /// <summary>
        /// An element in no pack is NonPurchasable; else Purchased once its pack is owned.
        /// </summary>
        public PurchaseItemStates GetPurchaseItemState(string prefabName)
        {
            var pack = _products.Products.OfType<ConfigProductObjectsPack>().FirstOrDefault(p => p.ObjectIds.Contains(prefabName));
            if (pack == null)
                return PurchaseItemStates.NonPurchasable;
            return Store.IsOwned(pack.Id) ? PurchaseItemStates.Purchased : PurchaseItemStates.Purchasable;
        }
    }

    /// <summary>
    /// Opens the store's offers.
    /// </summary>
    public class PurchaseHelper
    {
        public const string SubscriptionWindow = "SubscriptionWindow";

        public static PurchaseHelper Instance { get; } = new PurchaseHelper();

        /// <summary>
        /// Opens the subscription offer and calls back when it closes.
        /// </summary>
        public void ShowSubscriptionOffer(Action onClose = null)
        {
            var window = UnityEngine.Object.FindObjectOfType<UIController>().OpenWindow(SubscriptionWindow);
            if (onClose != null)
                window.Closing += onClose;
        }
    }

    /// <summary>
    /// Buys products through the store and reports how each purchase ended.
    /// </summary>
    public class InappController : MonoBehaviour
    {
        public event Action<PurchaseResult, string> OnPurchaseProcessCompleted;

        private void Awake()
        {
            Store.PurchaseProcessed += OnStorePurchaseProcessed;
        }

        private void OnDestroy()
        {
            Store.PurchaseProcessed -= OnStorePurchaseProcessed;
        }

        public void BuyProduct(string productId)
        {
            Store.Purchase(productId);
        }

        private void OnStorePurchaseProcessed(string productId, bool completed)
        {
            OnPurchaseProcessCompleted?.Invoke(completed ? PurchaseResult.Completed : PurchaseResult.Failed, productId);
        }
    }
}
