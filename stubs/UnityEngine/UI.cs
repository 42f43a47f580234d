// Stand-in for Unity's UI and event system: components that hold their values and raise their
// UnityEvents (Toggle.isOn and Slider.value raise onValueChanged when they change). Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem currentSystem;
        public static EventSystem current
        {
            // Unlike Unity, where current stays null until an EventSystem exists, this getter
            // creates one on first use.
            get { return currentSystem ? currentSystem : (currentSystem = new GameObject("EventSystem").AddComponent<EventSystem>()); }
        }
        // True while the touch lies on an active, interactable UI control (a Selectable) under a Canvas.
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        /// <summary>
        /// Here pointer id -1 matches the first touch of any finger, and only Selectables under a
        /// Canvas count. Each is tested against a rectangle built from position, pivot, sizeDelta
        /// and lossyScale that ignores rotation. Unity instead raycasts every raycast target and
        /// uses -1 for the left mouse button.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Touch? touch = null;
            foreach (Touch t in Input.touches) if (pointerId < 0 || t.fingerId == pointerId) { touch = t; break; }
            if (touch == null) return false;
            foreach (UI.Selectable s in FindObjectsOfType<UI.Selectable>())
                if (s.GetComponentInParent<Canvas>() != null && s.transform is RectTransform rt && ScreenRect(rt).Contains(touch.Value.position)) return true;
            return false;
        }
        static Rect ScreenRect(RectTransform rt)
        {
            Vector3 p = rt.position;
            Vector3 s = rt.lossyScale;
            return new Rect(p.x - rt.pivot.x * rt.sizeDelta.x * s.x, p.y - rt.pivot.y * rt.sizeDelta.y * s.y, rt.sizeDelta.x * s.x, rt.sizeDelta.y * s.y);
        }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public class Text : Graphic
    {
        public string text = "";
    }
    public class Image : Graphic
    {
        public Sprite sprite;
    }
    public class Mask : MonoBehaviour { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;
        public bool isOn
        {
            get { return on; }
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f;
        public float maxValue = 1f;
        float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (current != v) { current = v; onValueChanged.Invoke(v); }
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;
        public Vector2 normalizedPosition;
    }
}
