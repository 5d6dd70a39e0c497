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
///   key F6                      press a key for one frame (or one of the project's own input buttons: E_Key, Sprint, StrafeMode, PvP)
///   press W / release W         hold a key (or input button) down, and let it go
///   type Type._field some text  click into a named input field, type the text and end the edit (refused where a click is)
///   click Type._field           click the button a field holds (or the one its object sits in), if it is shown and interactable
///                               and no window around it is closed; Type._field[i] the i-th of an array or list,
///                               Type._field/Child a child object of the one the field holds
///   call Type.Method args...    call a component's public handler, as a button's click would (leaving a field typed into)
///   set Type._field value       move a slider, flip a toggle or pick a dropdown's option (by number; refused where a click is)
///   show Type._field            print the field of every live component of that type, as the screen shows it;
///                               Type._field._member... the members of what it holds
///   peer Bob                    another player, on another machine, joins the running host with a character named Bob
///   peer Bob leave              that player leaves
///   frames 60 (or just 60)      run that many frames
///   quit                        leave (so does the end of the input)
/// "Type" is a component of the game; the scene's one is taken (active before inactive), or "Type#2" the second.
/// The argument --steam launches as with the Steam client running.
/// What the game logs goes to standard output; exceptions to standard error, as the engine logs them.
/// </summary>
public static class Program
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    // The Steam user of each peer's machine, by the peer's name.
    static readonly System.Collections.Generic.Dictionary<string, string> _peerSteamIDs = new System.Collections.Generic.Dictionary<string, string>();

    public static int Main(string[] args)
    {
        FirstScene.Build(args.Contains("--steam"));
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
            case "key": Hold(rest, true); EngineLoop.RunFrames(1); Hold(rest, false); EngineLoop.RunFrames(1); break;
            case "press": Hold(rest, true); EngineLoop.RunFrames(1); break;
            case "release": Hold(rest, false); EngineLoop.RunFrames(1); break;
            case "type": Type(rest); EngineLoop.RunFrames(1); break;
            case "click": Click(rest); EngineLoop.RunFrames(1); break;
            case "call": Call(rest); EngineLoop.RunFrames(1); break;
            case "set": Set(rest); EngineLoop.RunFrames(1); break;
            case "peer": Peer(rest); break;
            case "show": Show(rest); break;
            default: throw new FormatException("unknown command '" + verb + "'");
        }
    }

    // The project's own input buttons (its input settings), which the code reads by name and the engine's defaults lack.
    static readonly string[] _inputButtons = { "E_Key", "Sprint", "StrafeMode", "PvP" };

    /// <summary>A key, or one of the project's input buttons, goes down and is held until it goes up.</summary>
    static void Hold(string name, bool down)
    {
        if (_inputButtons.Contains(name)) Input.SetAxis(name, down ? 1f : 0f);
        else if (down) Input.Press((KeyCode)Parse(name, typeof(KeyCode)));
        else Input.Release((KeyCode)Parse(name, typeof(KeyCode)));
    }

    static void Type(string rest)
    {
        string[] p = rest.Split(' ', 2);
        var (owner, field) = Field(p[0]);
        string text = p.Length > 1 ? p[1] : "";
        if (!(field.GetValue(owner) is InputField input)) throw new FormatException(p[0] + " is no input field");
        if (Refused(input) is string why) { Console.WriteLine(p[0] + " " + why + ": nothing is typed"); return; }
        UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(input.gameObject, null);   // clicked into, as typing takes
        input.text = text;
        input.onEndEdit.Invoke(text);
    }

    /// <summary>
    /// A pointer click on the object a field holds: the button it is, or sits in (the engine sends the click up
    /// its parents), is pressed when it is shown and interactable; otherwise what holds it back is said.
    /// </summary>
    static void Click(string path)
    {
        string[] p = path.Split('/', 2);   // Type._field/Child: a child object of the one the field holds
        string[] f = p[0].TrimEnd(']').Split('[');   // Type._field[i]: the i-th of the field's array or list
        var (owner, field) = Field(f[0]);
        object value = field.GetValue(owner);
        if (f.Length > 1)
        {
            if (!(value is System.Collections.IList list)) throw new FormatException(f[0] + " is no array or list");
            int i = (int)Parse(f[1], typeof(int));
            value = i >= 0 && i < list.Count ? list[i] : throw new FormatException(path + ": no such element");
        }
        GameObject clicked = value is Component c && c ? c.gameObject : value is GameObject g && g ? g : throw new FormatException(path + " holds no object");
        if (p.Length > 1) clicked = clicked.transform.Find(p[1])?.gameObject ?? throw new FormatException(path + ": no such child");
        Button button = clicked.GetComponentInParent<Button>(true) ?? throw new FormatException(path + " is no button");
        UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(null, null);   // the click leaves a field typed into
        if (Refused(button) is string why) Console.WriteLine(path + " " + why + ": the click does nothing");
        else try { button.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }   // a handler's exception, logged as the engine's event system does
    }

    /// <summary>Why a control takes no click: hidden, not interactable, or in a window around it that takes none; null when it takes one.</summary>
    static string Refused(Selectable control)
    {
        if (!control.gameObject.activeInHierarchy)
        {
            var hidden = control.transform;
            while (hidden.gameObject.activeSelf) hidden = hidden.parent;
            return hidden == control.transform ? "is not shown" : "is in " + hidden.name + ", which is hidden";
        }
        if (!control.interactable) return "is not interactable";
        // The windows around it: a canvas group that is not interactable, or blocks no raycasts (a closed window), takes no click.
        var closed = control.GetComponentsInParent<CanvasGroup>().FirstOrDefault(g => g.enabled && (!g.interactable || !g.blocksRaycasts));
        return closed != null ? "is in " + closed.name + ", which takes no clicks" : null;
    }

    static void Set(string rest)
    {
        string[] p = rest.Split(' ', 2);
        var (owner, field) = Field(p[0]);
        string value = p.Length > 1 ? p[1] : "";
        object control = field.GetValue(owner);
        if (control is Selectable selectable && Refused(selectable) is string why) { Console.WriteLine(p[0] + " " + why + ": nothing is set"); return; }
        switch (control)
        {
            case Slider slider: slider.value = (float)Parse(value, typeof(float)); break;
            case Toggle toggle: toggle.isOn = (bool)Parse(value, typeof(bool)); break;
            case Dropdown dropdown: dropdown.value = (int)Parse(value, typeof(int)); break;
            default: throw new FormatException(p[0] + " is no slider, toggle or dropdown");
        }
    }

    /// <summary>
    /// The other machine's part of a player joining: its client connects to the running host (its player
    /// spawns), sends its Steam ID and, as its ProfileDataSender does, its character; or leaves.
    /// </summary>
    static void Peer(string rest)
    {
        string[] p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) throw new FormatException("peer takes a name");
        if (p.Length > 1 && p[1] == "leave")
        {
            var player = Object.FindObjectsOfType<Player>().FirstOrDefault(x => x._nickname == p[0] && !x.isLocalPlayer) ?? throw new FormatException("no peer " + p[0]);
            player.connectionToClient.Disconnect();
            EngineLoop.RunFrames(2);
            return;
        }
        var conn = Mirror.NetworkServer.AddLocalConnection() ?? throw new FormatException("no host is running");
        EngineLoop.RunFrames(1);
        // A server that turns new clients away (one shutting down) has dropped the connection: the peer is not in.
        if (!Mirror.NetworkServer.connections.ContainsKey(conn.connectionId)) { Console.WriteLine("peer " + p[0] + " was turned away"); return; }
        // Its machine's own character file: a character of the first scene's race and class, named so.
        var file = new CharacterFile { _nickName = p[0], _saveData = new CharacterProfile { _nickName = p[0], _raceTag = FirstScene._assets._race._raceName, _classTag = FirstScene._assets._class._className } };
        var profiles = ProfileDataManager._current;
        var own = profiles._characterFile;
        Mirror.NetworkClient.AsClientOf(conn, () =>
        {
            conn.identity.GetComponent<Player>().Cmd_SetSteamID(SteamID(p[0]));
            profiles._characterFile = file;
            try { SceneFill.Get<ProfileDataSender>().OnSend_CharacterFileData(); }
            finally { profiles._characterFile = own; }
        });
        EngineLoop.RunFrames(5);
    }

    /// <summary>The Steam ID of the peer's machine: one per name, the same each time it joins.</summary>
    static string SteamID(string name)
    {
        if (!_peerSteamIDs.TryGetValue(name, out string id)) _peerSteamIDs[name] = id = "765611900000" + (_peerSteamIDs.Count + 1).ToString("00000");
        return id;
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
        UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(null, null);   // the click leaves a field typed into
        if (m.Invoke(owner, values) is IEnumerator routine) ((MonoBehaviour)owner).StartCoroutine(routine);
    }

    static void Show(string path)
    {
        string[] members = path.Split('.');   // Type._field, then the members of what it holds (_canvasGroup.alpha)
        var (first, field) = Field(members[0] + "." + members[1]);
        foreach (var c in Object.FindObjectsOfType(first.GetType()))
        {
            object v = field.GetValue(c);
            foreach (var m in members.Skip(2)) v = v.GetType().GetField(m, Members)?.GetValue(v) ?? v.GetType().GetProperty(m, Members)?.GetValue(v) ?? throw new FormatException(path + ": no member " + m);
            Console.WriteLine(path + ": " + (v is Text t ? t.text : v is TMPro.TMP_Text tm ? tm.text : v is InputField f ? f.text : v is Object o && o ? o.name : v)?.ToString().Replace("\n", " | "));
        }
    }

    static object Parse(string s, Type t)
    {
        // A pointer press names its mouse button (Left, Right, Middle), as a click on a list entry gives it
        // (the engine's mouse pointer ids: -1 left, -2 right, -3 middle).
        if (t == typeof(UnityEngine.EventSystems.PointerEventData))
        {
            var button = (UnityEngine.EventSystems.PointerEventData.InputButton)Parse(s, typeof(UnityEngine.EventSystems.PointerEventData.InputButton));
            return new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { button = button, pointerId = -1 - (int)button };
        }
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
        string[] type = path.Substring(0, dot).Split('#');
        int nth = type.Length > 1 ? (int)Parse(type[1], typeof(int)) : 1;
        Type t = typeof(GameManager).Assembly.GetType(type[0]);
        if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new FormatException("no component " + type[0]);
        var all = typeof(Object).GetMethods().First(x => x.Name == "FindObjectsOfType" && x.IsGenericMethod && x.GetParameters().Length == 1);
        Component c = ((Component[])all.MakeGenericMethod(t).Invoke(null, new object[] { true })).Where(x => !SceneFill.InPrefab(x)).OrderBy(x => !x.gameObject.activeInHierarchy).Skip(nth - 1).FirstOrDefault()
            ?? throw new FormatException("no " + (nth > 1 ? nth + "th " : "") + t.Name + " in the scene");
        return (c, path.Substring(dot + 1));
    }
}
