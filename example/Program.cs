using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: builds the first scene (FirstScene.Build), runs the engine stand-in's frame loop and
/// reads the user's input from standard input, one line each:
///   key F6                      press a key for one frame
///   type Type._field some text  type text into a named input field and end the edit
///   call Type.Method args...    call a component's public handler, as a button's click would
///   show Type._field            print the field of every live component of that type, as the screen shows it
///   frames 60 (or just 60)      run that many frames
///   quit                        leave (so does the end of the input)
/// "Type" is a component of the game; the scene's one is taken (active before inactive).
/// What the game logs goes to standard output; exceptions to standard error, as the engine logs them.
/// </summary>
public static class Program
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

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
            catch (FormatException e) { Console.WriteLine("! " + e.Message); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }   // a handler's exception, logged as the engine does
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
            case "frames": EngineLoop.RunFrames(int.TryParse(rest, out n) ? n : throw new FormatException("frames takes a number")); break;
            case "quit": Application.Quit(); break;
            case "key":
                var key = (KeyCode)Parse(rest, typeof(KeyCode));
                Input.Press(key); EngineLoop.RunFrames(1); Input.Release(key); EngineLoop.RunFrames(1);
                break;
            case "type": Type(rest); EngineLoop.RunFrames(1); break;
            case "call": Call(rest); EngineLoop.RunFrames(1); break;
            case "show": Show(rest); break;
            default: throw new FormatException("unknown command '" + verb + "'");
        }
    }

    static void Type(string rest)
    {
        string[] p = rest.Split(' ', 2);
        var (owner, field) = Field(p[0]);
        string text = p.Length > 1 ? p[1] : "";
        if (!(field.GetValue(owner) is InputField input)) throw new FormatException(p[0] + " is no input field");
        input.text = text;
        input.onEndEdit.Invoke(text);
    }

    static void Call(string rest)
    {
        string[] p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var (owner, name) = Target(p[0]);
        string[] a = p.Skip(1).ToArray();
        // A handler that takes one text gets the rest of the line (a chat message, a console command).
        var named = owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => x.Name == name).Select(x => x.GetParameters()).ToArray();
        if (a.Length > 1 && named.All(x => x.Length != a.Length) && named.Any(x => x.Length == 1 && x[0].ParameterType == typeof(string))) a = new[] { string.Join(" ", a) };
        MethodInfo m = owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == a.Length)
            ?? throw new FormatException(p[0] + " has no public method with " + a.Length + " arguments");
        object[] values = m.GetParameters().Select((pi, i) => Parse(a[i], pi.ParameterType)).ToArray();
        if (m.Invoke(owner, values) is IEnumerator routine) ((MonoBehaviour)owner).StartCoroutine(routine);
    }

    static void Show(string path)
    {
        var (first, field) = Field(path);
        foreach (var c in Object.FindObjectsOfType(first.GetType()))
        {
            object v = field.GetValue(c);
            Console.WriteLine(path + ": " + (v is Text t ? t.text : v is TMPro.TMP_Text tm ? tm.text : v is InputField f ? f.text : v is Object o && o ? o.name : v)?.ToString().Replace("\n", " | "));
        }
    }

    static object Parse(string s, Type t)
    {
        try { return t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture); }
        catch (Exception e) when (e is ArgumentException || e is InvalidCastException || e is OverflowException) { throw new FormatException("'" + s + "' is no " + t.Name); }
    }

    static (Component, FieldInfo) Field(string path)
    {
        var (owner, name) = Target(path);
        return (owner, owner.GetType().GetField(name, Members) ?? throw new FormatException(path + " is no field"));
    }

    /// <summary>"Type.member": the live component of that type, and the member's name.</summary>
    static (Component, string) Target(string path)
    {
        int dot = path.LastIndexOf('.');
        if (dot < 0) throw new FormatException("'" + path + "' is not Type.member");
        Type t = typeof(GameManager).Assembly.GetType(path.Substring(0, dot));
        if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new FormatException("no component " + path.Substring(0, dot));
        var all = typeof(Object).GetMethods().First(x => x.Name == "FindObjectsOfType" && x.IsGenericMethod && x.GetParameters().Length == 1);
        Component c = ((Component[])all.MakeGenericMethod(t).Invoke(null, new object[] { true })).Where(x => !SceneFill.InPrefab(x)).OrderBy(x => !x.gameObject.activeInHierarchy).FirstOrDefault()
            ?? throw new FormatException("no " + t.Name + " in the scene");
        return (c, path.Substring(dot + 1));
    }
}
