using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

/// <summary>
/// Builds scene objects and fills their serialized fields as the engine would load them from the
/// scene. A reference to a component is:
///  - the owner's own part of that type, on its object or its root object (components it requires
///    come with it; within a prefab, a part of one of the game's types is one object);
///  - else the scene's object of that type (made by Create, or a manager: a class with a static
///    instance of itself);
///  - else a blank placeholder: a root object for a manager, a child of the owner for other parts.
/// A prefab (a field named so, and whatever a data asset refers to) is a template outside the
/// scene, under an inactive holder, so that its copies come out active; it cannot refer to the
/// scene's objects. Arrays, lists, strings, events and [Serializable] values are made where the
/// engine's serializer makes them; missing art is a blank asset. Fields hidden from the inspector,
/// references to networked objects (spawned at run time) and to game objects chosen at run time
/// (_current…, _selected…) stay empty, and so do the fields Leave() names (set at run time by what
/// makes the object). Shape() says how a kind of object is built (applied before its filling).
/// Scene objects are made inactive and activated together by ActivateAll, in the
/// order they were created, so that all are in place before their Awake runs.
/// </summary>
public static class SceneFill
{
    const int MaxDepth = 4;
    static readonly Dictionary<Type, Component> _inScene = new Dictionary<Type, Component>();
    static readonly Dictionary<Type, Action<Component>> _shapes = new Dictionary<Type, Action<Component>>();
    static readonly HashSet<FieldInfo> _left = new HashSet<FieldInfo>();
    static readonly List<GameObject> _roots = new List<GameObject>();
    static GameObject _prefabs;

    /// <summary>How every object with a T (or a subclass) is put together in the scene.</summary>
    public static void Shape<T>(Action<T> shape) where T : Component => _shapes[typeof(T)] = c => shape((T)c);

    /// <summary>Fields of T that the scene leaves empty: they are set at run time.</summary>
    public static void Leave<T>(params string[] fields)
    {
        foreach (var name in fields)
        {
            var f = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException(typeof(T).Name + "." + name);
            _left.Add(f.DeclaringType.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
        }
    }

    /// <summary>The component of type T on c's own object, added if it has none.</summary>
    public static T Own<T>(Component c) where T : Component => c.GetComponent<T>() ?? c.gameObject.AddComponent<T>();

    /// <summary>Forgets the previous scene's objects (the engine loop's Reset destroys them).</summary>
    public static void Clear() { _inScene.Clear(); _shapes.Clear(); _left.Clear(); _roots.Clear(); _prefabs = null; }

    public static T Get<T>() where T : Component => _inScene.TryGetValue(typeof(T), out var c) ? (T)c : null;

    /// <summary>Creates an inactive scene object with these components; FillAll and ActivateAll follow.</summary>
    public static GameObject Create(string name, params Type[] types)
    {
        var go = Root(name);
        foreach (var t in types) _inScene[t] = go.AddComponent(t);
        return go;
    }

    /// <summary>A prefab: a filled template outside the scene, whose copies (Instantiate) are active.</summary>
    public static GameObject Prefab(string name, params Type[] types) => Prefab(name, null, types);

    /// <summary>A prefab whose parts (child objects, explicit references) build makes before the whole is filled.</summary>
    public static GameObject Prefab(string name, Action<GameObject> build, params Type[] types)
    {
        if (_prefabs == null) { _prefabs = new GameObject("(prefabs)"); _prefabs.SetActive(false); }
        var go = new GameObject(name);
        go.transform.SetParent(_prefabs.transform);
        foreach (var t in types) go.AddComponent(t);
        build?.Invoke(go);
        foreach (var part in go.GetComponentsInChildren<Transform>(true)) FillObject(part.gameObject, 1);
        return go;
    }

    /// <summary>Fills the components of the objects made by Create.</summary>
    public static void FillAll() { foreach (var go in _roots.ToList()) FillObject(go, 0); }

    public static void FillObject(GameObject go, int depth = 0)
    {
        foreach (var c in go.GetComponents<Component>()) Fill(c, c, depth);
    }

    public static void ActivateAll()
    {
        foreach (var go in _roots.ToList()) go.SetActive(true);
        _roots.Clear();
    }

    /// <summary>Fills target's serialized fields; owner is the component whose object holds what is made.</summary>
    public static void Fill(object target, Component owner, int depth = 0)
    {
        if (target == null || depth > MaxDepth) return;
        for (Type t = target.GetType(); target is Component && t != typeof(Component); t = t.BaseType)
            if (_shapes.TryGetValue(t, out var shape)) shape((Component)target);
        for (Type t = target.GetType(); t != null && IsGame(t); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!Serialized(f) || _left.Contains(f)) continue;
                object value = f.GetValue(target);
                if (value == null || value is Object o && o == null)
                {
                    object v = Make(f.FieldType, f.Name, owner, depth);
                    if (v != null) f.SetValue(target, v);
                }
                else if (f.FieldType.IsValueType && IsGame(f.FieldType) && !f.FieldType.IsEnum)
                {
                    Fill(value, owner, depth + 1);
                    f.SetValue(target, value);
                }
            }
    }

