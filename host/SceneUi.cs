// Start program: builds in code the UI objects a Unity scene would hold (blank art): the Canvas with
// the six views and their serialized fields, the view-changer and other buttons (a SceneButton holds
// what a Button's OnClick list would call, so `click <name>` presses it), the shop tiles, the fortune
// wheel with its needle, the modal dialog, the push, what's-new and featured-ad popups.
using System;
using System.Linq;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;
using static SceneTools;

static partial class SceneUi
{
    static Transform canvas;

    /// <summary>The Canvas and everything under it; returns the views for AppController.preloadedViews.</summary>
    public static UiView[] Build()
    {
        GameObject root = Make("Canvas", null, true);
        Canvas mainCanvas = root.AddComponent<Canvas>();
        mainCanvas.worldCamera = Camera.main;
        canvas = root.transform;

        MenuUi menu = BuildMenu(mainCanvas);
        var views = new UiView[] { menu, BuildHud(), BuildTutorial(), BuildStats(), BuildPurchase(), BuildFortuneWheel() };
        BuildModal();
        BuildPushNotification();
        BuildFeaturedAd();
        // Last, so it covers everything while UiManager fades between views.
        FadeOverlay = Img("FadeOverlay", canvas);
        FadeOverlay.color = new Color(0, 0, 0, 0);
        FadeOverlay.gameObject.SetActive(false);
        return views;
    }

    /// <summary>The full-screen image UiManager fades between views (AppController.fadeOverlay).</summary>
    public static Image FadeOverlay;

    // ---- helpers ----

    static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0)
    {
        return (RectTransform)Make(name, parent, true, x, y).transform;
    }

    static Image Img(string name, Transform parent, float x = 0, float y = 0)
    {
        Image image = Make(name, parent, true, x, y).AddComponent<Image>();
        image.sprite = BlankSprite(name);
        return image;
    }

    /// <summary>A button image whose click runs onClick.</summary>
    static GameObject Button(string name, Transform parent, float x, float y, Action onClick)
    {
        GameObject button = Img(name, parent, x, y).gameObject;
        button.AddComponent<SceneButton>().onClick = onClick;
        return button;
    }

    /// <summary>A button that opens view (a UiViewChanger, as the menu's and the back buttons are).</summary>
    static UiViewChanger Changer(string name, Transform parent, float x, float y, UiViewName view)
    {
        GameObject button = Img(name, parent, x, y).gameObject;
        UiViewChanger changer = button.AddComponent<UiViewChanger>();
        Set(changer, "target", new UiSceneView { scene = UiSceneName.Gameplay, view = view });
        button.AddComponent<SceneButton>().onClick = changer.ChangeView;
        return changer;
    }

    static T View<T>(UiViewName view) where T : UiView
    {
        GameObject go = Make(view.ToString(), canvas, true);
        T ui = go.AddComponent<T>();
        Set(ui, "_name", new UiSceneView { scene = UiSceneName.Gameplay, view = view });
        return ui;
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Make(name, parent, true).AddComponent<ParticleSystem>();
    }

    /// <summary>An audio source with a blank clip of that many seconds (looping: music, the wheel's spin).</summary>
    static AudioSource Sound(string name, Transform parent, float seconds = 1, bool loop = false)
    {
        AudioSource source = Make(name, parent, true).AddComponent<AudioSource>();
        source.clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        source.loop = loop;
        source.playOnAwake = false;
        return source;
    }

    /// <summary>A scene object the world part of the scene holds (built before the UI; the last made, as a kept copy from an earlier load comes first).</summary>
    static T World<T>() where T : UnityEngine.Object
    {
        T found = UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault();
        if (found == null)
        {
            throw new InvalidOperationException("SceneUi: the scene has no " + typeof(T).Name);
        }
        return found;
    }
}
