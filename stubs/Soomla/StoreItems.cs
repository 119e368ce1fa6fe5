// Stand-in for the Soomla Store SDK's item model (the store assets a game declares), not the SDK:
// plain data classes with the constructors a game's IStoreAssets uses, and the SDK's exceptions.
using System;

namespace Soomla
{
    public class SoomlaEntity<T>
    {
        public string ID { get; private set; }

        protected SoomlaEntity(string name, string description, string id)
        {
            ID = id;
        }
    }
}

namespace Soomla.Store
{
    /// <summary>What the game gives the store at SoomlaStore.Initialize.</summary>
    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public abstract class VirtualItem : SoomlaEntity<VirtualItem>
    {
        protected VirtualItem(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType { get; private set; }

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

    /// <summary>Bought once and kept for good: its balance is 0 or 1.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    /// <summary>Buying or giving one pack adds currencyAmount of the currency currencyItemId.</summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount { get; private set; }
        public string CurrencyItemID { get; private set; }

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
            string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemID = currencyItemId;
        }
    }

    public abstract class PurchaseType { }

    /// <summary>Paid with amount of the virtual item targetItemId (e.g. a currency).</summary>
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId { get; private set; }
        public int Amount { get; private set; }

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }
    }

    /// <summary>Paid with real money through the market (billing).</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem { get; private set; }

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }
    }

    public class MarketItem
    {
        public string ProductId { get; private set; }
        public double Price { get; private set; }

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("Virtual item was not found: " + itemId) { }
    }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId) : base("Not enough funds to buy " + itemId) { }
    }
}
