// Stand-in for the app store behind Unity IAP: it owns nothing and every purchase fails. Only a
// test's own call to MarkOwned completes a purchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        private static readonly HashSet<string> _owned = new HashSet<string>();

        /// <summary>
        /// A product id and whether its purchase completed.
        /// </summary>
        public static event Action<string, bool> PurchaseProcessed;

        public static bool IsOwned(string productId) => _owned.Contains(productId);

        public static void Purchase(string productId) => PurchaseProcessed?.Invoke(productId, false);

        public static void MarkOwned(string productId)
        {
            _owned.Add(productId);
            PurchaseProcessed?.Invoke(productId, true);
        }

        public static void Clear() => _owned.Clear();
    }
}
