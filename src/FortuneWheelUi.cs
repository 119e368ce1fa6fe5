/*
 * Runs a fortune-wheel screen where a spin costs 100 coins. The wheel turns by a per-frame angle
 * that decays, and the needle reports the slice it last touched. When the spin dies out, that
 * slice blinks, its matching child in the win panel is shown, and the slice's object name is
 * parsed as the coin prize. With under 100 coins, the spin button slides away and a not-enough
 * message shows for two seconds. The balance label follows Inventory's balance events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MelvoVel.Foundation;
using System;

public class FortuneWheelUi : UiView {

    public Text balanceText;
    public Text title;
    public RectTransform balanceRect;
    public Color blinkColor;
    public GameObject wheel;
    public GameObject youWinComponent;
    public Text spinText;
    public Text youWon;
    public Text noSufficientText;
    public GameObject videoButton;
    public RectTransform spinButtonRect;
    public RectTransform notSufficientRect;
    public UiViewChanger viewChanger;
    public AudioSource spinRunning;
    public AudioSource spinStop;
    public AudioSource youWin;
    public Transform center;


    bool isBusy;
    Vector3 centerOfRotation;
    Vector3 axisOfRotation = new Vector3(0, 0, -1);
    /// <summary>
    /// Limits BringNeedleBack to one call per spin; SpinEnd clears it.
    /// </summary>
    bool isBringNeedleBackCalled;
    bool isFortuneWheelSpinning;
    bool isBalanceTextAnimating;
    string nameOfWonValue;
    /// <summary>
    /// One cached 0.2 s wait serves both halves of every blink, so three blinks take about 1.2 s.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(0.2f);

    /// <summary>
    /// The balance label moves from x 30 to 40, swings between 40 and 20 three times, then returns
    /// to 30; y stays at -170.
    /// </summary>
    Vector2 balanceAnimInitialPos = new Vector2(30f, -170f);
    Vector2 balanceAnimStartPos = new Vector2(40f, -170f);
    Vector2 balanceAnimEndPos = new Vector2(20f, -170f);


    public override void OnRegisterEvents()
    {
        base.OnRegisterEvents();
        Inventory.OnBalanceChanged += OnBalanceChanged;
    }

    public override void OnDeregisterEvents()
    {
        base.OnDeregisterEvents();
        Inventory.OnBalanceChanged -= OnBalanceChanged;
    }

    /// <summary>
    /// The label counts from the balance before the change up to the new one over 0.2 s; for
    /// example, a balance of 150 with 25 added counts up from 125. The video button shows only when
    /// that purchase isn't owned, a reward video is ready, and the balance is below the 100 a spin
    /// costs.
    /// </summary>
    private void OnBalanceChanged(float currentBalance, float balanceAdded)
    {
        int oldBalance = (int)(currentBalance - balanceAdded);

        Helper.Animate(this, 0.2f, value =>
        {
            balanceText.text = ((int)Mathf.Lerp(oldBalance, currentBalance, value)).ToString();
        });


        videoButton.SetActive(!Inventory.HasBought("com.ralvetro.jetfly.removead2") && AdManager.IsAvailableRewardVideo() && currentBalance< 100);
    }


    public override void OnUiViewOpening()
    {
        base.OnUiViewOpening();

        // The center is re-read each time the view opens, so Spinning rotates around the center's
        // current world position.
        centerOfRotation = center.transform.position;

        int coin = Inventory.GetItemBalance(CurrencyType.currency.ToString());


        videoButton.SetActive(!Inventory.HasBought("com.ralvetro.jetfly.removead2") && AdManager.IsAvailableRewardVideo() && coin < 100);

        title.text = LocaleManager.Translate("fortune_wheel");
        spinText.text = LocaleManager.Translate("spin");
        youWon.text = LocaleManager.Translate("you_won");
        noSufficientText.text = LocaleManager.Translate("no_sufficient_vc");

        wheel.SetActive(true);
        youWinComponent.SetActive(false);

        balanceText.text = coin.ToString();
    }

    public override void OnUiViewClosing()
    {
        base.OnUiViewClosing();
        CancelInvoke();
        // The cancelled hide step is done at once, so the spin button and the message are back in
        // place when the view opens again.
        spinButtonRect.anchoredPosition = new Vector2(0, 0);
        notSufficientRect.anchoredPosition = new Vector2(1200, 0);
        isBusy = false;
    }

    public override void OnBackButtonPressed()
    {
        base.OnBackButtonPressed();
        viewChanger.ChangeView();
    }

    #region VideoButton
    /// <summary>
    /// Clicks stay disabled from here until the reward-video callback runs; that callback enables
    /// clicks again and adds 25 coins.
    /// </summary>
    public void OnClickVideoButton()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            videoButton.SetActive(false);
            //hide video button
            SoundManager.Play(SoundName.Button, () => {

                AdManager.ShowRewardVideo(rewarded =>
                {
                    UiManager.eligibleForClick = true;
                    Inventory.AddCurrency(25);
                });
            });
        }
    }
    #endregion

    #region SpinWheel
    /// <summary>
    /// With at least 100 coins and no spin running, this hides any earlier win panel, moves the
    /// needle forward, starts Spinning and takes the coins. Below 100 coins, isBusy lets only one
    /// not-enough sequence run at a time; HideNotEnoughMsg or closing the view clears it.
    /// </summary>
    public void SpinStart()
    {
        int coin = Inventory.GetItemBalance(CurrencyType.currency.ToString());

        if (coin >= 100)
        {
            if (!isFortuneWheelSpinning)
            {
                AnalyticsService.Report("Fortune_Wheel_Played");
                if(SoundManager.soundMode == SoundMode.All)
                {
                    spinRunning.Play();
                }

                isFortuneWheelSpinning = true;
                EndYouWin();
                Niddle.instance.TakeNeedleForward();
                StartCoroutine(Spinning());
                Inventory.TakeItem(CurrencyType.currency.ToString(), 100);
            }
        }
        else
        {
            if (!isBusy)
            {
                isBusy = true;
                ShowNotEnoughMsg();
            }
        }
    }

    /// <summary>
    /// Over 0.15 s, the spin button slides from x 0 to -1200 and the message slides from 1200 to 0.
    /// If a balance shake is still running, the shake and its sound are skipped, but the slide
    /// still runs.
    /// </summary>
    void ShowNotEnoughMsg()
    {
        if (!isBalanceTextAnimating)
        {
            isBalanceTextAnimating = true;
            StartCoroutine(BalanceTextAnimation());
            SoundManager.Play(SoundName.NotEnoughCurrency);
        }

        Helper.Animate(this, 0.15f, value => {
            spinButtonRect.anchoredPosition = Vector2.Lerp(new Vector2(0, 0), new Vector2(-1200, 0), value);
            notSufficientRect.anchoredPosition = Vector2.Lerp(new Vector2(1200, 0), new Vector2(0, 0), value);
        }, () =>
        {
            // The message stays on screen for 2 seconds; closing the view cancels this Invoke and
            // hides it at once.
            Invoke("HideNotEnoughMsg", 2);
        });
    }

    void HideNotEnoughMsg()
    {
        Helper.Animate(this, 0.15f, value => {
            spinButtonRect.anchoredPosition = Vector2.Lerp(new Vector2(-1200, 0), new Vector2(0, 0), value);
            notSufficientRect.anchoredPosition = Vector2.Lerp(new Vector2(0, 0), new Vector2(1200, 0), value);
        }, () =>
        {
            isBusy = false;
        });
    }

    /// <summary>
    /// Each frame, the turn angle drops by amount*decrease*deltaTime. The decrease value falls 0.25
    /// per second but is clamped to 0.4–0.6, so it is 0.6 from the first frame and reaches 0.4
    /// after about 0.8 s. Once the angle falls below half its random 30–40 start, the needle is
    /// brought back so it reacts to slices. The loop ends when the angle reaches 0.1 or less.
    /// </summary>
    IEnumerator Spinning()
    {
        float amount = UnityEngine.Random.Range(30f, 40f);
        float selectedAmount = amount;

        float decrease = 0.85f;

        while (amount > 0.1f)
        {
            amount -= (amount * decrease * Time.deltaTime);
            decrease -= ((0.25f * Time.deltaTime));
            decrease = Mathf.Clamp(decrease, 0.4f, 0.6f);

            if (amount < selectedAmount / 2f)
            {
                CheckToActivateNeedle();
            }
            wheel.transform.RotateAround(centerOfRotation, axisOfRotation, amount);
            yield return null;
        }
        SpinEnd();
        if (SoundManager.soundMode == SoundMode.All)
        {
            spinRunning.Stop();
        }
    }
    #endregion


    void CheckToActivateNeedle()
    {
        if (!isBringNeedleBackCalled)
        {
            isBringNeedleBackCalled = true;
            Niddle.instance.BringNeedleBack();
        }
    }

    /// <summary>
    /// Makes the needle ignore slices until the next spin's BringNeedleBack finishes, then blinks
    /// the last slice the needle touched.
    /// </summary>
    void SpinEnd()
    {
        Niddle.niddleResponsive = false;
        isBringNeedleBackCalled = false;
        Blink();
    }

    //Make blink.
    void Blink()
    {
        if (SoundManager.soundMode == SoundMode.All)
        {
            spinStop.Play();
        }

        // This needs the needle to have touched a slice, and that slice to have a child named
        // CircleSlice.
        SpriteRenderer rend = Niddle.winGameObject.transform.FindChild("CircleSlice").GetComponent<SpriteRenderer>();

        Color startColor = rend.color;
        Color endColor = Color.green;
        StartCoroutine(Blinking(rend, startColor, blinkColor));
    }


    /// <summary>
    /// The slice alternates blinkColor and its own colour, 0.2 s each, three times. The spin counts
    /// as running until this ends, so a new spin cannot start mid-blink.
    /// </summary>
    IEnumerator Blinking(SpriteRenderer rend, Color start, Color end)
    {
        for (int i=0;i<3;i++)
        {
            rend.color = end;
            yield return wait;

            rend.color = start;
            yield return wait;
        }

        isFortuneWheelSpinning = false;
        // The slice name both selects the win panel child and sets the prize, so a slice named 50
        // shows child 50 and adds 50 coins; a non-integer name makes Int32.Parse throw.
        BeginYouWin(Niddle.winGameObject.name);
        GiveWinAmount(Niddle.winGameObject.name);
    }

    public void BeginYouWin(string name)
    {
        if (SoundManager.soundMode == SoundMode.All)
        {
            youWin.Play();
        }
        youWinComponent.SetActive(true);
        nameOfWonValue = name;
        youWinComponent.transform.FindChild(nameOfWonValue).transform.gameObject.SetActive(true);
        wheel.SetActive(false);

        Helper.Animate(this, new Vector2(.5f, .5f), new Vector2(1.2f, 1.2f), new Vector2(1f, 1f), 0.15f, (current, value) =>
        {
            youWinComponent.transform.localScale = current;
        });
    }

    public void EndYouWin()
    {
        wheel.SetActive(true);
        // The wheel returns at once. The panel scale animates toward 0, then the panel and the
        // child shown for the last prize are hidden.
        Helper.Animate(this, new Vector2(1, 1), new Vector2(1.2f, 1.2f), new Vector2(0f, 0f), 0.15f, (current, value) =>
        {
            youWinComponent.transform.localScale = current;
        }, () =>
        {
            youWinComponent.SetActive(false);
            // On the first spin nameOfWonValue is still null when this runs: no slice was shown.
            if (nameOfWonValue != null)
                youWinComponent.transform.FindChild(nameOfWonValue).transform.gameObject.SetActive(false);
        });
    }

    void GiveWinAmount(string amountName)
    {
        int amount = Int32.Parse(amountName);
        Inventory.AddCurrency(amount);
        AnalyticsService.ReportFortuneWheelWon(amount);
    }

     /// <summary>
     /// f climbs by deltaTime/0.08 per frame, so each leg takes about 0.08 s and the eight legs
     /// take about 0.64 s. The final line snaps the label to its start, because a leg's last frame
     /// can stop short of f = 1.
     /// </summary>
     IEnumerator BalanceTextAnimation()
    {
        for (float f = 0; f <= 1f; f += (Time.deltaTime / .08f))
        {
            balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimInitialPos, balanceAnimStartPos, f);
            yield return null;
        }

        for (int i=0;i<3;i++)
        {
            for (float f = 0; f <= 1f; f += (Time.deltaTime / .08f))
            {
                balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimStartPos, balanceAnimEndPos, f);
                yield return null;
            }
            for (float f = 0; f <= 1f; f += (Time.deltaTime / .08f))
            {
                balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimEndPos, balanceAnimStartPos, f);
                yield return null;
            }
        }

        for (float f = 0; f <= 1f; f += (Time.deltaTime / .08f))
        {
            balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimStartPos, balanceAnimInitialPos, f);
            yield return null;
        }
        balanceRect.anchoredPosition = balanceAnimInitialPos;
        isBalanceTextAnimating = false;

    }

}
