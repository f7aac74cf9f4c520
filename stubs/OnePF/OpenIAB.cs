// Stand-in for the OpenIAB (OnePF) billing plug-in: the store answers unpaid. init reports billing supported,
// purchaseProduct fails, queryInventory owns nothing, restoreTransactions restores nothing, consumeProduct
// succeeds; each event is raised synchronously inside the call. Only a test's own call to
// OpenIAB.MarkNextPurchasePaid makes a purchase succeed.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace OnePF
{
    public static class OpenIAB
    {
        static readonly Dictionary<string, Purchase> paidNext = new Dictionary<string, Purchase>();

        /// <summary>
        /// The options are ignored here; the plug-in uses them to choose and verify a store.
        /// </summary>
        public static void init(Options options) => OpenIABEventManager.BillingSupported();
        public static void enableDebugLogging(bool enabled) { }
        /// <summary>
        /// The mapping is dropped here; the plug-in translates each game SKU to the store's own
        /// SKU.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { }
        public static void queryInventory(string[] inAppSkus) => OpenIABEventManager.QueryInventorySucceeded(new Inventory());
        public static void restoreTransactions() => OpenIABEventManager.RestoreSucceeded();

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (sku != null && paidNext.Remove(sku, out Purchase paid))
                OpenIABEventManager.PurchaseSucceeded(paid);
            else
                OpenIABEventManager.PurchaseFailed(6, "unpaid (billing stand-in)");
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (purchase == null) OpenIABEventManager.ConsumeFailed("no purchase to consume");
            else OpenIABEventManager.ConsumeSucceeded(purchase);
        }

        /// <summary>TEST ONLY: the next purchaseProduct(sku) succeeds with a Purchase carrying these values
        /// (Receipt = originalJson); the game's own signature check still decides. Nothing else makes a purchase paid.</summary>
        public static void MarkNextPurchasePaid(string sku, string originalJson, string signature) =>
            paidNext[sku] = new Purchase(sku, originalJson, signature);
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
        public const string STORE_AMAZON = "com.amazon.apps";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    /// <summary>
    /// Each enum keeps only the value Options uses; the plug-in also defines other verify modes and
    /// search strategies.
    /// </summary>
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }
    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT = 2 }

    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        public bool checkInventory = true;
        public string[] availableStoreNames = new string[0];
        public string[] prefferedStoreNames = new string[0];
    }

    public class Purchase
    {
        internal Purchase(string sku, string originalJson, string signature)
        {
            Sku = sku; OriginalJson = originalJson; Signature = signature; Receipt = originalJson;
        }
        public string Sku { get; }
        public string OriginalJson { get; }
        public string Signature { get; }
        public string Receipt { get; }
        public string Serialize() => JsonSerializer.Serialize(new Dictionary<string, string>
            { ["sku"] = Sku, ["originalJson"] = OriginalJson, ["signature"] = Signature, ["receipt"] = Receipt },
            new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
    }

    public class SkuDetails
    {
        internal SkuDetails() { }
        public string Sku { get; private set; }
        public string Price { get; private set; }
        public string PriceValue { get; private set; }
        public string Description { get; private set; }
    }

    public class Inventory
    {
        internal Inventory() { }
        /// <summary>
        /// Always empty here, so prices and descriptions are never available; the plug-in lists the
        /// details of the queried SKUs.
        /// </summary>
        public List<SkuDetails> GetAllAvailableSkus() => new List<SkuDetails>();
        public List<string> GetAllOwnedSkus() => new List<string>();
        public Purchase GetPurchase(string sku) => null;
        public override string ToString() => "{purchaseMap:{},skuMap:{}}";
    }
}
