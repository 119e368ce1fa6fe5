/*
 * Shows and hides a what's-new popup with a 0.2 s fade and scale, and spins a light while it is
 * open. ShowUI and CloseUI refuse to start while an animation runs. Each animation callback sets
 * the colours and scale to their exact end values and clears the flag. IsAvailableUI is true only
 * until SetWhatsNew marks it shown for this session and stores version 3, so the popup comes back
 * only when the stored number differs.
 */
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class WhatsNew : MonoBehaviour
{
    #region SERIALIZABLE_FIELDS

    // PARTICLE
    [SerializeField]
    Image overlay;
    [SerializeField]
    Color overlayStartColor;
    [SerializeField]
    Color overlayEndColor;

    [SerializeField]
    Image light;
    [SerializeField]
    Color lightStartColor;
    [SerializeField]
    Color lightEndColor;
    [SerializeField]
    float lightRotateSpeed;

    // BODY
    [SerializeField]
    Transform body;
    [SerializeField]
    Vector3 bodyStartScale;
    [SerializeField]
    Vector3 bodyEndScale;

    [Header("Text Reference")]
    [SerializeField]
    Text newUpdateText;
    [SerializeField]
    Text modeTitleText;
    [SerializeField]
    Text modeNameText;
    [SerializeField]
    Text newCharacterText;

    #endregion SERIALIZABLE_FIELDS

    /// <summary>
    /// Compared with the stored value; any other stored value, including none at all, makes the
    /// popup available.
    /// </summary>
    private const int version = 3;

    /// <summary>
    /// Static so the shown state lasts for the rest of the session even if this object is created
    /// again.
    /// </summary>
    private static bool wasShowedUI = false;

    private bool _isOpen = false;
    private bool animating = false;
    private readonly string WHATS_NEW_KEY = "whats_new";

    public bool IsOpen()
    {
        return _isOpen;
    }

    public bool ShowUI()
    {
        if (animating)
        {
            return false;
        }

        // LocaleManager Setting Local Text
        newUpdateText.text = LocaleManager.Translate("newupdate");
        newCharacterText.text = LocaleManager.Translate("new_char");

        _isOpen = true;
        gameObject.SetActive(_isOpen);
        this.enabled = true;

        animating = true;
        Helper.Animate(this, .2f, (value) =>
        {
            // Showing blends from the End values to the Start values, so the Start fields hold the
            // open look and the End fields the hidden look.
            overlay.color = Color.Lerp(overlayEndColor, overlayStartColor, value);
            light.color = Color.Lerp(lightEndColor, lightStartColor, value);
            body.localScale = Vector3.Lerp(bodyEndScale, bodyStartScale, value);
        },
            ShowAnimationCallback
        );

        return _isOpen;
    }

    public void CloseUI()
    {
        if (_isOpen && !animating)
        {
            _isOpen = false;
            // Disabling the component stops Update from spinning the light; the object stays
            // active until CloseAnimationCallback runs.
            this.enabled = false;

            animating = true;
            Helper.Animate(this, .2f, (value) =>
            {
                overlay.color = Color.Lerp(overlayStartColor, overlayEndColor, value);
                light.color = Color.Lerp(lightStartColor, lightEndColor, value);
                body.localScale = Vector3.Lerp(bodyStartScale, bodyEndScale, value);
            },
                CloseAnimationCallback
            );
        }
    }

    private void ShowAnimationCallback()
    {
        overlay.color = overlayStartColor;
        light.color = lightStartColor;
        body.localScale = bodyStartScale;
        animating = false;
    }

    private void CloseAnimationCallback()
    {
        overlay.color = overlayEndColor;
        light.color = lightEndColor;
        body.localScale = bodyEndScale;

        // _isOpen is false by now, because animating blocks ShowUI during the close, so this
        // deactivates the object.
        gameObject.SetActive(_isOpen);
        this.enabled = _isOpen;
        animating = false;
    }

    private void Update()
    {
        if (_isOpen)
        {
            // Rotates around z by lightRotateSpeed degrees per second; for example, 90 gives a
            // quarter turn each second.
            light.transform.Rotate(new Vector3(0, 0, Time.deltaTime * lightRotateSpeed));
        }
    }

    #region UTIL

    public bool IsAvailableUI()
    {
        return !wasShowedUI && PlayerPrefs.GetInt(WHATS_NEW_KEY) != version;
    }

    public void SetWhatsNew()
    {
        wasShowedUI = true;
        PlayerPrefs.SetInt(WHATS_NEW_KEY, version);
    }

    #endregion UTIL
}
