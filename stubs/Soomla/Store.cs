// Stand-in for the Soomla store (Soomla.Store): SoomlaStore, StoreInventory and StoreEvents. Balances are
// kept in PlayerPrefs; real-money purchases are always refused and restore finds nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action<int> OnUnexpectedStoreError;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void SoomlaStoreInitialized() => OnSoomlaStoreInitialized?.Invoke();
        internal static void ItemPurchaseStarted(PurchasableVirtualItem item) => OnItemPurchaseStarted?.Invoke(item);
        internal static void ItemPurchased(PurchasableVirtualItem item, string payload) => OnItemPurchased?.Invoke(item, payload);
        internal static void CurrencyBalanceChanged(VirtualCurrency currency, int balance, int added) => OnCurrencyBalanceChanged?.Invoke(currency, balance, added);
        internal static void MarketPurchaseCancelled(PurchasableVirtualItem item) => OnMarketPurchaseCancelled?.Invoke(item);
        internal static void RestoreTransactionsStarted() => OnRestoreTransactionsStarted?.Invoke();
        internal static void RestoreTransactionsFinished(bool success) => OnRestoreTransactionsFinished?.Invoke(success);

        internal static void Reset()
        {
            OnSoomlaStoreInitialized = null; OnItemPurchaseStarted = null; OnItemPurchased = null;
            OnCurrencyBalanceChanged = null; OnMarketPurchaseCancelled = null; OnUnexpectedStoreError = null;
            OnRestoreTransactionsStarted = null; OnRestoreTransactionsFinished = null;
        }
    }

    public static class SoomlaStore
    {
        internal static readonly Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();

        public static bool Initialized { get; private set; }

        public static bool Initialize(IStoreAssets assets)
        {
            // Only currencies and goods are registered, so StoreInventory calls with a currency
            // pack's id throw VirtualItemNotFoundException here, unlike Soomla, which also
            // registers the packs.
            Items.Clear();
            foreach (VirtualCurrency currency in assets.GetCurrencies()) Items[currency.ID] = currency;
            foreach (VirtualGood good in assets.GetGoods()) Items[good.ID] = good;
            Initialized = true;
            StoreEvents.SoomlaStoreInitialized();
            return true;
        }

        // Nothing was ever bought with real money, so there is nothing to restore.
        public static void RestoreTransactions()
        {
            StoreEvents.RestoreTransactionsStarted();
            Console.WriteLine("[store] restore purchases: nothing to restore");
            StoreEvents.RestoreTransactionsFinished(true);
        }

        internal static void Reset()
        {
            Items.Clear();
            Initialized = false;
            StoreEvents.Reset();
        }
    }

    public static class StoreInventory
    {
        static VirtualItem Find(string itemId)
        {
            if (itemId == null || !SoomlaStore.Items.TryGetValue(itemId, out VirtualItem item))
                throw new VirtualItemNotFoundException(itemId);
            return item;
        }

        static string Key(string itemId) => "soomla.balance." + itemId;

        public static int GetItemBalance(string itemId)
        {
            Find(itemId);
            return PlayerPrefs.GetInt(Key(itemId));
        }

        public static void GiveItem(string itemId, int amount) => Change(Find(itemId), amount);

        public static void TakeItem(string itemId, int amount) => Change(Find(itemId), -amount);

        static void Change(VirtualItem item, int amount)
        {
            int before = PlayerPrefs.GetInt(Key(item.ID));
            int balance = Math.Max(0, before + amount);
            if (item is LifetimeVG)
                balance = Math.Min(balance, 1);
            PlayerPrefs.SetInt(Key(item.ID), balance);
            // Only currency changes raise an event here, while Soomla also raises
            // OnGoodBalanceChanged when a good's balance changes.
            if (item is VirtualCurrency currency)
                StoreEvents.CurrencyBalanceChanged(currency, balance, balance - before);
        }

        public static void BuyItem(string itemId)
        {
            if (!(Find(itemId) is PurchasableVirtualItem item))
                throw new VirtualItemNotFoundException(itemId);
            if (item is LifetimeVG && GetItemBalance(itemId) >= 1)
                return;

            if (item.PurchaseType is PurchaseWithMarket market)
            {
                StoreEvents.ItemPurchaseStarted(item);
                Console.WriteLine("[store] purchase refused: " + market.ProductId + " (" + market.Price.ToString(System.Globalization.CultureInfo.InvariantCulture) + ") - no billing service");
                StoreEvents.MarketPurchaseCancelled(item);
                return;
            }

            var price = (PurchaseWithVirtualItem)item.PurchaseType;
            if (GetItemBalance(price.TargetItemId) < price.Amount)
                throw new InsufficientFundsException(price.TargetItemId);
            StoreEvents.ItemPurchaseStarted(item);
            TakeItem(price.TargetItemId, price.Amount);
            GiveItem(itemId, 1);
            StoreEvents.ItemPurchased(item, "");
        }
    }
}
