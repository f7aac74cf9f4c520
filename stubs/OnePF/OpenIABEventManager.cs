// Stand-in for the OpenIAB (OnePF) event manager: the billing events the game listens to, raised by the
// billing stand-in in OpenIAB.cs (the store answers unpaid).
using System;

namespace OnePF
{
    public class OpenIABEventManager : UnityEngine.MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action restoreSucceededEvent;
        public static event Action<string> restoreFailedEvent;

        /// <summary>
        /// Only seven events get a raiser: billingNotSupportedEvent, queryInventoryFailedEvent,
        /// transactionRestoredEvent and restoreFailedEvent never fire here, unlike OpenIAB, where
        /// the store raises them.
        /// </summary>
        internal static void BillingSupported() => billingSupportedEvent?.Invoke();
        internal static void QueryInventorySucceeded(Inventory inventory) => queryInventorySucceededEvent?.Invoke(inventory);
        internal static void PurchaseSucceeded(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
        internal static void PurchaseFailed(int code, string message) => purchaseFailedEvent?.Invoke(code, message);
        internal static void ConsumeSucceeded(Purchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
        internal static void ConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
        internal static void RestoreSucceeded() => restoreSucceededEvent?.Invoke();
    }
}