    static bool IsGame(Type t) => t.Assembly.GetName().Name == "Game";

    static bool Serialized(FieldInfo f)
    {
        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector))) return false;
        return f.IsPublic || f.IsDefined(typeof(SerializeField));
    }

    static bool IsManager(Type t) => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(f => f.FieldType == t)
        || t.GetProperties(BindingFlags.Static | BindingFlags.Public).Any(p => p.PropertyType == t);

    static object Make(Type t, string name, Component owner, int depth)
    {
        if (t == typeof(string)) return "";
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) return Activator.CreateInstance(t);
        bool prefab = owner == null || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        if (t == typeof(GameObject)) return prefab ? Prefab(name) : Inactive(Child(name, owner));
        if (t == typeof(Transform)) return prefab ? Prefab(name).transform : Child(name, owner).transform;
        if (typeof(Component).IsAssignableFrom(t))
        {
            if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            if (IsGame(t) && (name.StartsWith("_current") || name.StartsWith("_selected"))) return null;   // chosen at run time
            if (owner == null) return Prefab(name, t).GetComponent(t);   // a data asset's
            bool inPrefab = InPrefab(owner);
            var top = inPrefab ? PrefabRoot(owner.transform) : owner.transform.root;
            var own = owner.GetComponent(t) ?? top.GetComponent(t)
                ?? (inPrefab && IsGame(t) ? top.GetComponentsInChildren<Component>(true).FirstOrDefault(t.IsInstanceOfType) : null);
            if (own != null && own != owner) return own;
            if (typeof(Mirror.NetworkBehaviour).IsAssignableFrom(t) || t == typeof(Mirror.NetworkIdentity)) return null;
            if (prefab) return Prefab(name, t).GetComponent(t);
            bool manager = IsGame(t) && IsManager(t);
            if (inPrefab && (manager || _inScene.ContainsKey(t))) return null;   // a prefab cannot refer to the scene
            if (_inScene.TryGetValue(t, out var found) && found != null) return found;
            if (IsGame(t) && depth >= MaxDepth) return null;
            var go = manager ? Root(t.Name) : Child(name, owner);
            var c = go.AddComponent(t);
            if (manager) _inScene[t] = c;
            foreach (var part in go.GetComponents<Component>()) Fill(part, part, depth + 1);   // with the ones it requires
            return c;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(t)) return null;
        if (typeof(Object).IsAssignableFrom(t))
        {
            var ctor = t.IsAbstract ? null : t.GetConstructors().OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null) return null;
            var asset = (Object)ctor.Invoke(new object[ctor.GetParameters().Length]);
            asset.name = name;
            return asset;
        }
        if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute)) && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
        {
            var v = Activator.CreateInstance(t);
            Fill(v, owner, depth + 1);
            return v;
        }
        return null;
    }

    public static bool InPrefab(Component c) => _prefabs != null && c.transform.root == _prefabs.transform;

    static Transform PrefabRoot(Transform t) { while (t.parent != _prefabs.transform) t = t.parent; return t; }

    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        _roots.Add(go);
        return go;
    }

    static GameObject Child(string name, Component owner)
    {
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform);
        return go;
    }

    static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }
}
