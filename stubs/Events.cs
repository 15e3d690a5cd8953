// Stand-in for Unity (UnityEngine.Events and UnityEngine.EventSystems): UnityEvent with runtime listeners and
// persistent calls (target, method name, optional fixed argument, as a scene stores them), and EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call stored with the event: serialized data, so Instantiate copies and re-targets it.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>The method (public or private, by name on target's type) gets the event's argument if it takes one.</summary>
        public void AddPersistentCall(Object target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        /// <summary>The method gets this fixed argument.</summary>
        public void AddPersistentCall(Object target, string methodName, object argument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, argument = argument });

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                object[] args = call.hasArgument ? new[] { call.argument } : eventArgs;
                var method = Engine.FindMethod(call.target.GetType(), call.methodName, args.Length);
                if (method == null && !call.hasArgument)
                {
                    args = Array.Empty<object>();
                    method = Engine.FindMethod(call.target.GetType(), call.methodName, 0);
                }
                if (method == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                if (call.hasArgument) args = new[] { Convert(call.argument, method.GetParameters()[0].ParameterType) };
                Engine.Call(method, call.target, args);
            }
        }

        static object Convert(object value, Type type) =>
            value == null || type.IsInstanceOfType(value) ? value
            : type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Persistent calls first, then listeners.</summary>
        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Only three of Unity's trigger types exist in this stub, while Unity also has PointerDown,
    /// PointerUp, Drag, Select and more; these three keep Unity's numeric values.
    /// </summary>
    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerClick = 4 }

    /// <summary>
    /// EventSystem has an empty body here, with no input modules, raycasting or selected object,
    /// all of which Unity's EventSystem runs each frame.
    /// </summary>
    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, unlike Unity, where BaseEventData keeps it
        /// and reads the current selection through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    /// <summary>Runs the entries whose eventID matches the pointer event.</summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(eventData);
        }
    }
}
