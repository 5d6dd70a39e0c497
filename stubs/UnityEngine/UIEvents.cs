// Stand-in for the engine (UnityEngine): UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.EventSystems.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable] public abstract class UnityEventBase
    {
        protected readonly List<Delegate> _calls = new List<Delegate>();
        public void RemoveAllListeners() => _calls.Clear();
        protected Delegate[] Calls() => _calls.ToArray();
        // Instantiate's copy keeps the calls on the copied objects (a prefab's persistent calls on its own
        // components), bound to their copies.
        internal UnityEventBase CopyFor(IDictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in _calls)
                if (c.Target is Object && map.TryGetValue(c.Target, out var target)) copy._calls.Add(Delegate.CreateDelegate(c.GetType(), target, c.Method));
            return copy;
        }
    }
    [Serializable] public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }
    [Serializable] public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped; Unity's BaseEventData keeps it for its selected object and
        /// input module.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour { }

    // Holds the selection; an InputField is focused while it is the selected object.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only stores the selection and ignores the pointer data; Unity also sends the deselect
        /// and select events to the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => currentSelectedGameObject = selected;
        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }
    }
}
