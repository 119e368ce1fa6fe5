using Soomla;
using Soomla.Store;
using System;
using UnityEngine;

/// <summary>
/// Static facade over the Soomla store; all state is static, so every screen shares one purchase
/// callback and one set of event subscriptions.
/// </summary>
public sealed class Inventory
{
    private static bool registeredRestoreTransactionEvents = false;
    private static bool registeredPurchaseEvents = false;
    private const string INIT_BALANCE_KEY = "init_balance";
    /// <summary>
    /// Events start with empty handlers so they can be invoked without a null check, even before
    /// anyone subscribes.
    /// </summary>
    public static event Action OnInitialize = () => { };
    public static event Action<bool, string> OnPurchased = (a, b) => { };
    public static event Action<float> OnBalanceInsufficient = a => { };
    public static event Action<float, float> OnBalanceChanged = (a, b) => { };
    public static event Action<bool> OnRestoreTransaction = a => { };
    public static event Action OnError = () => { };
    private static bool isInitialized;
    private static Action onInitialize;
    private static int initBalance;
    /// <summary>
    /// Holds only the latest BuyItem callback; a second BuyItem before the first completes replaces
    /// it, so the earlier caller is never notified.
    /// </summary>
    private static Action<bool> buyCallback = null;

    public static bool IsInitialized()
    {
        return isInitialized;
    }

    /// <summary>
    /// Initialize the soomla store. When it initialized it calls onInitialize and then raises the OnInitialize event.
    /// </summary>
    /// <param name="_onInitialize">Callback when store initilize finish</param>
    /// <param name="initialBalance">If it's positive then giift player this amount of coins only once</param>
    public static void Initialize(Action _onInitialize = null, int initialBalance = 0)
    {
        // Every call overwrites the callback and recomputes the gift, so only the most recent
        // Initialize arguments take effect.
        onInitialize = _onInitialize;
        initBalance = 0;
        // The gift applies only while the flag key is unset (GetInt returns 0); it is marked as
        // given after the store initializes, not here.
        if (initialBalance > 0 && PlayerPrefs.GetInt(INIT_BALANCE_KEY) == 0)
        {
            initBalance = initialBalance;
        }

        // These handlers are added on every call with no guard, so calling Initialize twice makes
        // each store event fire the handlers twice.
        StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
        StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
        StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;

        // The store is built only once, but the subscriptions above still run on repeated calls.
        if (!SoomlaStore.Initialized)
        {
            SoomlaStore.Initialize(new SoomlaAssets());
        }
    }

    /// <summary>
    /// All store related work goes here when store initialize properly
    /// </summary>
    private static void OnSoomlaStoreInitialized()
    {
        isInitialized = true;
        if (onInitialize != null)
        {
            onInitialize();
        }
        OnInitialize();
        // The flag is written only after the coins are added, so if the store never initializes
        // the gift stays pending for the next launch.
        if (initBalance > 0)
        {
            AddCurrency(initBalance);
            PlayerPrefs.SetInt(INIT_BALANCE_KEY, 1);
        }
    }

    /// <summary>
    /// This will called automatically when an item adding or removing from player store
    /// </summary>
    private static void OnCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
    {
        // Forwards the new total and the delta; the currency argument is dropped, so listeners
        // cannot tell which currency changed.
        OnBalanceChanged(balance, amountAdded);
    }

    /// <summary>
    /// This event will called automatically when user restore his previous transaction.
    /// </summary>
    private static void OnRestoreTransactionsStarted()
    {

    }

    /// <summary>
    /// Event called when item purchased by an user
    /// </summary>
    /// <param name="item">Purchased item</param>
    /// <param name="s"></param>
    private static void OnItemPurchased(PurchasableVirtualItem item, string s)
    {
        OnPurchased(true, item.ID);
    }
    
    /// <summary>
    /// Called when user cancel his purchase process
    /// </summary>
    /// <param name="item"></param>
    private static void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
    {
        // A cancelled purchase is reported as failure for the same item id, and it also reaches
        // buyCallback through RaiseSuccessAction.
        OnPurchased(false, item.ID);
    }

    /// <summary>
    /// Called when restore transaction is done. If you have purchased any item before from this account, you will get all those.
    /// </summary>
    /// <param name="success">If success then true else false</param>
    private static void OnRestoreTransactionsFinished(bool success)
    {
        OnRestoreTransaction(success);
    }

    /// <summary>
    /// Called when the store reports an unexpected error
    /// </summary>
    /// <param name="error"></param>
    private static void OnUnexpectedStoreError(int error)
    {
        OnError();
    }

    /// <summary>
    /// Internal method for handling OnPurchased event.
    /// </summary>
    /// <param name="success"></param>
    /// <param name="itemId"></param>
    private static void RaiseSuccessAction(bool success, string itemId)
    {
        // itemId is ignored; any OnPurchased event, even for a different item, completes the
        // pending callback.
        if (buyCallback != null)
        {
            buyCallback(success);
        }
    }

    /// <summary>
    /// Add item in to collection dictionary with amount if the item not exist then item will added in this dictionary
    /// </summary>
    /// <param name="itemId">Item id of which item you want to add</param>
    /// <param name="amount">If item already exists then playstore will be iter by this amount and plus the given amount and finally overwrite the current dictionary</param>
    public static void GiveItem(string itemId, int amount)
    {
        StoreInventory.GiveItem(itemId, amount);
    }

