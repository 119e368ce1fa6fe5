/*
 * Hands the store catalogue to Soomla through IStoreAssets: every item is a static object built
 * once when the class is first used, and each getter returns a new array over those same objects,
 * so every getter call sees the same instances.
 */
using Soomla.Store;

/// <summary>
/// The store catalogue: the "currency" rubies, the characters (lifetime goods for 25 rubies each),
/// remove-ads (lifetime, market) and the 1000-ruby pack (market). InventoryStore's item ids must
/// equal the goods' ids.
/// </summary>
public class SoomlaAssets : IStoreAssets
{
    /// <summary>
    /// Links the currency, the character prices and the ruby pack: each purchase and the pack name
    /// this id, so changing it here moves all of them together.
    /// </summary>
    public const string CURRENCY_ITEM_ID = "currency";
    /// <summary>
    /// Price in rubies. For example, buying all three characters costs 3 × 25 = 75 rubies, which is
    /// well under one 1000-ruby pack.
    /// </summary>
    public const int CHARACTER_PRICE = 25;

    public static VirtualCurrency RUBY = new VirtualCurrency("Ruby", "Rubies to spend in the game", CURRENCY_ITEM_ID);

    public static VirtualGood CHARACTER_1 = new LifetimeVG("Character 1", "Playable character", "char1",
        new PurchaseWithVirtualItem(CURRENCY_ITEM_ID, CHARACTER_PRICE));

    public static VirtualGood CHARACTER_2 = new LifetimeVG("Character 2", "Playable character", "char2",
        new PurchaseWithVirtualItem(CURRENCY_ITEM_ID, CHARACTER_PRICE));

    public static VirtualGood CHARACTER_3 = new LifetimeVG("Character 3", "Playable character", "char3",
        new PurchaseWithVirtualItem(CURRENCY_ITEM_ID, CHARACTER_PRICE));

    /// <summary>
    /// The item id and the market product id are the same string, so the store's item and the app
    /// store product stay matched by one value.
    /// </summary>
    public static VirtualGood REMOVE_AD = new LifetimeVG("Remove Ads", "No more ads", "com.ralvetro.jetfly.removead2",
        new PurchaseWithMarket("com.ralvetro.jetfly.removead2", 0.99));

    public static VirtualCurrencyPack RUBIES_1000 = new VirtualCurrencyPack("1000 Rubies", "A pack of 1000 rubies",
        "com.ralvetro.jetfly.1000rubies2", 1000, CURRENCY_ITEM_ID, new PurchaseWithMarket("com.ralvetro.jetfly.1000rubies2", 1.99));

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { RUBY };
    }

    public VirtualGood[] GetGoods()
    {
        // The ruby pack is not listed here; Soomla gets it through GetCurrencyPacks instead.
        return new VirtualGood[] { CHARACTER_1, CHARACTER_2, CHARACTER_3, REMOVE_AD };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] { RUBIES_1000 };
    }
}
