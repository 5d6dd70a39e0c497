using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: builds the first scene (FirstScene.Build), runs the engine stand-in's frame loop and
/// reads the user's input from standard input, one line each:
///   key F6                      press a key for one frame
///   type Type._field some text  type text into a named input field and end the edit
///   call Type.Method args...    call a component's public handler, as a button's click would
///   frames 60 (or just 60)      run that many frames
///   quit                        leave (so does the end of the input)
/// What the game logs goes to standard output.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        FirstScene.Build();
        EngineLoop.RunFrames(2);
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message); }
        }
        return 0;
    }

    public static void Run(string line)
    {
        string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string verb = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
        if (int.TryParse(verb, out int n)) { EngineLoop.RunFrames(n); return; }
        switch (verb)
        {
            case "frames": EngineLoop.RunFrames(int.Parse(rest)); break;
            case "quit": Application.Quit(); break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                Input.Press(key); EngineLoop.RunFrames(1); Input.Release(key); EngineLoop.RunFrames(1);
                break;
            case "type": Type(rest); EngineLoop.RunFrames(1); break;
            case "call": Call(rest); EngineLoop.RunFrames(1); break;
            default: throw new ArgumentException("unknown command '" + verb + "'");
        }
    }

    static void Type(string rest)
    {
        string[] p = rest.Split(' ', 2);
        var (owner, name) = Target(p[0]);
        object field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(owner)
            ?? throw new ArgumentException(p[0] + " is no field");
        string text = p.Length > 1 ? p[1] : "";
        switch (field)
        {
            case UnityEngine.UI.InputField f: f.text = text; f.onEndEdit.Invoke(text); break;
            case TMPro.TMP_Text t: t.text = text; break;
            default: throw new ArgumentException(p[0] + " is no input field");
        }
    }

    static void Call(string rest)
    {
        string[] p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var (owner, name) = Target(p[0]);
        string[] a = p.Skip(1).ToArray();
        MethodInfo m = owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == a.Length)
            ?? throw new ArgumentException(p[0] + " has no public method with " + a.Length + " arguments");
        object[] values = m.GetParameters().Select((pi, i) => Convert(a[i], pi.ParameterType)).ToArray();
        object result = m.Invoke(owner, values);
        if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)owner).StartCoroutine(routine);
    }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(string)) return s;
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    /// <summary>"Type.member": the first live component of that type, and the member's name.</summary>
    static (Component, string) Target(string path)
    {
        int dot = path.LastIndexOf('.');
        string typeName = path.Substring(0, dot);
        Type t = typeof(GameManager).Assembly.GetType(typeName) ?? throw new ArgumentException("no component " + typeName);
        var find = typeof(Object).GetMethods().First(x => x.Name == "FindObjectsOfType" && x.IsGenericMethod && x.GetParameters().Length == 1);
        Component c = ((Array)find.MakeGenericMethod(t).Invoke(null, new object[] { true })).OfType<Component>().OrderBy(x => !x.gameObject.activeInHierarchy).FirstOrDefault()
            ?? throw new ArgumentException("no " + typeName + " in the scene");
        return (c, path.Substring(dot + 1));
    }
}
