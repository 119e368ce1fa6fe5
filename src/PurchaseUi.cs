/*
 * Drives a purchase screen of inventory slots by listening to Inventory for purchases, restores,
 * balance changes and errors, and to InventoryUiItem for slot initialisation and clicks. Each slot
 * is locked or unlocked by ownership, and the remembered last-used item id is selected. A click
 * buys the slot, selects it, or, when the balance is low, shakes the balance text and may offer a
 * reward video. A completed video adds 25 currency, and the OnBalanceChanged that follows buys the
 * slot that was clicked. Each action clears UiManager.eligibleForClick, and its callback,
 * animation or error handler sets it back.
 */
using System;
using System.Collections;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseUi : UiView
{
    public InventoryItemType type;
    public Sprite selectSprite;
    public Sprite deselectSprite;
    public Sprite lockSprite;
    public Sprite unlockSprite;
    public Color unlockItemColor = Color.white;

    public Text balanceText;
    public Text title;

    public RectTransform balanceRect;
    public RectTransform videoPurchaseRect;

    public GameObject adRemoveButton;
    public GameObject restoreButton;

    public UiViewChanger viewChanger;
    public Color lockItemColor;

    /// <summary>
    /// The slot now showing the select sprite; Select restyles it back before marking a new one.
    /// </summary>
    private InventoryUiItem lastSelectUiItem;
    /// <summary>
    /// The slot from the latest click. It keeps the video offer from appearing again on a repeat
    /// click of the same slot, and it is the slot a reward video pays for.
    /// </summary>
    private InventoryUiItem clickedUiItem;
    /// <summary>
    /// Set only by the reward video callback; when it is non-null, the next balance change buys
    /// this slot and then clears it.
    /// </summary>
    private InventoryUiItem buyUiItem;
    private PurchaseUi self;

    /// <summary>
    /// Read from InventoryStore once, by LoadLastUseItem, and afterwards updated by Select.
    /// </summary>
    private string lastUseItemId;
    private bool wasLastUseItemLoaded;
    /// <summary>
    /// These flags stop repeated clicks from stacking animations; each animation coroutine clears
    /// its own flag at the end.
    /// </summary>
    private bool isBalanceTextAnimating;
    private bool isVideoPurchaseButtonAnimating;

    #region LIFE_CYCLE

    /// <summary>
    /// Each subscription here is removed in OnDeregisterEvents, because static events keep calling
    /// this view's handlers until they are removed.
    /// </summary>
    public override void OnRegisterEvents()
    {
        base.OnRegisterEvents();

        Inventory.OnRestoreTransaction += OnRestoreTransaction;
        Inventory.OnPurchased += OnInventoryItemPurchased;
        Inventory.OnBalanceInsufficient += OnBalanceInsufficient;
        Inventory.OnBalanceChanged += OnBalanceChanged;

        InventoryUiItem.OnClick += OnClickInventoryUiItem;
        InventoryUiItem.OnInit += OnInitInventoryItem;

        Inventory.OnError += OnInventoryError;
    }

    public override void OnDeregisterEvents()
    {
        base.OnDeregisterEvents();

        Inventory.OnRestoreTransaction -= OnRestoreTransaction;
        Inventory.OnPurchased -= OnInventoryItemPurchased;
        Inventory.OnBalanceInsufficient -= OnBalanceInsufficient;
        Inventory.OnBalanceChanged -= OnBalanceChanged;

        InventoryUiItem.OnClick -= OnClickInventoryUiItem;
        InventoryUiItem.OnInit -= OnInitInventoryItem;

        Inventory.OnError -= OnInventoryError;
    }

    public override void OnUiViewOpening()
    {
        base.OnUiViewOpening();

        // The ad-removal button stays visible only while its product has not been bought.
        adRemoveButton.SetActive(!Inventory.HasBought("com.ralvetro.jetfly.removead2"));
        balanceText.text = Inventory.GetItemBalance("currency").ToString();
        title.text = LocaleManager.Translate("purchase");
        HideVideoPurchaseButton();
    }

    #endregion LIFE_CYCLE

    #region UI_EVENTS

    private void OnBalanceChanged(float currentBalance, float balanceAdded)
    {
        // Every balance change first tries to finish a pending video purchase, which does nothing
        // unless buyUiItem was set.
        BuyUiItemByVideo();

        // currentBalance already includes the addition, so a balance of 40 after adding 25 counts
        // the text up from 15 to 40 over 0.2 s.
        int oldBalance = (int)(currentBalance - balanceAdded);
        Helper.Animate(this, .2f, (value) =>
        {
            balanceText.text = ((int)Mathf.Lerp(oldBalance, currentBalance, value)).ToString();
        }, null);
    }

    private void OnBalanceInsufficient(float balance)
    {
        // Further calls are ignored while the shake runs; BalanceTextAnimation clears the flag and
        // also re-enables clicks when it ends.
        if (!isBalanceTextAnimating)
        {
            isBalanceTextAnimating = true;

            SoundManager.Play(SoundName.NotEnoughCurrency);
            StartCoroutine(BalanceTextAnimation());
        }
    }

    private void OnRestoreTransaction(bool success)
    {
        if (success)
        {
            // A restore that brings back the ad-removal product turns off banner ads and hides its
            // button.
            if (Inventory.HasBought("com.ralvetro.jetfly.removead2"))
            {
                AdManager.HideBannerAd();
                AdManager.RemoveAd(true);
                adRemoveButton.SetActive(false);
            }
            balanceText.text = Inventory.GetItemBalance("currency").ToString();
        }
        // The loader shown by OnClickRestoreButton is hidden whatever the result.
        ModalManager.DisplayLoader(false);

        string ok = LocaleManager.Translate("ok");
        string title = success ? LocaleManager.Translate("congratulation") : LocaleManager.Translate("oops");
        string description = success ? LocaleManager.Translate("restored_all_items") : LocaleManager.Translate("there_was_a_problem_during_restore_purchase");
        ModalIconName iconName = success ? ModalIconName.CHECK : ModalIconName.ERROR;

        ModalManager.DisplayOKModal(ok, title, description, iconName);
    }

    private void OnInventoryError()
    {
        // Re-enables clicks so that a failed inventory action does not leave the screen stuck.
        UiManager.eligibleForClick = true;
    }

    public override void OnBackButtonPressed()
    {
        base.OnBackButtonPressed();
        // Back closes an open modal first and leaves the view only when no modal is open.
        if (ModalManager.isOpenModal)
        {
            ModalManager.CloseModal();
        }
        else
        {
            viewChanger.ChangeView();
        }
    }

    private void OnInventoryItemPurchased(bool success, string id)
    {
        // Purchase results hide the loader and unblock clicks before the success or failure modal
        // appears.
        ModalManager.DisplayLoader(false);
        UiManager.eligibleForClick = true;

        ModalIconName iconName = success ? ModalIconName.CHECK : ModalIconName.ERROR;
        string ok = LocaleManager.Translate("ok");
        string title = success ? LocaleManager.Translate("congratulation") : LocaleManager.Translate("oops");
        string description = success ? LocaleManager.Translate("successfully_purchased") : LocaleManager.Translate("there_was_a_problem_during_purchase");

        ModalManager.DisplayOKModal(ok, title, description, iconName);
    }

    private void OnClickInventoryUiItem(InventoryUiItem uiItem)
    {
        int balance = Inventory.GetItemBalance("currency");
        // A slot counts as owned when its own item balance is at least 1.
        bool isBought = Inventory.GetItemBalance(uiItem.id) >= 1;

        // The price check uses a fixed 25: with a balance of 20 and an unowned slot this branch
        // runs, while 25 or more goes on to BuyItem.
        if (!isBought && balance < 25)
        {
            bool hasRemoveAd = Inventory.HasBought("com.ralvetro.jetfly.removead2");
            bool isClickedUiItem = uiItem.Equals(clickedUiItem);

            OnBalanceInsufficient(0);
            if (!hasRemoveAd)
            {
                bool isVideoAvailable = AdManager.IsAvailableRewardVideo();
                // The video offer needs ads not removed, a video ready, no offer animation
                // running, and a different slot from the last click; VideoButtonAnimation
                // re-enables clicks.
                if (isVideoAvailable && !isVideoPurchaseButtonAnimating && !isClickedUiItem)
                {
                    isVideoPurchaseButtonAnimating = true;
                    ShowVideoPurchaseButton(uiItem);
                }
                else
                {
                    // When no offer animation will run, clicks are re-enabled here at once.
                    UiManager.eligibleForClick = true;
                }
            }
            else
            {
                UiManager.eligibleForClick = true;
            }
        }
        else if (!isBought)
        {
            SoundManager.Play(SoundName.Button);
            // The callback re-enables clicks whether or not the purchase succeeds; only a success
            // unlocks and selects the slot and reports it.
            Inventory.BuyItem(uiItem.id, (success) =>
            {
                if (success)
                {
                    Unlock(uiItem);
                    Select(uiItem, true);
                    AnalyticsService.ReportCharacterPurchase(uiItem.id);
                }
                UiManager.eligibleForClick = true;
            });
        }
        else
        {
            SoundManager.Play(SoundName.Button);
            UiManager.eligibleForClick = true;
            Select(uiItem, true);
        }
        // Recorded after every branch, so the next click can detect a repeat and a reward video
        // knows which slot to buy.
        clickedUiItem = uiItem;
    }

    private void OnInitInventoryItem(InventoryUiItem uiItem)
    {
        // Every slot's Start raises OnInit, so the stored id is read only for the first slot and
        // reused for the rest.
        LoadLastUseItem();

        bool isBought = Inventory.HasBought(uiItem.id);
        if (isBought)
        {
            Unlock(uiItem);
        }
        else
        {
            Lock(uiItem);
        }

        // Only the slot whose id matches the last-used id gets the select sprite; if none matches,
        // no slot looks selected.
        if (lastUseItemId.Equals(uiItem.id))
        {
            Select(uiItem, isBought);
        }
    }

    private void LoadLastUseItem()
    {
        if (!wasLastUseItemLoaded)
        {
            wasLastUseItemLoaded = true;
            lastUseItemId = InventoryStore.GetLastUseItemId(type);
        }
    }

    #endregion UI_EVENTS

    #region UTIL

    /// <summary>
    /// Keeps a single slot selected and saves its id in InventoryStore under this view's item type,
    /// so the choice is kept when the view opens again.
    /// </summary>
    public void Select(InventoryUiItem uiItem, bool isBought)
    {
        if (lastSelectUiItem != null)
        {
            lastSelectUiItem.DeSelect(deselectSprite);
        }
        uiItem.Select(selectSprite);
        lastSelectUiItem = uiItem;
        lastUseItemId = uiItem.id;
        InventoryStore.SetLastUseItemId(type, lastUseItemId);

        HideVideoPurchaseButton();
    }

    private void DeSelect(InventoryUiItem uiItem)
    {
        uiItem.DeSelect(deselectSprite);
    }

    private void Lock(InventoryUiItem uiItem)
    {
        // Color and sprite are set together so the item image and its frame agree on the locked
        // look.
        uiItem.itemImage.color = lockItemColor;
        uiItem.Lock(lockSprite);
    }

    private void Unlock(InventoryUiItem uiItem)
    {
        uiItem.itemImage.color = unlockItemColor;
        uiItem.Unlock(unlockSprite);
    }

    public void ShowVideoPurchaseButton(InventoryUiItem uiItem)
    {
        videoPurchaseRect.gameObject.SetActive(true);
        // Moving the video button under the clicked slot and setting an anchored offset of (0,
        // 120) places it above that slot; it stays under that slot until it is next shown.
        videoPurchaseRect.transform.SetParent(uiItem.transform);
        videoPurchaseRect.anchoredPosition = new Vector2(0f, 120f);
        StartCoroutine(VideoButtonAnimation());
    }

    public void HideVideoPurchaseButton()
    {
        if (videoPurchaseRect.gameObject.activeSelf)
        {
            videoPurchaseRect.gameObject.SetActive(false);
        }
    }

    #endregion UTIL

    #region BUTTONS

    /// <summary>
    /// The callback re-enables clicks and reports the analytics event whatever the value of
    /// success.
    /// </summary>
    public void OnClick1000Button()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            Inventory.BuyItem("com.ralvetro.jetfly.1000rubies2", (success) =>
            {
                UiManager.eligibleForClick = true;
                AnalyticsService.Report("Ruby_Purchased");                
            });
        }
    }

    public void OnClickAdRemoveButton()
    {
        if (UiManager.eligibleForClick)
        {
            // The loader is hidden by OnInventoryItemPurchased when Inventory raises OnPurchased.
            ModalManager.DisplayLoader(true);
            UiManager.eligibleForClick = false;
            Inventory.BuyItem("com.ralvetro.jetfly.removead2", (success) =>
            {
                UiManager.eligibleForClick = true;
                if (success)
                {
                    adRemoveButton.SetActive(false);
                    // A successful ad-removal purchase turns ads off and removes the banner at
                    // once, without waiting for the view to reopen.
                    AdManager.RemoveAd(true);
                    AdManager.HideBannerAd();
                }
            });
        }
    }

    public void OnClickRestoreButton()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            // The result arrives through OnRestoreTransaction, which hides the loader and shows
            // the result modal.
            ModalManager.DisplayLoader(true);
            Inventory.RestoreTransactions();
            UiManager.eligibleForClick = true;
        }
    }

    public void OnClickVideoPurchaseButton()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            // The reward callback marks the last-clicked slot and adds 25, the same amount the
            // click handler checks, so the OnBalanceChanged that follows can buy the slot.
            AdManager.ShowRewardVideo((rewarded) =>
            {
                buyUiItem = clickedUiItem;
                Inventory.AddCurrency(25);
            });
        }
    }

    private void BuyUiItemByVideo()
    {
        if (buyUiItem != null)
        {
            // buyUiItem is cleared in the callback, so later balance changes do not buy the slot
            // again.
            Inventory.BuyItem(buyUiItem.id, (success) =>
            {
                UiManager.eligibleForClick = true;
                if (success)
                {
                    Unlock(buyUiItem);
                    Select(buyUiItem, true);
                }
                buyUiItem = null;
            });
        }
    }

    #endregion BUTTONS

    #region ANIMATION

    /// <summary>
    /// Shake positions: the text moves from x -280 to -270, swings three times between -270 and
    /// -290, then returns to -280.
    /// </summary>
    Vector2 balanceAnimInitialPos = new Vector2(-280, 5);
    Vector2 balanceAnimStartPos = new Vector2(-270, 5);
    Vector2 balanceAnimEndPos = new Vector2(-290, 5);
    private IEnumerator BalanceTextAnimation()
    {
        float time = 0.08f;
        // Each leg lasts about 0.08 s, because i grows by deltaTime/0.08 per frame. At 60 fps that
        // is about 0.21 per frame, so about five frames per leg and eight legs in all.
        for (float i = 0f; i <= 1f; i += Time.deltaTime / time)
        {
            balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimInitialPos, balanceAnimStartPos, i);
            yield return null;
        }
        for (int i = 0; i < 3; i++)
        {
            for (float t = 0f; t <= 1f; t += Time.deltaTime / time)
            {
                balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimStartPos, balanceAnimEndPos, t);
                yield return null;
            }
            for (float t = 0f; t <= 1f; t += Time.deltaTime / time)
            {
                balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimEndPos, balanceAnimStartPos, t);
                yield return null;
            }
        }
        for (float i = 0f; i <= 1f; i += Time.deltaTime / time)
        {
            balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimStartPos, balanceAnimInitialPos, i);
            yield return null;
        }
        // i can pass 1 before the last frame, so the resting position is set exactly here.
        balanceRect.anchoredPosition = balanceAnimInitialPos;

        isBalanceTextAnimating = false;
        UiManager.eligibleForClick = true;
    }

    private IEnumerator VideoButtonAnimation()
    {
        float time = 0.08f;
        for (float i = 0f; i <= 1f; i += Time.deltaTime / time)
        {
            // The button pulses up to 1.2 scale and back over two 0.08 s legs, then is set to
            // exactly 1.
            videoPurchaseRect.localScale = Vector2.Lerp(Vector2.one, new Vector2(1.2f, 1.2f), i);
            yield return null;
        }

        for (float i = 0f; i <= 1f; i += Time.deltaTime / time)
        {
            videoPurchaseRect.localScale = Vector2.Lerp(new Vector2(1.2f, 1.2f), Vector2.one, i);
            yield return null;
        }
        videoPurchaseRect.localScale = Vector2.one;

        isVideoPurchaseButtonAnimating = false;
        UiManager.eligibleForClick = true;
    }

    #endregion ANIMATION
}
