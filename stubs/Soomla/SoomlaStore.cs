// Stand-in for the Soomla Store SDK (store, inventory, events), not the SDK: the balances of the
// game's virtual items are really kept, persisted in PlayerPrefs under "soomla_balance_<itemId>";
// goods are bought with virtual currency by their price. Billing is not here: a market purchase
// answers unpaid (cancelled), a restore finds nothing, and a market item's balance is kept in memory
// only, never read from saved prefs, so only a caller's own GiveItem sets it. Initialize raises its
// event at once (its caller reads the store ready on return); the other events come back from the
// native store in the next frame, as on a device.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<int> OnUnexpectedStoreError = delegate { };
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
        public static Action OnRestoreTransactionsStarted = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
    }

    public static class SoomlaStore
    {
        private const string RESTORED_KEY = "soomla_transactions_restored";
        private static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        public static bool Initialized { get; private set; }

        /// <summary>Takes the game's currencies, goods and currency packs, then raises OnSoomlaStoreInitialized.</summary>
        public static bool Initialize(IStoreAssets storeAssets)
        {
            foreach (VirtualItem item in storeAssets.GetCurrencies().Concat<VirtualItem>(storeAssets.GetGoods())
                .Concat(storeAssets.GetCurrencyPacks()))
            {
                items[item.ID] = item;
            }
            Initialized = true;
            StoreEvents.OnSoomlaStoreInitialized();
            return true;
        }

        internal static VirtualItem Find(string itemId)
        {
            VirtualItem item;
            if (!items.TryGetValue(itemId, out item))
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            return item;
        }

        /// <summary>Whether the item is sold for real money through the market (billing).</summary>
        internal static bool IsMarketItem(string itemId)
        {
            VirtualItem item;
            return items.TryGetValue(itemId, out item) && (item as PurchasableVirtualItem)?.PurchaseType is PurchaseWithMarket;
        }

        public static bool TransactionsAlreadyRestored()
        {
            return PlayerPrefs.GetInt(RESTORED_KEY) == 1;
        }

        /// <summary>Before Initialize the billing service isn't set up: an unexpected error (code 0).</summary>
        public static void RestoreTransactions()
        {
            if (!Initialized)
            {
                Raise(() => StoreEvents.OnUnexpectedStoreError(0));
                return;
            }
            Raise(() => StoreEvents.OnRestoreTransactionsStarted());
            Debug.Log("Store: restore transactions: billing is not here, no purchases found");
            PlayerPrefs.SetInt(RESTORED_KEY, 1);
            Raise(() => StoreEvents.OnRestoreTransactionsFinished(true));
        }

        /// <summary>An event from the native store: raised on the main thread in the next frame.</summary>
        internal static void Raise(Action storeEvent)
        {
            NativeMessages.Post(storeEvent);
        }

        internal static void BuyWithMarket(PurchasableVirtualItem item, MarketItem market)
        {
            string what = "Store: market purchase of " + market.ProductId + " (" + market.Price + ")";
            Debug.Log(what + ": billing is not here, not paid");
            Raise(() => StoreEvents.OnMarketPurchaseCancelled(item));
        }
    }

    public static class StoreInventory
    {
        private static readonly Dictionary<string, int> marketBalances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            if (SoomlaStore.IsMarketItem(itemId))
            {
                marketBalances.TryGetValue(itemId, out int balance);
                return balance;
            }
            return PlayerPrefs.GetInt("soomla_balance_" + itemId);
        }

        /// <summary>
        /// Market items go to the market; others are paid with their virtual price, or throw
        /// InsufficientFundsException. A lifetime good already owned is not bought again.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            var item = SoomlaStore.Find(itemId) as PurchasableVirtualItem;
            if (item == null)
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            if (item is LifetimeVG && GetItemBalance(itemId) > 0)
            {
                return;
            }
            var market = item.PurchaseType as PurchaseWithMarket;
            if (market != null)
            {
                SoomlaStore.BuyWithMarket(item, market.MarketItem);
                return;
            }
            var price = (PurchaseWithVirtualItem)item.PurchaseType;
            if (GetItemBalance(price.TargetItemId) < price.Amount)
            {
                throw new InsufficientFundsException(itemId);
            }
            TakeItem(price.TargetItemId, price.Amount);
            GiveItem(itemId, 1);
            SoomlaStore.Raise(() => StoreEvents.OnItemPurchased(item, ""));
        }

        public static void GiveItem(string itemId, int amount)
        {
            Change(itemId, amount);
        }

        public static void TakeItem(string itemId, int amount)
        {
            Change(itemId, -amount);
        }

        /// <summary>
        /// A currency pack changes its currency by CurrencyAmount each. Balances stay at 0 or more, a
        /// lifetime good's at 1 or less. A currency change raises OnCurrencyBalanceChanged.
        /// </summary>
        private static void Change(string itemId, int amount)
        {
            VirtualItem item = SoomlaStore.Find(itemId);
            var pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                Change(pack.CurrencyItemID, pack.CurrencyAmount * amount);
                return;
            }
            int old = GetItemBalance(itemId);
            int balance = Math.Max(0, old + amount);
            if (item is LifetimeVG)
            {
                balance = Math.Min(balance, 1);
            }
            if (SoomlaStore.IsMarketItem(itemId))
            {
                marketBalances[itemId] = balance;
            }
            else
            {
                PlayerPrefs.SetInt("soomla_balance_" + itemId, balance);
            }
            var currency = item as VirtualCurrency;
            if (currency != null)
            {
                SoomlaStore.Raise(() => StoreEvents.OnCurrencyBalanceChanged(currency, balance, balance - old));
            }
        }
    }
}
