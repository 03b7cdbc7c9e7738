// Stand-in for Unity's UnityEngine.EventSystems: pointer handler interfaces, PointerEventData, UIBehaviour; EventSystem holds the host's pointer helpers.
using System;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData() : base(null) { }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static GameObject pressed;
        internal static void Reset() => pressed = null;

        static bool Live(Component c) => !c.destroyed && (c is not Behaviour b || b.isActiveAndEnabled);

        // The target or its nearest ancestor holding a live T, as Unity's ExecuteEvents.GetEventHandler.
        static GameObject Nearest<T>(GameObject target)
        {
            for (var t = target ? target.transform : null; t is not null; t = t.m_Parent)
                foreach (var c in t.gameObject.components)
                    if (c is T && Live(c)) return t.gameObject;
            return null;
        }

        static bool Send<T>(GameObject go, Action<T> call)
        {
            if (!go) return false;
            bool sent = false;
            foreach (var c in go.components.ToArray())
            {
                if (c is not T handler || !Live(c)) continue;
                sent = true;
                try { call(handler); } catch (Exception e) { PlayerLoop.Report(e); }
            }
            return sent;
        }

        /// <summary>Host: OnPointerDown to every IPointerDownHandler on the target or its nearest ancestor that has one; remembers that object for PointerUp.</summary>
        public static bool PointerDown(GameObject target)
        {
            Input.mouseHeld = true;
            pressed = Nearest<IPointerDownHandler>(target);
            var data = new PointerEventData { position = Input.mousePosition, pointerPress = pressed };
            return Send<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
        }

        /// <summary>Host: OnPointerUp to the object that got PointerDown, else to the target or its nearest ancestor with an IPointerUpHandler.</summary>
        public static bool PointerUp(GameObject target)
        {
            Input.mouseHeld = false;
            var go = pressed ? pressed : Nearest<IPointerUpHandler>(target);
            pressed = null;
            var data = new PointerEventData { position = Input.mousePosition, pointerPress = go };
            return Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        }

        /// <summary>Host: invokes onClick of the nearest enabled Button (target or ancestor) if interactable; true when it did.</summary>
        public static bool Click(GameObject target)
        {
            var go = Nearest<UI.Button>(target);
            if (!go) return false;
            var button = go.GetComponent<UI.Button>();
            if (!button.IsInteractable()) return false;
            try { button.onClick.Invoke(); } catch (Exception e) { PlayerLoop.Report(e); }
            return true;
        }
    }
}
