/*
 * Decides which single free-gift button to show and pays out currency when one is clicked; it also
 * offers a random character bought from the currency balance. ShowFreeGiftButton resets every
 * per-click flag, hides all gift buttons, then picks by priority: the one-time gift, else the
 * periodic gift, else the reward-video gift. The one-time and periodic gifts are recorded in
 * PlayerPrefs when shown, not when claimed. Each Give method is gated by its own click flag and,
 * for the coin gifts, by the shared UiManager.eligibleForClick switch, so repeated taps pay at
 * most once per showing.
 */
using System;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GiftButton
{
    /// <summary>
    /// PlayerPrefs int flag: 0 (or absent) means the one-time gift has not yet been shown.
    /// </summary>
    private const string ONE_TIME_FREE_GIFT_KEY = "once_free_gift";

    /// <summary>
    /// PlayerPrefs string holding the DateTime.Ticks of the last periodic gift shown.
    /// </summary>
    private const string PERIODIC_FREE_GIFT_KEY = "periodic_free_gift";

    public Image periodicGiftButton;

    public Sprite periodicGiftCoinSprite;

    public Image oneTimeGiftButton;

    public Sprite oneTimeGiftCoinSprite;

    public Image videoGiftButton;

    public Sprite videoGiftButtonSprite;

    public Sprite videoGiftCoinSprite;

    public GameObject freeGiftBtnBg;

    public ParticleSystem freeGiftParticle;

    public ParticleSystem randomCharParticle;

    public Sprite giftBoxSprite;

    public Sprite oneTimeGiftBoxSprite;

    public Sprite randChargiftBoxSprite;

    public Sprite giftOpenSprite;

    public int oneTimeFreeGiftThreshold;

    public int periodicFreeGiftThreshold;

    private bool isAvailablePeriodicFreeGift;

    private bool isAvailableOneTimeFreeGift;

    private bool isAvailableVideoCoinGift;

    private bool videoGiftButtonWasClicked;

    public GameObject randomCharButton;

    public Image randomCharButtonImg;

    public Image randomCharImage;

    public bool randomGiftButtonWasClicked;

    public int randomCharPurchaseThreshold;

    private bool oneTimeGiftButtonWasClicked;

    private bool periodicGiftButtonWasClicked;

    private InventoryItem randomItem;

    public void ShowFreeGiftButton()
    {
        videoGiftButtonWasClicked = false;
        randomGiftButtonWasClicked = false;
        oneTimeGiftButtonWasClicked = false;
        periodicGiftButtonWasClicked = false;
        isAvailableOneTimeFreeGift = false;
        isAvailablePeriodicFreeGift = false;
        isAvailableVideoCoinGift = false;
        freeGiftBtnBg.SetActive(value: false);
        freeGiftParticle.gameObject.SetActive(value: false);
        periodicGiftButton.gameObject.SetActive(value: false);
        oneTimeGiftButton.gameObject.SetActive(value: false);
        videoGiftButton.gameObject.SetActive(value: false);
        // The one-time gift needs more games played than oneTimeFreeGiftThreshold; the key is set
        // to 1 when the button is shown, so it appears at most once even if never tapped.
        isAvailableOneTimeFreeGift = ((ScoreManager.GetTotalPlayed() > oneTimeFreeGiftThreshold) && PlayerPrefs.GetInt("once_free_gift") == 0) ? true : false;
        if (isAvailableOneTimeFreeGift)
        {
            isAvailableOneTimeFreeGift = false;
            oneTimeGiftButton.sprite = oneTimeGiftBoxSprite;
            freeGiftBtnBg.SetActive(value: true);
            oneTimeGiftButton.gameObject.SetActive(value: true);
            PlayerPrefs.SetInt("once_free_gift", 1);
        }
        else
        {
            // With no stored time, now is saved, so the first periodic gift comes only after the
            // threshold has passed from this first check.
            string lastGiftTicks = PlayerPrefs.GetString("periodic_free_gift");
            DateTime lastGiftTime;
            if (string.IsNullOrEmpty(lastGiftTicks))
            {
                lastGiftTime = DateTime.Now;
                PlayerPrefs.SetString("periodic_free_gift", lastGiftTime.Ticks.ToString());
            }
            else
            {
                lastGiftTime = new DateTime(long.Parse(lastGiftTicks));
            }
            // Example: threshold 24 and a stored time 30 hours ago gives 30 >= 24, so the gift is
            // shown and the stored time reset to now.
            double totalHours = (DateTime.Now - lastGiftTime).TotalHours;
            isAvailablePeriodicFreeGift = (totalHours >= periodicFreeGiftThreshold);
            if (isAvailablePeriodicFreeGift)
            {
                isAvailableOneTimeFreeGift = false;
                periodicGiftButton.sprite = giftBoxSprite;
                freeGiftBtnBg.SetActive(value: true);
                periodicGiftButton.gameObject.SetActive(value: true);
                PlayerPrefs.SetString("periodic_free_gift", DateTime.Now.Ticks.ToString());
            }
            else
            {
                // The video gift is offered only when the named inventory item has not been bought
                // and a reward video is ready.
                isAvailableVideoCoinGift = (!Inventory.HasBought("com.ralvetro.jetfly.removead2") && AdManager.IsAvailableRewardVideo());
                if (isAvailableVideoCoinGift)
                {
                    isAvailableVideoCoinGift = false;
                    videoGiftButton.sprite = videoGiftButtonSprite;
                    freeGiftBtnBg.SetActive(value: true);
                    videoGiftButton.gameObject.SetActive(value: true);
                }
            }
        }
    }

    /// <summary>
    /// Hides the random-character button, then shows it only when the currency balance reaches
    /// randomCharPurchaseThreshold and the store returns a character; randomItem holds that pick
    /// for GiveRandomCharacter.
    /// </summary>
    public void ShowRandomCharacterButton()
    {
        randomCharButton.SetActive(value: false);
        randomCharImage.gameObject.SetActive(value: false);
        randomItem = null;
        int itemBalance = Inventory.GetItemBalance("currency");
        randomItem = InventoryStore.GetRandomItem(InventoryItemType.Character);
        if (itemBalance >= randomCharPurchaseThreshold && randomItem != null)
        {
            randomCharButtonImg.sprite = randChargiftBoxSprite;
            randomCharButton.SetActive(value: true);
        }
    }

    /// <summary>
    /// The click flag is set before buying and is reset only by ShowFreeGiftButton, so a failed
    /// purchase is not retried from the same showing. On success it reveals the character, makes it
    /// the last-used character and only then calls callback.
    /// </summary>
    public void GiveRandomCharacter(Action callback = null)
    {
        if (!randomGiftButtonWasClicked && randomItem != null)
        {
            randomGiftButtonWasClicked = true;
            Inventory.BuyItem(randomItem.id, delegate (bool success)
            {
                if (success)
                {
                    randomCharButtonImg.sprite = giftOpenSprite;
                    randomCharImage.sprite = randomItem.itemSprite;
                    randomCharImage.gameObject.SetActive(value: true);
                    randomCharParticle.Play();
                    SoundManager.Play(SoundName.Celebration);
                    InventoryStore.SetLastUseItemId(InventoryItemType.Character, randomItem.id);
                    if (callback != null)
                    {
                        callback();
                    }
                }
            });
        }
    }

    /// <summary>
    /// eligibleForClick is cleared until the button sound's callback runs, so the 80 coins and the
    /// effects arrive after that sound.
    /// </summary>
    public void GiveOneTimeGift()
    {
        if (UiManager.eligibleForClick && !oneTimeGiftButtonWasClicked)
        {
            UiManager.eligibleForClick = false;
            oneTimeGiftButtonWasClicked = true;
            SoundManager.Play(SoundName.Button, delegate
            {
                UiManager.eligibleForClick = true;
                Inventory.AddCurrency(80);
                oneTimeGiftButton.sprite = oneTimeGiftCoinSprite;
                freeGiftParticle.gameObject.SetActive(value: true);
                freeGiftParticle.Stop();
                freeGiftParticle.Play();
                SoundManager.Play(SoundName.Celebration);
            });
        }
    }

    /// <summary>
    /// The gift button is hidden while the ad plays and shown again with the coin sprite once
    /// ShowRewardVideo calls back, which also adds 25 coins.
    /// </summary>
    public void GiveVideoCoinGift()
    {
        if (UiManager.eligibleForClick && !videoGiftButtonWasClicked)
        {
            UiManager.eligibleForClick = false;
            videoGiftButtonWasClicked = true;
            SoundManager.Play(SoundName.Button, delegate
            {
                freeGiftBtnBg.SetActive(value: false);
                videoGiftButton.gameObject.SetActive(value: false);
                UiManager.eligibleForClick = true;
                AdManager.ShowRewardVideo(delegate (bool rewarded)
                {
                    Inventory.AddCurrency(25);
                    freeGiftBtnBg.SetActive(value: true);
                    videoGiftButton.gameObject.SetActive(value: true);
                    videoGiftButton.sprite = videoGiftCoinSprite;
                    freeGiftParticle.gameObject.SetActive(value: true);
                    freeGiftParticle.Stop();
                    freeGiftParticle.Play();
                    SoundManager.Play(SoundName.Celebration);
                });
            });
        }
    }

    /// <summary>
    /// Unlike the other gifts, this pays 25 coins and re-enables clicks at once, without waiting
    /// for the sound.
    /// </summary>
    public void GivePeriodicCoinGift()
    {
        if (UiManager.eligibleForClick && !periodicGiftButtonWasClicked)
        {
            UiManager.eligibleForClick = false;
            periodicGiftButtonWasClicked = true;
            SoundManager.Play(SoundName.Button);
            periodicGiftButton.sprite = periodicGiftCoinSprite;
            freeGiftParticle.gameObject.SetActive(value: true);
            freeGiftParticle.Stop();
            freeGiftParticle.Play();
            Inventory.AddCurrency(25);
            UiManager.eligibleForClick = true;
        }
    }

    /// <summary>
    /// After an ad closes, the video gift is withdrawn if no further reward video is ready.
    /// </summary>
    public void OnCloseAd(AdNetwork network, AdType adType)
    {
        if (!AdManager.IsAvailableRewardVideo())
        {
            freeGiftBtnBg.SetActive(value: false);
            videoGiftButton.gameObject.SetActive(value: false);
        }
    }
}
