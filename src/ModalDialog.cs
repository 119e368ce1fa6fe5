using System;
using PelravelHouseAd.UserInterface;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialog in the scene. Its object stays active; panel and loader are shown and hidden. A
/// button shows only when it has a label, and every button closes the dialog before its action.
/// </summary>
public class ModalDialog : MonoBehaviour
{
    public GameObject panel;
    public GameObject loader;

    [SerializeField] private Text title;
    [SerializeField] private Text body;
    [SerializeField] private Image icon;
    /// <summary>
    /// One sprite per ModalIconName, in its order.
    /// </summary>
    [SerializeField] private Sprite[] icons;
    [SerializeField] private GameObject positiveButton;
    [SerializeField] private Text positiveText;
    [SerializeField] private GameObject negativeButton;
    [SerializeField] private Text negativeText;
    [SerializeField] private GameObject fbButton;
    [SerializeField] private Text fbText;

    // Copied at Show, since the shared ButtonOptions may be reset for the next dialog.
    private Action positiveAction, negativeAction, fbAction, iconAction;

    private void Awake()
    {
        ModalManager.dialog = this;
    }

    public bool IsOpen()
    {
        return panel.activeSelf || loader.activeSelf;
    }

    public void Show(ModalOptions options)
    {
        ButtonOptions buttons = options.buttonOptions;
        title.text = options.title;
        body.text = options.body;
        icon.sprite = icons[(int)options.icon];
        positiveAction = buttons.positiveButtonAction;
        negativeAction = buttons.negativeButtonAction;
        fbAction = buttons.fbButtonAction;
        iconAction = buttons.iconAction;
        SetButton(positiveButton, positiveText, buttons.positiveButtonText);
        SetButton(negativeButton, negativeText, buttons.negativeButtonText);
        SetButton(fbButton, fbText, buttons.fbButtonText);
        panel.SetActive(true);
    }

    public void Hide()
    {
        panel.SetActive(false);
        loader.SetActive(false);
        positiveAction = negativeAction = fbAction = iconAction = null;
    }

    public void OnClickPositive()
    {
        ModalManager.CloseModal(positiveAction);
    }

    public void OnClickNegative()
    {
        ModalManager.CloseModal(negativeAction);
    }

    public void OnClickFb()
    {
        ModalManager.CloseModal(fbAction);
    }

    /// <summary>
    /// Does nothing unless the dialog gave the icon an action.
    /// </summary>
    public void OnClickIcon()
    {
        if (iconAction != null)
        {
            ModalManager.CloseModal(iconAction);
        }
    }

    private void SetButton(GameObject button, Text label, string text)
    {
        button.SetActive(!string.IsNullOrEmpty(text));
        label.text = text;
    }
}
