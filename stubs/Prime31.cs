// Stand-in for the Prime31 in-app billing plugin: a store that is never paid, so every purchase fails unless a test grants it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class IAP
    {
        /// <summary>
        /// The only way a purchase succeeds: a test adds the productId here. Nothing outside tests
        /// may touch it.
        /// </summary>
        public static readonly HashSet<string> testGrants = new HashSet<string>();

        /// <summary>Non-consumables bought so far (only test-granted ones).</summary>
        public static List<GooglePurchase> androidPurchasedItems { get; } = new List<GooglePurchase>();

        public static void init(string androidPublicKey)
        {
            Debug.Log("IAP: init");
        }

        /// <summary>Calls back at once with an empty product list.</summary>
        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            Debug.Log("IAP: product data requested, none available");
            completionHandler(new List<IAPProduct>());
        }

        public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            Purchase(productId, false, completionHandler);
        }

        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            Purchase(productId, true, completionHandler);
        }

        /// <summary>Finds nothing to restore, so the handler is never called.</summary>
        public static void restoreCompletedTransactions(Action<string> completionHandler)
        {
            Debug.Log("IAP: restore found no purchases");
        }

        private static void Purchase(string productId, bool nonConsumable, Action<bool, string> completionHandler)
        {
            if (!testGrants.Contains(productId))
            {
                Debug.Log("IAP: purchase of " + productId + " failed");
                completionHandler(false, "billing unavailable: unpaid stand-in");
                return;
            }
            if (nonConsumable && !androidPurchasedItems.Exists(p => p.productId == productId))
                androidPurchasedItems.Add(new GooglePurchase(productId));
            Debug.Log("IAP: purchase of " + productId + " succeeded");
            completionHandler(true, null);
        }
    }

    /// <summary>A product from the store; the stand-in store never lists any.</summary>
    public class IAPProduct
    {
    }

    public class GooglePurchase
    {
        internal GooglePurchase(string productId) { this.productId = productId; }

        public string productId { get; private set; }
    }

    public static class Utils
    {
        /// <summary>Logs an object; a list is logged as its items in brackets.</summary>
        public static void logObject(object obj)
        {
            Debug.Log("Prime31: " + Format(obj));
        }

        private static string Format(object obj)
        {
            if (obj == null) return "null";
            GooglePurchase purchase = obj as GooglePurchase;
            if (purchase != null) return purchase.productId;
            IEnumerable items = obj as IEnumerable;
            if (items == null || obj is string) return obj.ToString();
            List<string> parts = new List<string>();
            foreach (object item in items) parts.Add(Format(item));
            return "[" + string.Join(", ", parts) + "]";
        }
    }
}
