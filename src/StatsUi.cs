/*
 * Fills a stats screen with translated labels and ScoreManager values each time it opens, and
 * shares the best score. Back closes an open modal before it leaves the view. Sharing runs after
 * the button sound. A screen capture is shared once WRITE_EXTERNAL_STORAGE is granted; otherwise
 * the permission is requested, and a share without the screen is used when permission is refused
 * or the user chooses to share anyway. UiManager.eligibleForClick is cleared when sharing starts,
 * and the share callbacks or the refusal path set it back.
 */
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class StatsUi : UiView
{
    [SerializeField]
    Text title;
    [SerializeField]
    Text bestSocre;
    [SerializeField]
    Text gamePlayed;
    [SerializeField]
    Text totalScore;
    [SerializeField]
    Text average;
    [SerializeField]
    Text timeSpent;

    [SerializeField]
    UiViewChanger viewChanger;

    public override void OnUiViewOpening()
    {
        base.OnUiViewOpening();

        title.text = LocaleManager.Translate("stats");
        // Each label puts its translated caption and its value on separate lines.
        bestSocre.text = LocaleManager.Translate("best_score") + "\n" + ScoreManager.GetBestScore();
        gamePlayed.text = LocaleManager.Translate("game_played") + "\n" + ScoreManager.GetTotalPlayed();
        totalScore.text = LocaleManager.Translate("total_score") + "\n" + ScoreManager.GetTotalScore();
        average.text = LocaleManager.Translate("avg") + "\n" + ScoreManager.GetAverage();
        timeSpent.text = LocaleManager.Translate("time_spent") + "\n" + ScoreManager.GetFormattedTotalTimeSpent();
    }

    public override void OnBackButtonPressed()
    {
        base.OnBackButtonPressed();
        if (ModalManager.isOpenModal)
        {
            ModalManager.CloseModal();
        }
        else
        {
            viewChanger.ChangeView();
        }
    }

    public void ShareScreen()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            SoundManager.Play(SoundName.Button, () =>
                {
                    if (Helper.HasPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE))
                    {
                        InternalShare(true);
                    }
                    else
                    {
                        InternalRequestPermission();
                    }
                }
            );
        }
    }

    private void InternalRequestPermission()
    {
        // The first callback shares the screen and the last shares without it. The middle one
        // re-enables clicks and shows a dialog whose two choices either request the permission
        // again or share without the screen, so the request can repeat until the user picks one.
        Helper.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE,
        (p) =>
        {
            InternalShare(true);
        },
        (p) =>
        {
            UiManager.eligibleForClick = true;
            Helper.ShowAndroidAlertDialog(LocaleManager.Translate("access_permission"),
                LocaleManager.Translate("needs_read_write"),
                LocaleManager.Translate("accept"),
                LocaleManager.Translate("share_anyway"),
                () =>
                {
                    InternalRequestPermission();
                },
                () =>
                {
                    InternalShare(false);
                });
        },
            (p) =>
            {
                InternalShare(false);
            }
        );
    }

    private void InternalShare(bool shareWithScreen = true)
    {
        AnalyticsService.Report("Score_Shared");
        string subject = LocaleManager.Translate("shared_title");
        int score = ScoreManager.GetBestScore();
        // A best score of 0 shares a generic message; any other score, such as 57, is passed as
        // text to Translate together with the score message key.
        string description = score == 0 ? LocaleManager.Translate("download_this_amazing_game") : LocaleManager.Translate("just_managed_a_score", score.ToString());

        // Both paths re-enable clicks only in their completion callback, so clicks stay blocked
        // until sharing finishes.
        if (shareWithScreen)
        {
            Helper.ShareScreen(this, subject, description, () =>
            {
                UiManager.eligibleForClick = true;
            });
        }
        else
        {
            Helper.ShareImage(subject, description, null, () =>
            {
                UiManager.eligibleForClick = true;
            });
        }
    }
}
