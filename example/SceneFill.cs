using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

/// <summary>
/// Fills the serialized fields of a component as a scene would have set them: references to an
/// object of that type already in the scene, else a blank placeholder object with that component;
/// empty arrays, lists, strings and new [Serializable] values where the engine's serializer would
/// have made them. Fields hidden from the inspector and references to networked objects (spawned at
/// run time, never set in a scene) stay as they are.
/// </summary>
public static class SceneFill
{
    static readonly Dictionary<Type, Component> _inScene = new Dictionary<Type, Component>();

    public static void Register(Component c) { if (c != null && !_inScene.ContainsKey(c.GetType())) _inScene[c.GetType()] = c; }

    /// <summary>Creates an inactive object, adds the components, fills them, then activates it.</summary>
    public static GameObject Create(string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var added = new List<Component>();
        foreach (var t in types) { var c = go.AddComponent(t); Register(c); added.Add(c); }
        foreach (var c in added) Fill(c);
        go.SetActive(true);
        return go;
    }

    public static T Get<T>() where T : Component => (T)Find(typeof(T));

    static Component Find(Type t)
    {
        if (_inScene.TryGetValue(t, out var c) && c != null) return c;
        foreach (var kv in _inScene) if (t.IsAssignableFrom(kv.Key) && kv.Value != null) return kv.Value;
        return null;
    }

    public static void Fill(object target, int depth = 0)
    {
        if (target == null || depth > 6) return;
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
        {
            if (t.Assembly != typeof(SceneFill).Assembly && t.Assembly.GetName().Name != "Game") continue;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!Serialized(f) || f.GetValue(target) != null && !f.FieldType.IsValueType) continue;
                object v = Make(f.FieldType, f.Name, depth);
                if (v != null) f.SetValue(target, v);
                else if (f.FieldType.IsValueType && !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType.Assembly.GetName().Name == "Game")
                {
                    object boxed = f.GetValue(target);
                    Fill(boxed, depth + 1);
                    f.SetValue(target, boxed);
                }
            }
        }
    }

    static bool Serialized(FieldInfo f)
    {
        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector))) return false;
        return f.IsPublic || f.IsDefined(typeof(SerializeField));
    }

    static object Make(Type t, string name, int depth)
    {
        if (t == typeof(string)) return "";
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) return Activator.CreateInstance(t);
        if (t == typeof(GameObject)) { var go = new GameObject(name); go.SetActive(false); return go; }
        if (typeof(Component).IsAssignableFrom(t))
        {
            if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            var found = Find(t);
            if (found != null) return found;
            if (typeof(Mirror.NetworkBehaviour).IsAssignableFrom(t) || t == typeof(Mirror.NetworkIdentity)) return null;
            if (t == typeof(Transform)) return new GameObject(name).transform;
            var go = new GameObject(name);
            go.SetActive(false);
            var c = go.AddComponent(t);
            Register(c);
            Fill(c, depth + 1);
            go.SetActive(true);
            return c;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(t)) return null;
        if (typeof(Object).IsAssignableFrom(t))
        {
            if (t.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }
        if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute)) && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
        {
            var v = Activator.CreateInstance(t);
            Fill(v, depth + 1);
            return v;
        }
        return null;
    }
}
