// Stand-in for the Soomla store (Soomla.Store): the catalogue types that a game's IStoreAssets returns.
using System;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ID;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ID = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    // A good owned once for good: its balance is 0 or 1.
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    /// <summary>
    /// No members here, whereas Soomla's pack names the currency and the amount it gives.
    /// </summary>
    public abstract class VirtualCurrencyPack { }

    /// <summary>
    /// No members here, whereas Soomla's category holds a name and the ids of its items.
    /// </summary>
    public abstract class VirtualCategory { }

    public abstract class PurchaseType { }

    // Real money through the platform's market.
    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    // A price in another item of the store (a currency).
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }
    }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId) : base("Not enough " + itemId) { }
    }

    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("No item with id " + itemId) { }
    }
}
