using System;
using System.Collections;
using PelravelHouseAd.UserInterface;
using UnityEngine;

/// <summary>
/// Shows the scene's one ModalDialog: a message with an icon and up to three buttons, or a loader.
/// </summary>
public static class ModalManager
{
    /// <summary>
    /// Set by the dialog itself when its scene object wakes.
    /// </summary>
    public static ModalDialog dialog;

    private static MonoBehaviour mono;
    private static int shownCount;

    /// <summary>
    /// True while the dialog or the loader is showing.
    /// </summary>
    public static bool isOpenModal
    {
        get { return dialog != null && dialog.IsOpen(); }
    }

    /// <summary>
    /// The MonoBehaviour runs the timers of dialogs that close by themselves.
    /// </summary>
    public static void Initialize(MonoBehaviour _mono)
    {
        mono = _mono;
    }

    /// <summary>
    /// Shows the options in place of any dialog already showing. With timeToClose above 0 the
    /// dialog closes by itself after that many seconds of unscaled time.
    /// </summary>
    public static void DisplayModal(ModalOptions options)
    {
        dialog.Show(options);
        shownCount++;
        if (options.timeToClose > 0)
        {
            mono.StartCoroutine(CloseAfter(options.timeToClose, shownCount));
        }
    }

    /// <summary>
    /// A message with one button; onOk runs after it closes.
    /// </summary>
    public static void DisplayOKModal(string okText, string title, string body, ModalIconName icon, Action onOk = null)
    {
        ButtonOptions buttonOptions = ButtonOptions.GetSharedInstance();
        buttonOptions.positiveButtonText = okText;
        buttonOptions.positiveButtonAction = onOk;

        ModalOptions modalOptions = ModalOptions.GetSharedInstance();
        modalOptions.title = title;
        modalOptions.body = body;
        modalOptions.icon = icon;
        modalOptions.buttonOptions = buttonOptions;
        DisplayModal(modalOptions);
    }

    /// <summary>
    /// Hides the dialog and the loader, then runs the callback.
    /// </summary>
    public static void CloseModal(Action callback = null)
    {
        dialog.Hide();
        if (callback != null)
        {
            callback();
        }
    }

    public static void DisplayLoader(bool show)
    {
        dialog.loader.SetActive(show);
    }

    /// <summary>
    /// Counts unscaled time, because the pause dialog freezes time once shown. Closes only the
    /// dialog it was started for.
    /// </summary>
    private static IEnumerator CloseAfter(float seconds, int shown)
    {
        while (seconds > 0)
        {
            yield return null;
            seconds -= Time.unscaledDeltaTime;
        }
        if (shown == shownCount && dialog.panel.activeSelf)
        {
            CloseModal();
        }
    }
}

/// <summary>
/// What the next dialog shows. GetSharedInstance clears every value, so nothing is left over from
/// the last dialog.
/// </summary>
public class ModalOptions
{
    private static ModalOptions self;

    public string title;
    public string body;
    public ModalIconName icon;
    public ButtonOptions buttonOptions;
    public float timeToClose;

    public static ModalOptions GetSharedInstance()
    {
        if (self == null)
            self = new ModalOptions();

        self.Reset();

        return self;
    }

    public void Reset()
    {
        title = null;
        body = null;
        icon = ModalIconName.CHECK;
        buttonOptions = null;
        timeToClose = 0;
    }
}

/// <summary>
/// Icon of a dialog; the index into ModalDialog.icons.
/// </summary>
public enum ModalIconName
{
    CHECK,
    ERROR,
    Fail,
    Pause,
    Wow,
    Rate,
    VideoSave,
    CoinSave
}
