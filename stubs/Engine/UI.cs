// Stand-in for Unity's engine: UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI, CanvasGroup and the
// UnityEngine.Assertions namespace. Nothing is drawn: each keeps the state the scripts read and the start prints.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Persistent listeners are the editor's wiring: Instantiate points them at the clone, and RemoveAllListeners
    /// leaves them. Runtime listeners come from AddListener.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Persistent = new List<Delegate>();
        readonly List<Delegate> m_Runtime = new List<Delegate>();

        protected void AddCall(Delegate call, bool persistent) { (persistent ? m_Persistent : m_Runtime).Add(call); }
        protected void RemoveCall(Delegate call) { m_Runtime.Remove(call); }
        public void RemoveAllListeners() { m_Runtime.Clear(); }

        protected void InvokeCalls(params object[] args)
        {
            var calls = new List<Delegate>(m_Persistent);
            calls.AddRange(m_Runtime);
            foreach (Delegate call in calls)
                call.DynamicInvoke(args);
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate call in m_Persistent)
            {
                object target = call.Target is Object obj && map.TryGetValue(obj, out Object clone) ? clone : call.Target;
                copy.m_Persistent.Add(Delegate.CreateDelegate(call.GetType(), target, call.Method));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call, false); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction call) { AddCall(call, true); }
        public void Invoke() { InvokeCalls(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call, false); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0> call) { AddCall(call, true); }
        public void Invoke(T0 arg0) { InvokeCalls(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call, false); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0, T1> call) { AddCall(call, true); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeCalls(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag }

    /// <summary>
    /// Hands pointer down and up to its entries of that type.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        /// <summary>
        /// Only the two handlers below call this, so PointerEnter, PointerExit, PointerClick and
        /// Drag entries never fire, unlike Unity's EventTrigger.
        /// </summary>
        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
            {
                if (entry.eventID == id)
                    entry.callback.Invoke(eventData);
            }
        }

        public void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    /// <summary>
    /// A click invokes onClick while the button is active and interactable.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField]
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Ignores parent CanvasGroups and which mouse button clicked, both checked by Unity's
            // Button.
            if (isActiveAndEnabled && interactable)
                m_OnClick.Invoke();
        }
    }

    /// <summary>
    /// Setting isOn to a new value fires onValueChanged; a click flips it while active and interactable.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField]
        bool m_IsOn = true;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, no parent CanvasGroup or mouse button is checked here, and no
            // ToggleGroup is told.
            if (isActiveAndEnabled && interactable)
                isOn = !isOn;
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        /// <summary>
        /// Only alpha exists; Unity's CanvasGroup also has interactable and blocksRaycasts, and
        /// nothing here reads alpha.
        /// </summary>
        public float alpha = 1f;
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// The scripts name the namespace; none of its checks is called.
    /// </summary>
    public static class Assert
    {
    }
}
