/*
 * Describes the store's products as an asset. Each product has an id, a subscription flag and a
 * statistics event, and a pack also lists the object ids it contains.
 */
using System;
using System.Collections.Generic;
using Statistics;
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    /// <summary>
    /// The store's products: the subscription and the object packs.
    /// </summary>
    public class ConfigProducts : ScriptableObject
    {
        public List<BaseConfigProduct> Products = new List<BaseConfigProduct>();
    }

    [Serializable]
    public class BaseConfigProduct
    {
        public string Id;
        public bool IsSubscription;
        /// <summary>
        /// A product sends no statistics event unless one is set.
        /// </summary>
        public StatisticsEventData StatEvent = StatisticsEventData.none;
    }

    [Serializable]
    public class ConfigProductObjectsPack : BaseConfigProduct
    {
        /// <summary>
        /// A pack starts with an empty list of object ids.
        /// </summary>
        public List<string> ObjectIds = new List<string>();
    }
}
