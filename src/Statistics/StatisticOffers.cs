/*
 * Helpers that turn mission and offer events into StatisticsSender calls, logging each one first.
 */
using DRARITEC.Cubes.Config;
using System.Linq;
using UnityEngine;

namespace Statistics
{
    public static class StatisticMission
    {
        public static void SetMissionComplete(int mission)
        {
            Debug.LogFormat("отправлен ивент - миссия {0} завершена", mission);
            // Sends Mission with {"Done": number}, e.g. {"Done": "3"} for mission 3.
            StatisticsSender.SendEvent(StatisticsEventType.Mission.ToString(), StatisticsEventkey.Done.ToString(), mission.ToString());
        }
    }

    public static class StatisticOffers
    {
        public static void SendShowOrBuyOffersStat(StatisticsEventkey buyOrshow, string from, BaseConfigProduct product)
        {
            // Products whose StatEvent is none are not reported.
            if (product.StatEvent  != StatisticsEventData.none)
            {
                Debug.LogFormat("Купил или показал оффер {0} и тип оффера {1} и откуда оффер  {2}", buyOrshow.ToString(), product.StatEvent.ToString(), from);
                // Sent as Offer with {action: {source: product event}}, the nesting built by
                // StatisticsSender.GetDictionary.
                StatisticsSender.SendEvent(StatisticsEventType.Offer.ToString(), 
                    buyOrshow.ToString(),
                    from,
                    product.StatEvent.ToString());
            }
        }

        public static void SendBuySubcription(BaseConfigProduct otherProduct)
        {
            if (otherProduct.StatEvent != StatisticsEventData.none)
            {
                Debug.LogFormat("Купил подписку вместо {0}", otherProduct.StatEvent.ToString());
                // Sent as Offer with {"Buy": {"subscribe": event of the product the subscription
                // replaced}}.
                StatisticsSender.SendEvent(StatisticsEventType.Offer.ToString(), StatisticsEventkey.Buy.ToString(), StatisticsEventData.subscribe.ToString(), otherProduct.StatEvent.ToString());
            }
        }
    }
}
