/*
 * Slides a settings panel in and out and keeps whether it is open in a static flag shared by all
 * instances. Open and Close do nothing while a slide is running or when the panel is already in
 * the requested state. The coroutine moves the panel from -900 on x, past an overshoot at 25, to
 * its target in two 0.15 s legs. Without a callback the button sound plays at once; with one, the
 * sound plays after the slide and the callback goes to SoundManager.Play.
 */
using System;
using System.Collections;
using MelvoVel.Foundation;
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
    public static bool isOn = false;
    public GameObject buttonPanel;
    public RectTransform buttonParent;
    private bool running = false;

    void Start()
    {
        // The static flag outlives this object, so it is reset here to match the hidden panel.
        isOn = false;
        buttonPanel.SetActive(isOn);
        buttonParent.gameObject.SetActive(isOn);
    }

    public void Close()
    {
        Close(null);
    }

    public void Close(Action callback)
    {
        if (isOn && !running)
        {
            isOn = false;

            bool callbackIsNull = callback == null;
            if (callbackIsNull)
            {
                SoundManager.Play(SoundName.Button);
            }

            StartCoroutine(SettingsButtonAnim(isOn, () =>
            {
                if (!callbackIsNull)
                {
                    SoundManager.Play(SoundName.Button, callback);
                }
            }
            ));
        }
    }

    public void Open()
    {
        Open(null);
    }

    public void Open(Action callback)
    {
        if (!isOn && !running)
        {
            isOn = true;

            bool callbackIsNull = callback == null;
            if (callbackIsNull)
            {
                SoundManager.Play(SoundName.Button);
            }

            StartCoroutine(SettingsButtonAnim(isOn, () =>
            {
                if (!callbackIsNull)
                {
                    SoundManager.Play(SoundName.Button, callback);
                }
            }));
        }
    }

    public void SetActive(bool value)
    {
        isOn = value;
        buttonPanel.SetActive(isOn);
        buttonParent.gameObject.SetActive(isOn);
    }

    private IEnumerator SettingsButtonAnim(bool isOn, Action callback = null)
    {
        running = true;

        // Opening activates the objects before they move so the slide can be seen; closing
        // deactivates them only after the slide ends.
        if (isOn)
        {
            SetActive(true);
        }

        Vector2 startPosition = isOn ? new Vector2(-900, 0) : Vector2.zero;
        Vector2 middlePosition = new Vector2(25, 0);
        Vector2 endPosition = isOn ? Vector2.zero : new Vector2(-900, 0);

        float moveSpeed = 0.15f;
        for (float i = 0f; i <= 1f; i += Time.deltaTime / moveSpeed)
        {
            buttonParent.anchoredPosition = Vector2.Lerp(startPosition, middlePosition, i);
            yield return null;
        }
        buttonParent.anchoredPosition = middlePosition;
        for (float i = 0f; i <= 1f; i += Time.deltaTime / moveSpeed)
        {
            buttonParent.anchoredPosition = Vector2.Lerp(middlePosition, endPosition, i);
            yield return null;
        }
        buttonParent.anchoredPosition = endPosition;

        if (!isOn)
        {
            SetActive(false);
        }

        if (callback != null)
        {
            callback();
        }

        // Clearing running last keeps Open and Close blocked until the callback has also been run.
        running = false;
    }
}
