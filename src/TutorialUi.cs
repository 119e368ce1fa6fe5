/*
 * Shows a tutorial view that counts its openings in PlayerPrefs and sets its translated text. Once
 * opening finishes, it slides its header down from y 200 to -40 over 0.2 s. Back returns to the
 * menu view.
 */
using System;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class TutorialUi : UiView
{
    public RectTransform header;
    public Text tutorialText;
    public Text okText;

    public UiViewChanger menuView;

    private readonly Vector2 headerStart = new Vector2(0, 200);
    private readonly Vector2 headerEnd = new Vector2(0, -40);

    static string TUTORIAL_COUNT_KEY = "tutorial_count";

    public override void OnUiViewOpening()
    {
        base.OnUiViewOpening();

        // Increase count value 
        int tutorialCount = GetTutorialViewCount();
        // PlayerPrefs.GetInt returns 0 for a key that was never stored, so the first opening
        // stores 1.
        tutorialCount++;
        PlayerPrefs.SetInt(TUTORIAL_COUNT_KEY, tutorialCount);

        //Setting Local String
        tutorialText.text = LocaleManager.Translate("tutorial");
        okText.text = LocaleManager.Translate("ok");
        // The header is put back at its start here so that every opening plays the slide again.
        header.anchoredPosition = headerStart;
    }

    public override void OnUiViewOpenFinish()
    {
        base.OnUiViewOpenFinish();
        Helper.Animate(this, 0.2f, value =>
        {
            header.anchoredPosition = Vector2.Lerp(headerStart, headerEnd, value);
        }, null);
    }

    #region LIFE_CYCLE

    public override void OnBackButtonPressed()
    {
        base.OnBackButtonPressed();
        menuView.ChangeView();
    }

    public static int GetTutorialViewCount() {
        return PlayerPrefs.GetInt(TUTORIAL_COUNT_KEY);
    }
    #endregion LIFE_CYCLE

}
