// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and event triggers
// (UnityEngine.EventSystems): plain components holding what the scripts set; the host plays the
// clicks and the presses.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A player's click reaches only an active, enabled and interactable button.
        public void Click()
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }

    public class EventTrigger : MonoBehaviour
    {
        public class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent callback = new UnityEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// This takes no event data, unlike Unity's EventTrigger, whose OnPointerDown and
        /// OnPointerUp each take a PointerEventData.
        /// </summary>
        public void OnPointerDown() => Play(EventTriggerType.PointerDown);
        public void OnPointerUp() => Play(EventTriggerType.PointerUp);

        void Play(EventTriggerType id)
        {
            if (!isActiveAndEnabled) return;
            foreach (Entry entry in triggers)
                if (entry.eventID == id) entry.callback.Invoke();
        }
    }
}
