// Stand-in for uGUI's event system (UnityEngine.UI package): EventSystem with the work of the
// standalone input module (pointer down, up, click and drag from Input, sent to the handlers under
// the pointer as uGUI does), the event data, the handler interfaces and EventTrigger.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used => m_Used;
        public virtual void Use() => m_Used = true;
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }

        public EventSystem currentInputModule { get; }
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public Camera pressEventCamera => pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null;
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float distance;
        public int index;
        public int depth;
        public int sortingOrder;
        public Vector2 screenPosition;

    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public virtual Camera eventCamera => null;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        /// <summary>The first object from <paramref name="go"/> up that has an enabled handler of type T.</summary>
        public static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (CanHandle<T>(t.gameObject)) return t.gameObject;
            }
            return null;
        }

        public static bool CanHandle<T>(GameObject go) where T : IEventSystemHandler =>
            go._components.Any(c => c is T && !c._destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled));

        public static bool Execute<T>(GameObject target, Action<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = target._components.Where(c => c is T && !c._destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
            foreach (var h in handlers)
            {
                try
                {
                    functor(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> functor) where T : IEventSystemHandler
        {
            var handler = GetEventHandler<T>(root);
            Execute(handler, functor);
            return handler;
        }
    }

    /// <summary>The event system and its standalone input module: it turns the mouse into pointer events each frame.</summary>
    [DefaultExecutionOrder(-1000)]
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;
        readonly PointerEventData[] _pointers = new PointerEventData[2];
        GameObject _hovered;

        public int pixelDragThreshold = 10;

        public static EventSystem current
        {
            get => s_current;
            set => s_current = value;
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable()
        {
            if (s_current == null) s_current = this;
        }

        void OnDisable()
        {
            if (s_current == this) s_current = null;
        }

        /// <summary>Every raycaster's hits under the pointer, topmost first (higher canvas sorting order, then later drawn, first).</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var all = new List<RaycastResult>();
            foreach (var r in FindObjectsOfType<BaseRaycaster>()) r.Raycast(eventData, all);
            // Only sortingOrder, depth and index decide the order here; uGUI's ordering also
            // weighs camera depth, sorting layer and distance.
            raycastResults.AddRange(all.OrderByDescending(x => x.sortingOrder).ThenByDescending(x => x.depth).ThenBy(x => x.index));
        }

        public bool IsPointerOverGameObject() => _hovered != null;

        /// <summary>
        /// pointerId is ignored and the answer is always the mouse's, unlike uGUI, which checks the
        /// pointer with that id.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();

        RaycastResult RaycastFirst(PointerEventData data)
        {
            var results = new List<RaycastResult>();
            RaycastAll(data, results);
            return results.FirstOrDefault();
        }

        void Update()
        {
            if (current != this) return;
            Vector2 pos = Input.mousePosition;
            var hover = RaycastFirst(new PointerEventData(this) { position = pos });
            _hovered = hover.gameObject;
            // Only buttons 0 and 1 are processed, so the middle button never sends events, though
            // uGUI's standalone module handles it too.
            for (int button = 0; button < 2; button++) ProcessButton(button, pos, hover);
            // scrollDelta here is the "Mouse ScrollWheel" axis value, whereas uGUI's module takes
            // it from Input.mouseScrollDelta.
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            if (scroll != 0 && _hovered != null)
            {
                var data = new PointerEventData(this) { position = pos, scrollDelta = new Vector2(0, scroll), pointerCurrentRaycast = hover };
                ExecuteEvents.ExecuteHierarchy<IScrollHandler>(_hovered, h => h.OnScroll(data));
            }
        }

        void ProcessButton(int button, Vector2 pos, RaycastResult hover)
        {
            var data = _pointers[button];
            if (Input.GetMouseButtonDown(button))
            {
                // clickCount is always 1 here; uGUI raises it for quick repeated clicks.
                data = _pointers[button] = new PointerEventData(this)
                {
                    button = (PointerEventData.InputButton)button,
                    position = pos,
                    pressPosition = pos,
                    pointerCurrentRaycast = hover,
                    pointerPressRaycast = hover,
                    eligibleForClick = true,
                    clickCount = 1
                };
                var go = hover.gameObject;
                if (go != null)
                {
                    var press = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                    data.pointerPress = press ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                    data.rawPointerPress = go;
                    data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                    SetSelectedGameObject(data.pointerPress);
                }
                return;
            }
            if (data == null) return;
            data.delta = pos - data.position;
            data.position = pos;
            data.pointerCurrentRaycast = hover;
            if (data.pointerDrag != null && Input.GetMouseButton(button))
            {
                if (!data.dragging && (pos - data.pressPosition).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold)
                {
                    data.dragging = true;
                    ExecuteEvents.Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                }
                if (data.dragging && data.delta.sqrMagnitude > 0) ExecuteEvents.Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
            if (Input.GetMouseButtonUp(button))
            {
                ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hover.gameObject);
                // Any drag rules out the click here. uGUI, once a drag starts on an object other
                // than the pressed one, sends OnPointerUp to the pressed one at once and cancels
                // its click, so a drag on the pressed object itself can still end in a click.
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick && !data.dragging)
                {
                    ExecuteEvents.Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
                }
                // No drop is sent to the object under the pointer, unlike uGUI, which sends one
                // just before OnEndDrag.
                if (data.dragging) ExecuteEvents.Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
                _pointers[button] = null;
            }
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    /// <summary>
    /// Only seven event types reach Run here, so entries for PointerEnter, PointerExit, Drop,
    /// Select and the other types never fire; uGUI's EventTrigger handles all of them.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get => m_Delegates;
            set => m_Delegates = value;
        }

        void Run(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in m_Delegates.ToArray())
            {
                if (e.eventID == id) e.callback?.Invoke(data);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Run(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Run(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Run(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Run(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Run(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Run(EventTriggerType.EndDrag, eventData);
        public virtual void OnScroll(PointerEventData eventData) => Run(EventTriggerType.Scroll, eventData);
    }
}
