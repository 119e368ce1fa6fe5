// Start program: does the engine's part of running the game. It loads the scene (Scene.Build, as a
// Unity scene file would), runs the player loop and feeds the typed commands of the README, read one
// per line from standard input, printing a transcript of what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static int Main()
    {
        // The scene's name is the one the views name (UiSceneName), so view changes stay in it.
        EngineHost.LoadScene = name => Scene.Build();
        EngineHost.LoadFirstScene(UiSceneName.Gameplay.ToString());
        Guard(() => Frames(3));

        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Guard(() => Execute(line));
            if (line == "quit")
            {
                break;
            }
        }
        return 0;
    }

    /// <summary>Runs an action, printing (not throwing) what fails inside it.</summary>
    static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Step();
        }
    }

    static void Execute(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "call": Call(rest); break;
            case "click": Click(rest); break;
            case "hold": EngineHost.MouseButton = true; break;
            case "release": EngineHost.MouseButton = false; break;
            case "back": EngineHost.PressKey(KeyCode.Escape); Frames(3); break;
            case "wait": Frames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 60)); break;
            case "show": Show(); break;
            case "pause": EngineHost.ApplicationPause(true); break;
            case "resume": EngineHost.ApplicationPause(false); break;
            case "quit": EngineHost.ApplicationQuit(); break;
            case "push": Push(rest); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>`call Type.Method [arg]`: a public method on the first active component of that type.</summary>
    static void Call(string rest)
    {
        int space = rest.IndexOf(' ');
        string target = space < 0 ? rest : rest.Substring(0, space);
        string[] args = space < 0 ? new string[0] : new[] { rest.Substring(space + 1).Trim() };
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);

        Type type = typeof(AppController).Assembly.GetTypes()
            .FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        if (type == null)
        {
            throw new ArgumentException("no component type " + typeName);
        }
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == methodName
                && m.GetParameters().Count(p => !p.IsOptional) <= args.Length
                && m.GetParameters().Length >= args.Length);
        if (method == null)
        {
            throw new ArgumentException("no public method " + target + " taking " + args.Length + " argument(s)");
        }
        object instance = null;
        if (!method.IsStatic)
        {
            instance = Actives<Component>(type).FirstOrDefault();
            if (instance == null)
            {
                throw new ArgumentException("no active " + typeName);
            }
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        method.Invoke(instance, values);
    }

    static object Convert(string text, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Active components of a type (of the active objects, in the engine's order).</summary>
    static IEnumerable<T> Actives<T>(Type type) where T : Component
    {
        var find = typeof(UnityEngine.Object).GetMethods()
            .First(m => m.Name == "FindObjectsOfType" && m.IsGenericMethod && m.GetParameters().Length == 0)
            .MakeGenericMethod(type);
        return ((IEnumerable<object>)find.Invoke(null, null)).Cast<T>().Where(c => c != null && c.gameObject.activeInHierarchy);
    }

    /// <summary>`click name`: OnPointerClick on the click handlers of the first active object so named.</summary>
    static void Click(string name)
    {
        var handlers = Actives<MonoBehaviour>(typeof(MonoBehaviour))
            .Where(c => c is IPointerClickHandler && c.gameObject.name == name).ToList();
        if (handlers.Count == 0)
        {
            throw new ArgumentException("no active clickable object " + name);
        }
        GameObject first = handlers[0].gameObject;
        foreach (var handler in handlers.Where(c => c.gameObject == first))
        {
            ((IPointerClickHandler)handler).OnPointerClick(new PointerEventData());
        }
    }

    /// <summary>Half the width of the scene's Canvas (1080 x 1920 units, centred on 0): UI parked beyond it is off screen.</summary>
    const float CanvasHalfWidth = 540;

    /// <summary>`show`: the current view, then every visible Text on screen from the top down (and in a round the character).</summary>
    static void Show()
    {
        UiView view = UiManager.GetCurrentUiView();
        Console.WriteLine("view: " + (view != null ? view.name.view.ToString() : "none"));
        var texts = Actives<Text>(typeof(Text))
            .Where(t => t.enabled && !string.IsNullOrWhiteSpace(t.text) && Math.Abs(t.transform.position.x) <= CanvasHalfWidth)
            .OrderByDescending(t => t.transform.position.y);
        foreach (var text in texts)
        {
            Console.WriteLine(text.gameObject.name + ": " + text.text.Replace("\r", "").Replace("\n", " / "));
        }
        // In a round the character is on screen as well: where it is.
        if (view is HudUi && Player.currentPlayer != null)
        {
            Vector3 at = Player.currentPlayer.transform.position;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "character: {0} at {1:0.00}, {2:0.00}", Player.currentPlayer.name, at.x, at.y));
        }
    }

    /// <summary>`push title|body|virtualCurrency`: a push notification arrives.</summary>
    static void Push(string rest)
    {
        string[] parts = rest.Split('|');
        var data = new Dictionary<string, object>();
        if (parts.Length > 2 && parts[2].Trim().Length > 0)
        {
            data["virtualCurrency"] = parts[2].Trim();
        }
        OneSignal.DeliverNotification(parts[0], parts.Length > 1 ? parts[1] : "", data);
    }
}
