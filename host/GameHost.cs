// The host's part of the engine: starts the game on the engine stand-in and carries out the commands of the README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost
{
    /// <summary>Where printed lines go: standard output for the program, a list for the tests.</summary>
    public static Action<string> Output = Console.WriteLine;

    /// <summary>Starts the game as a fresh process would: static state anew, scene 0 built.</summary>
    public static void Start()
    {
        Debug.Output = line => Output(line);
        Engine.Reset();
        ResetStatics(typeof(GameManager).Assembly);
        Engine.SceneBuilder = Scenes.Build;
        Engine.SceneLoadSeconds = Scenes.LoadSeconds;
        Scenes.SetLayers();
        Scenes.Build(0);
    }

    /// <summary>Ends the game as closing the application does.</summary>
    public static void Stop()
    {
        Application.Quit();
        Engine.Reset();
    }

    private static void ResetStatics(Assembly asm)
    {
        foreach (var t in asm.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer == null) continue;
            // The runtime runs a type initializer once; a fresh start runs it again through a call of its own.
            var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
            var il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            ((Action)rerun.CreateDelegate(typeof(Action)))();
        }
    }

    /// <summary>Runs commands one a line until quit; returns false once the game has ended.</summary>
    public static bool Run(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return !Engine.QuitRequested;
        try
        {
            switch (words[0])
            {
                case "wait": Engine.Run(Float(words[1])); break;
                case "press": Press(words[1], words.Skip(2).ToArray()); break;
                case "click": Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
                case "set": Set(words[1], string.Join(" ", words.Skip(2))); break;
                case "down": Input.PointerDown(Float(words[1]), Float(words[2])); Engine.Step(); break;
                case "move": Input.PointerMove(Float(words[1]), Float(words[2])); Engine.Step(); break;
                case "up": Input.PointerUp(Float(words[1]), Float(words[2])); Engine.Step(); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Engine.Step(); break;
                case "texts": foreach (var t in Texts()) Output(t); break;
                case "quit": Application.Quit(); break;
                default: Output("error: unknown command " + words[0]); break;
            }
        }
        catch (Exception e) when (!(e is OutOfMemoryException))
        {
            Output("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
        }
        return !Engine.QuitRequested;
    }

    private static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    private static IEnumerable<GameObject> Active()
    {
        return Engine.Objects.Where(g => g.activeInHierarchy);
    }

    /// <summary>Every active Text with something to show, as "path: text".</summary>
    public static List<string> Texts()
    {
        return Active().SelectMany(g => g.GetComponents<Text>())
            .Where(t => t.enabled && t.text.Length > 0)
            .Select(t => PathOf(t.transform) + ": " + t.text.Replace("\n", " | "))
            .ToList();
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>Calls Type.Method on the scene's active component, as a button's persistent call does.</summary>
    private static void Press(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
        var comp = Active().SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == typeName && c.enabled)
                   ?? throw new InvalidOperationException("no active " + typeName);
        var m = comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
            ?? throw new InvalidOperationException(typeName + " has no " + method + " with " + args.Length + " arguments");
        var ps = m.GetParameters();
        object[] values = ps.Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        m.Invoke(comp, values);
    }

    private static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s);
        if (t == typeof(string)) return s;
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    private static GameObject Named(string name)
    {
        return Active().FirstOrDefault(g => g.name == name) ?? throw new InvalidOperationException("no active object " + name);
    }

    /// <summary>Clicks the n-th (from 1) active, interactable button on an object of that name.</summary>
    private static void Click(string name, int n)
    {
        var button = Active().Where(g => g.name == name).Select(g => g.GetComponent<Button>())
            .Where(b => b != null && b.enabled && b.interactable).Skip(n - 1).FirstOrDefault()
            ?? throw new InvalidOperationException("no active button " + name + " " + n);
        button.onClick.Invoke();
    }

    private static void Set(string name, string value)
    {
        var g = Named(name);
        if (g.GetComponent<InputField>() is InputField input) { input.text = value; input.onEndEdit.Invoke(value); }
        else if (g.GetComponent<Slider>() is Slider slider) slider.value = Float(value);
        else if (g.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = bool.Parse(value);
        else if (g.GetComponent<Dropdown>() is Dropdown dropdown) dropdown.value = int.Parse(value);
        else throw new InvalidOperationException(name + " has no input control");
    }

    /// <summary>Reads commands from the reader until quit or its end.</summary>
    public static void RunAll(TextReader reader)
    {
        string line;
        while ((line = reader.ReadLine()) != null)
            if (!Run(line)) return;
        Application.Quit();
    }
}
