/*
 * Stand-in for Unity's UI (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems) and
 * TextMesh Pro (TMPro): events whose listeners follow Instantiate, buttons, images, event triggers,
 * texts and dropdowns. Nothing is drawn; the host presses buttons and reads what they show.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        // A copy whose listeners on remapped targets are bound to the new targets, as Instantiate needs.
        internal UnityEventBase Clone(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = listeners.Select(listener =>
            {
                object target = listener.Target == null ? null : remap(listener.Target);
                return ReferenceEquals(target, listener.Target) ? listener : Delegate.CreateDelegate(listener.GetType(), target, listener.Method);
            }).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        /// <summary>
        /// Only the disabled colour is held. Unity's ColorBlock also has normal, highlighted,
        /// pressed and selected colours, a colour multiplier and a fade duration.
        /// </summary>
        public Color disabledColor;

        public static ColorBlock defaultColorBlock => new ColorBlock { disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class BaseEventData
    {
    }

    public enum EventTriggerType
    {
        /// <summary>
        /// Only the click type is defined, with the value it has in Unity.
        /// </summary>
        PointerClick = 4
    }

    /// <summary>
    /// This class has no pointer handlers, so its entries run only when something else invokes
    /// them. Unity's EventTrigger calls them on pointer events.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace TMPro
{
    using UnityEngine.UI;

    public class TMP_Text : Graphic
    {
        public string text = "";

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        public int value;
    }
}
