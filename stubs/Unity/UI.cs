// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and click handling
// (UnityEngine.EventSystems): the components keep their visible state, and a click on an object
// goes to the click handlers of the nearest object up its parents, as Unity's event system does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> mCalls = new List<UnityAction>();
        public void AddListener(UnityAction call) { mCalls.Add(call); }
        public void RemoveAllListeners() { mCalls.Clear(); }
        public void Invoke() { foreach (var c in mCalls.ToList()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }
        public void RemoveAllListeners() { mCalls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var c in mCalls.ToList()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData { }

    public static class EventSystem
    {
        /// <summary>Sends a click to the first object, from go up its parents, that has click handlers.</summary>
        public static bool Click(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<IPointerClickHandler>()
                    .Where(h => ((Behaviour)h).isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) h.OnPointerClick(new PointerEventData());
                return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    /// <summary>
    /// Has no interactable flag, so buttons and toggles always react to clicks, whereas Unity's
    /// Selectable ignores them while not interactable.
    /// </summary>
    public class Selectable : MonoBehaviour { }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            // Setting the value raises no event, as this slider has no onValueChanged and no
            // whole-number rounding, whereas Unity's slider invokes onValueChanged when its value
            // changes.
            set { m_Value = Mathf.Clamp(value, minValue, Math.Max(minValue, maxValue)); }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>What typing into the field does: the text changes and the edit ends.</summary>
        public void Type(string value)
        {
            text = value;
            onEndEdit.Invoke(value);
        }
    }
}
