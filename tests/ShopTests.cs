/*
 * Buys characters in the shop through the host, once for rubies and once by video, and checks that
 * the last one bought is flown and that the balances are saved. Inventory's rules over the store
 * are then tested directly, each test first resetting the store with NewLaunch. Store events are
 * queued, so results that depend on them are checked only after EngineHost.Step delivers them.
 */
using System;
using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>The shop through the host: a character bought for rubies, one bought by video, the next round flies the last.</summary>
public class ShopTests
{
    [Fact]
    public void CharactersBoughtForRubiesAndByVideoAreSelectedAndFlown()
    {
        // The player starts with 25 rubies, exactly the price of char2.
        string dir = HostRun.NewDataDir("{\"whats_new\":3,\"tutorial_count\":1,\"soomla_balance_currency\":25}");
        // PositiveButton closes each purchase dialog before the next click.
        string output = HostRun.Run("wait 2\nclick ShopButton\nwait 2.5\nclick char2\nwait 0.5\nshow\n"
            + "click PositiveButton\nclick char3\nwait 0.5\ncall PurchaseUi.OnClickVideoPurchaseButton\nwait 2\nshow\n"
            + "click PositiveButton\nclick ShopBackButton\nwait 2.5\nclick PlayButton\nwait 1.5\nquit\n", dir);
        string[] shows = output.Split("> show");
        // 25 - 25 = 0; the price label is gone once the character is owned.
        Assert.Contains("ShopBalance: 0", shows[1]);
        Assert.Contains("Purchase successful.", shows[1]);
        Assert.DoesNotContain("char2Price", shows[1]);
        // The video purchase spends no rubies: the balance stays 0.
        Assert.Contains("ShopBalance: 0", shows[2]);
        Assert.Contains("Purchase successful.", shows[2]);
        Assert.DoesNotContain("char3Price", shows[2]);
        Assert.DoesNotContain("problem", output);
        // char3, selected last, is the one flown in the next round.
        Assert.Contains("Analytics: Play_With_Character char3", output);
        string prefs = File.ReadAllText(Path.Combine(dir, "playerprefs.json"));
        Assert.Contains("\"soomla_balance_char2\": 1", prefs);
        Assert.Contains("\"soomla_balance_currency\": 0", prefs);
    }
}

/// <summary>Inventory's rules over the store: balance checks, HasBought before init, restore, the one-time gift.</summary>
[Collection("Game statics")]
public class InventoryRuleTests
{
    /// <summary>
    /// The store as at a new launch: not initialised and without the handlers an earlier Initialize added
    /// (Inventory adds them on each call); events still queued from an earlier test are delivered first.
    /// </summary>
    static void NewLaunch(int rubies)
    {
        EngineHost.Step();
        // Initialized has no public setter here, so reflection resets it.
        typeof(SoomlaStore).GetProperty("Initialized").SetValue(null, false);
        // Assigning empty delegates, rather than removing handlers, drops every earlier subscriber
        // at once.
        StoreEvents.OnSoomlaStoreInitialized = delegate { };
        StoreEvents.OnUnexpectedStoreError = delegate { };
        StoreEvents.OnCurrencyBalanceChanged = delegate { };
        PlayerPrefs.SetInt("soomla_balance_currency", rubies);
    }

    [Fact]
    public void TooFewRubiesFailAndTakeNothingWhileEnoughBuy()
    {
        NewLaunch(10);
        PlayerPrefs.SetInt("soomla_balance_char3", 0);
        Inventory.Initialize();
        int insufficient = 0;
        Action<float> onInsufficient = balance => insufficient++;
        Inventory.OnBalanceInsufficient += onInsufficient;
        bool? result = null;

        // Below the caller's threshold: Inventory's own check; under the store's price: the store's refusal.
        Inventory.BuyItem("char3", 25, success => result = success);
        Assert.False(result);
        Assert.Equal(1, insufficient);
        result = null;
        // A threshold of 0 passes Inventory's check, but the store still refuses the price.
        Inventory.BuyItem("char3", 0, success => result = success);
        Assert.False(result);
        EngineHost.Step();
        // After the queued events are delivered, neither refusal has taken any rubies.
        Assert.Equal(10, Inventory.GetItemBalance("currency"));
        Assert.False(Inventory.HasBought("char3"));

        PlayerPrefs.SetInt("soomla_balance_currency", 30);
        result = null;
        Inventory.BuyItem("char3", 25, success => result = success);
        // The success arrives only when the store's events are delivered: 30 - 25 = 5 rubies.
        EngineHost.Step();
        Assert.True(result);
        Assert.Equal(5, Inventory.GetItemBalance("currency"));
        Assert.True(Inventory.HasBought("char3"));
        Inventory.OnBalanceInsufficient -= onInsufficient;
    }

    [Fact]
    public void HasBoughtIsFalseUntilTheStoreIsInitialized()
    {
        NewLaunch(0);
        PlayerPrefs.SetInt("soomla_balance_char2", 1);
        // A saved balance of 1 counts only after Initialize.
        Assert.False(Inventory.HasBought("char2"));
        Inventory.Initialize();
        Assert.True(Inventory.HasBought("char2"));
    }

    [Fact]
    public void RestoreFinishesOncePerCallAndRestoresNothing()
    {
        NewLaunch(7);
        PlayerPrefs.SetInt("soomla_transactions_restored", 0);
        Inventory.Initialize();
        int finished = 0;
        // A success adds 1 and a failure adds 100, so a count of 2 means two successes.
        Action<bool> onRestore = success => finished += success ? 1 : 100;
        Inventory.OnRestoreTransaction += onRestore;
        Assert.False(Inventory.TransactionsAlreadyRestored());

        Inventory.RestoreTransactions();
        Inventory.RestoreTransactions();
        EngineHost.Step();
        Assert.Equal(2, finished);
        Assert.True(Inventory.TransactionsAlreadyRestored());
        // The restore grants nothing: no ad removal, and the rubies stay at 7.
        Assert.False(Inventory.HasBought("com.ralvetro.jetfly.removead2"));
        Assert.Equal(7, Inventory.GetItemBalance("currency"));
        Inventory.OnRestoreTransaction -= onRestore;
    }

    [Fact]
    public void InitialBalanceIsGiftedOnlyOnceAcrossLaunches()
    {
        NewLaunch(5);
        PlayerPrefs.SetInt("init_balance", 0);
        int initialized = 0;
        Inventory.Initialize(() => initialized++, 50);
        Assert.Equal(1, initialized);
        // init_balance is 0, so 50 is gifted: 5 + 50 = 55.
        Assert.Equal(55, Inventory.GetItemBalance("currency"));

        NewLaunch(55);
        // init_balance is left as the first launch set it, so the callback still runs but no
        // second gift is added.
        Inventory.Initialize(() => initialized++, 50);
        Assert.Equal(2, initialized);
        Assert.Equal(55, Inventory.GetItemBalance("currency"));
    }
}
