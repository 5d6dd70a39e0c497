// Stand-in for the engine (UnityEngine): object model — Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        internal readonly int _id = ++_nextId;
        internal bool _destroyed;
        internal string _name;

        public string name
        {
            get => this is Component c && !(c._go is null) ? c._go._name : _name;
            set { if (this is Component c && !(c._go is null)) c._go._name = value; else _name = value; }
        }
        public int GetInstanceID() => _id;
        public override string ToString() => $"{name} ({GetType().Name})";
        public override int GetHashCode() => _id;
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;

        static bool IsNull(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => EngineLoop.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject._scene = SceneManager.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => EngineLoop.FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = EngineLoop.FindAll(type, false).ToList();
            var arr = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < arr.Length; i++) arr[i] = found[i];
            return arr;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal int _scene;
        /// <summary>
        /// Any integer is kept here, while Unity reports an error for layers outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag, and CompareTag is a plain string comparison in this
        /// stub. Unity throws when a tag that is not defined in the project is set, and reports an
        /// error when one is compared.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            _name = name;
            _scene = SceneManager.ActiveHandle;
            var t = new Transform();
            t._go = this;
            transform = t;
            _components.Add(t);
            EngineLoop._objects.Add(this);
        }

        public bool activeSelf => _activeSelf;
        public bool active { get => _activeSelf; set => SetActive(value); }
        public GameObject gameObject => this;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform._parent is null || transform._parent._go.activeInHierarchy);
        public Scene scene => new Scene(transform.root._go._scene);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) { if (was) EngineLoop.Deactivate(this); else EngineLoop.Activate(this); }
        }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform nt) { ReplaceTransform(nt); return nt; }
            c._go = this;
            _components.Add(c);
            if (activeInHierarchy) EngineLoop.Awaken(c);
            return c;
        }
        internal void ReplaceTransform(Transform nt)
        {
            var old = transform;
            nt._go = this;
            nt.localPosition = old.localPosition; nt.localRotation = old.localRotation; nt.localScale = old.localScale;
            nt._parent = old._parent;
            if (!(old._parent is null)) old._parent._children[old._parent._children.IndexOf(old)] = nt;
            nt._children.AddRange(old._children);
            foreach (var ch in nt._children) ch._parent = nt;
            old._children.Clear();
            old._destroyed = true;
            _components[_components.IndexOf(old)] = nt;
            transform = nt;
        }

        internal IEnumerable<Component> Own(Type t) => _components.Where(c => t.IsInstanceOfType(c) && !c._destroyed);
        IEnumerable<Component> Down(Type t, bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in Own(t)) yield return c;
            foreach (var ch in transform._children.ToArray())
                foreach (var c in ch._go.Down(t, inactive)) yield return c;
        }
        IEnumerable<Component> Up(Type t, bool inactive)
        {
            for (var tr = transform; !(tr is null); tr = tr._parent)
                if (inactive || tr._go.activeInHierarchy) foreach (var c in tr._go.Own(t)) yield return c;
        }
        static T[] Arr<T>(IEnumerable<Component> e) => e.OfType<T>().ToArray();

        public Component GetComponent(Type type) => Own(type).FirstOrDefault();
        public T GetComponent<T>() => Own(typeof(T)).OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => Arr<T>(Own(typeof(T)));
        public T GetComponentInChildren<T>(bool includeInactive = false) => Down(typeof(T), includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Arr<T>(Down(typeof(T), includeInactive));
        public T GetComponentInParent<T>(bool includeInactive = false) => Up(typeof(T), includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Arr<T>(Up(typeof(T), includeInactive));

        /// <summary>
        /// Only an exact name matches in this stub, while Unity's GameObject.Find also takes a path
        /// through the hierarchy separated by '/'.
        /// </summary>
        public static GameObject Find(string name) => EngineLoop._objects.FirstOrDefault(g => g._name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop._objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awoken, _started, _running;
        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public string tag { get => _go.tag; set => _go.tag = value; }
        public bool CompareTag(string t) => _go.tag == t;
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => _go.TryGetComponent(out component);
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => _go.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _go.GetComponentsInParent<T>(includeInactive);
        internal virtual bool IsEnabled => true;
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal override bool IsEnabled => _enabled;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_go != null && _awoken && _go.activeInHierarchy) { if (value) EngineLoop.Enable(this); else EngineLoop.Disable(this); }
            }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName);
            return m == null ? null : EngineLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c._root == routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c._method == methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);
        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop._invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke(string methodName) => EngineLoop._invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.Message(so, "Awake"); EngineLoop.Message(so, "OnEnable");
            return so;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        protected internal Transform() { }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 sc = lossyScale;
            bool was = _go.activeInHierarchy;
            if (!(_parent is null)) { _go._scene = root._go._scene; _parent._children.Remove(this); }
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
            }
            bool now = _go.activeInHierarchy;
            if (was != now) { if (was) EngineLoop.Deactivate(_go); else EngineLoop.Activate(_go); }
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform root { get { var t = this; while (!(t._parent is null)) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public Transform Find(string n) { var t = this; foreach (var p in n.Split('/')) t = t?._children.FirstOrDefault(c => c.name == p); return t; }
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
        public int GetSiblingIndex() => _parent is null ? 0 : _parent._children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (_parent is null) return;
            var l = _parent._children; l.Remove(this); l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent is null ? q : _parent.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Quaternion.Inverse(localRotation) * ((_parent is null ? p : _parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    // Instantiate: copies an object (with its hierarchy) and its components' serialized fields, as the engine does.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var srcGo = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var go = CloneTree(srcGo, map);
                go._name = srcGo._name + "(Clone)";
                go._activeSelf = false;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc) CopyFields(sc, pair.Value, sc.GetType(), map);
                var t = go.transform;
                t.SetParent(parent, false);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (parent is null) { t.localPosition = srcGo.transform.position; t.localRotation = srcGo.transform.rotation; }
                else if (worldStays) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
                go.SetActive(srcGo._activeSelf);
                return (Object)map[original];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) { EngineLoop.Message(copy, "Awake"); EngineLoop.Message(copy, "OnEnable"); }
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src._name) { layer = src.layer, tag = src.tag, _activeSelf = src._activeSelf };
            map[src] = go;
            var st = src.transform;
            if (st.GetType() != typeof(Transform)) go.ReplaceTransform((Transform)Activator.CreateInstance(st.GetType(), true));
            var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._go = go;
                if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
                go._components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in st._children)
            {
                var cg = CloneTree(ch._go, map);
                cg.transform._parent = t; t._children.Add(cg.transform);
            }
            return go;
        }

        static readonly object Skip = new object();
        static readonly Dictionary<(Type, bool), FieldInfo[]> _fields = new Dictionary<(Type, bool), FieldInfo[]>();
        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        // Fields the engine serializes: public or [SerializeField], not static/readonly/[NonSerialized];
        // engine types keep their whole state.
        internal static FieldInfo[] Fields(Type type, bool all)
        {
            lock (_fields)
            {
                if (_fields.TryGetValue((type, all), out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                     && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && (all || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))))
                            list.Add(f);
                return _fields[(type, all)] = list.ToArray();
            }
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            foreach (var f in Fields(type, IsEngine(type)))
            {
                var v = CopyValue(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && IsEngine(t))) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Events.UnityEventBase ev) return map[v] = ev.CopyFor(map);
            if (v is Delegate) return Skip;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) { var c = CopyValue(e, map); nl.Add(c == Skip ? null : c); }
                return nl;
            }
            if (t.IsValueType || t.IsSerializable && !(v is IEnumerable))
            {
                var n = t.IsValueType ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    n = Activator.CreateInstance(t, true);
                map[v] = n;
                CopyFields(v, n, t, map);
                return n;
            }
            return IsEngine(t) ? v : Skip;
        }
    }
}