    /// <summary>
    /// Add coin with amount
    /// </summary>
    /// <param name="amount">Number of coin you want to add</param>
    public static void AddCurrency(int amount)
    {
        // Currency is treated as an item with the id "currency"; the balance checks below read the
        // same id.
        GiveItem("currency", amount);
    }

    /// <summary>
    /// Remove item from playstore
    /// </summary>
    /// <param name="itemId">Item id which item you want to remove from playstore</param>
    /// <param name="amount">Amount of item you want to decrease. Amount should be positive number</param>
    public static void TakeItem(string itemId, int amount)
    {
        StoreInventory.TakeItem(itemId, amount);
    }

    /// <summary>
    /// Get item balance from playstore
    /// </summary>
    /// <param name="itemId">Id of which item you want to check balanc</param>
    /// <returns>Return the item balance from playstore</returns>
    public static int GetItemBalance(string itemId)
    {
        return StoreInventory.GetItemBalance(itemId);
    }

    /// <summary>
    /// Get item balance from playstore with given threshold and balance insufficient event raise flag
    /// </summary>
    /// <param name="itemId">Id of which item you want to check balanc</param>
    /// <param name="threshold">We want to check balance greater than equal threshold</param>
    /// <param name="raiseOnBalanceInsufficientEvent">If threshold less than current balance and you want to hit OnBalanceInSufficient event then set true else false</param>
    /// <returns>Return the item balance from playstore</returns>
    public static int GetItemBalance(string itemId, int threshold, bool raiseOnBalanceInsufficientEvent = true)
    {
        // The threshold is compared against the currency balance, yet the item's balance is what
        // gets returned and passed to the event.
        int currencyBalance = GetItemBalance("currency");
        int itemBalance = GetItemBalance(itemId);

        // Example: with currency 40 and threshold 50, OnBalanceInsufficient fires and the item
        // balance is still returned.
        if (currencyBalance < threshold && raiseOnBalanceInsufficientEvent)
        {
            OnBalanceInsufficient(itemBalance);
        }
        return itemBalance;
    }

    /// <summary>
    /// Whether user has bought On not
    /// </summary>
    /// <param name="itemId">Item id of which you want to check buy or not</param>
    /// <returns>If item bought t hen true else false</returns>
    public static bool HasBought(string itemId)
    {
        // Returns false until the store is initialized, so unlocked items look unbought during
        // startup.
        if (!SoomlaStore.Initialized)
        {
            return false;
        }
        return StoreInventory.GetItemBalance(itemId) >= 1 ? true : false;
    }

    public static bool TransactionsAlreadyRestored()
    {
        return SoomlaStore.TransactionsAlreadyRestored();
    }

    /// <summary>
    /// Buy item with given threshold
    /// </summary>
    /// <param name="itemId">Item you want to buy</param>
    /// <param name="priceThreshold">Price</param>
    /// <param name="callback">If purchase successfully callback will called. if not then OnPurchased callback will raised which you can listed to known item purchased or not</param>
    public static void BuyItem(string itemId, int priceThreshold, Action<bool> callback = null)
    {
        // Subscriptions are attached lazily on the first purchase, so purchase events are not
        // forwarded before any BuyItem call.
        RegisterPurchaseEvents();
        buyCallback = callback;
        int currencyBalance = GetItemBalance("currency");
        int itemBalance = GetItemBalance(itemId);

        // This check is local only; failing it raises OnPurchased(false), which also invokes the
        // caller's callback through RaiseSuccessAction.
        if (currencyBalance < priceThreshold)
        {
            OnBalanceInsufficient(itemBalance);
            OnPurchased(false, itemId);
        }
        else
        {
            // A throw from the store counts as a failed purchase rather than propagating to the
            // caller.
            try
            {
                StoreInventory.BuyItem(itemId);
            }
            catch (Exception)
            {
                OnPurchased(false, itemId);
            }
        }
    }

    /// <summary>
    /// Just buy item without checking balance 
    /// </summary>
    /// <param name="itemId">Item id which you want to buy</param>
    /// <param name="callback">If purchase successfully callback will called. if not then OnPurchased callback will raised which you can listed to known item purchased or not</param>
    public static void BuyItem(string itemId, Action<bool> callback = null)
    {
        RegisterPurchaseEvents();
        buyCallback = callback;
        try
        {
            StoreInventory.BuyItem(itemId);
        }
        catch (Exception)
        {
            OnPurchased(false, itemId);
        }
    }

    /// <summary>
    /// Restore transaction
    /// </summary>
    public static void RestoreTransactions()
    {
        // Restore listeners are attached before the request so the finished event is not missed.
        RegisterRestoreTransactionEvents();
        SoomlaStore.RestoreTransactions();
    }

    private static void RegisterRestoreTransactionEvents()
    {
        if (!registeredRestoreTransactionEvents)
        {
            registeredRestoreTransactionEvents = true;
            StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
            StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
        }
    }

    private static void RegisterPurchaseEvents()
    {
        if (!registeredPurchaseEvents)
        {
            // The flag is set first, so each handler is attached at most once per app run.
            registeredPurchaseEvents = true;
            StoreEvents.OnItemPurchased += OnItemPurchased;
            StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
            // Routes every purchase outcome, success or failure, to the current buyCallback.
            OnPurchased += RaiseSuccessAction;
        }
    }
}
