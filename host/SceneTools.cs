// Host helpers that stand in for what a Unity scene file holds: objects, components and the values
// of their serialized fields, set by name as the scene would.
using System;
using System.Reflection;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Stand-in for a UI Button with its OnClick entry as the scene holds it: an action, or a target's public
/// method (with its argument), which Instantiate re-points in a copy (the buttons inside prefabs).
/// </summary>
class SceneButton : MonoBehaviour, IPointerClickHandler
{
    public Action onClick;
    public MonoBehaviour target;
    public string method;
    public UnityEngine.Object argument;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick();
        }
        else
        {
            target.GetType().GetMethod(method).Invoke(target, argument == null ? null : new object[] { argument });
        }
    }
}

static class SceneTools
{
    /// <summary>Makes a GameObject under parent (a UI object gets a RectTransform) at local position (x, y).</summary>
    public static GameObject Make(string name, Transform parent = null, bool ui = false, float x = 0, float y = 0)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>Sets a serialized field (public or private, declared on the type or a base class).</summary>
    public static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    static FieldInfo Field(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return info;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Makes a UI object with a Text showing text at local y.</summary>
    public static Text Label(string name, Transform parent, string text, float y)
    {
        var label = Make(name, parent, true, 0, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>Sets an enum field (its type may be private to the script) by member name.</summary>
    public static void SetEnum(object target, string field, string member)
    {
        FieldInfo info = Field(target, field);
        info.SetValue(target, Enum.Parse(info.FieldType, member));
    }

    /// <summary>A blank sprite (1 x 1 texture) named name.</summary>
    public static Sprite BlankSprite(string name)
    {
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    /// <summary>A label whose text is the locale key's translation (a Translator keyed by the object name).</summary>
    public static Text Translated(string key, Transform parent, float y)
    {
        Text label = Label(key, parent, "", y);
        Translator translator = label.gameObject.AddComponent<Translator>();
        translator.objectName = key;
        translator.text = label;
        return label;
    }
}
