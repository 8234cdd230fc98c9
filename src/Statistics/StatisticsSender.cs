/*
 * Static fan-out of analytics events to every registered sender in registration order; with no
 * senders added, events go nowhere. The parameter overload folds its string arguments into one
 * dictionary.
 */
using DRARITEC.Cubes.Config;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Statistics
{
    public static class StatisticsSender
    {
        /// <summary>
        /// Not deduplicated: a sender added twice gets every event twice.
        /// </summary>
        private static readonly List<ISender> _senders = new List<ISender>();

        public static void AddSender(ISender sender)
        {
            _senders.Add(sender);
        }

        public static void SendEvent(string message)
        {
            foreach (var sender in _senders)
            {
                sender.SendEvent(message);
            }
        }

        public static void SendEvent(string message, string parametre0, params string[] parametres)
        {
            // With only parametre0 the data is {parametre0: "1"}; with more, GetDictionary nests
            // them, and the Any check keeps Last from running on an empty array.
            Dictionary<string, object> dictionary = parametres.Any() ? GetDictionary(parametre0, parametres) : new Dictionary<string, object>() { { parametre0, "1" } };

            foreach (var sender in _senders)
            {
                sender.SendEvent(message, dictionary);
            }
        }

        /// <summary>
        /// Builds nesting from the end. For key "Offer", values ["Buy","shop","x"]: "x" becomes
        /// {"shop":"x"}, then {"Buy": that dictionary}, then {"Offer": that}.
        /// </summary>
        private static Dictionary<string, object> GetDictionary(string key, string[] values)
        {
            object lastDictionary = values.Last();

            for (int i = values.Length - 2; i >= 0; i--)
            {
                // Each pass wraps the value built so far under the key at index i, walking from
                // the second-to-last entry down to the first.
                lastDictionary = new Dictionary<string, object>() { { values[i], lastDictionary } };
            }

            Debug.LogFormat("Отправка статистики - stat value {0}, stat obj {1}", key, lastDictionary.ToString());
            return new Dictionary<string, object>() { { key, lastDictionary } };
        }
    }
}
