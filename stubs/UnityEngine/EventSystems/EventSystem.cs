// Stands in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, pointer event data and handler
// interfaces). Pointer events come from the host: EventSystem.Send(objectName, kind) picks the top active
// object of that name and delivers the event as Unity's ExecuteEvents does.
using System;

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    // no handler reads the event's data
    public class PointerEventData { }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        GameObject m_Selected;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = FindObjectOfType<EventSystem>();
                    if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return s_Current;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

        // FOR THE HOST: the top object named objectName (drawn last: depth-first over the scene roots and their
        // children, later siblings on top) that is active in the hierarchy and not under a CanvasGroup that
        // blocks raycasts or is not interactable. "Parent/Name" names it with its parent's name, as "show" prints it.
        public static GameObject Find(string objectName)
        {
            GameObject target = null;
            foreach (GameObject root in Engine.SceneRoots())
                target = FindTop(root.transform, objectName) ?? target;
            return target;
        }

        // FOR THE HOST: kind is "down", "up", "click", "enter" or "exit". Sends the event to the top object named
        // objectName (see Find), to the handlers of the first object, from it up through its parents, that has
        // any. Returns whether such an object was found.
        public static bool Send(string objectName, string kind)
        {
            GameObject target = Find(objectName);
            if (target == null) return false;

            EventSystem es = current;
            var data = new PointerEventData();
            switch (kind)
            {
                case "down":
                    // as the input module: pressing outside the selected control drops the selection
                    if (Handler<UI.Selectable>(target) != es.m_Selected) es.SetSelectedGameObject(null);
                    Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                    break;
                case "up": Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data)); break;
                case "click": Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data)); break;
                case "enter": Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data)); break;
                case "exit": Execute<IPointerExitHandler>(target, h => h.OnPointerExit(data)); break;
                default: throw new ArgumentException("unknown pointer event: " + kind);
            }
            return true;
        }

        // the last match in drawing order under t (t itself first, then its children in sibling order)
        static GameObject FindTop(Transform t, string name)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf || Blocks(go)) return null;
            GameObject found = Named(t, name) ? go : null;
            for (int i = 0; i < t.childCount; i++)
                found = FindTop(t.GetChild(i), name) ?? found;
            return found;
        }

        // "Name", or "Parent/Name" where Parent names t's parent the same way
        static bool Named(Transform t, string name)
        {
            int slash = name.LastIndexOf('/');
            if (slash < 0) return t.name == name;
            return t.name == name.Substring(slash + 1) && t.parent != null && Named(t.parent, name.Substring(0, slash));
        }

        static bool Blocks(GameObject go)
        {
            foreach (CanvasGroup g in go.GetComponents<CanvasGroup>())
                if (g.enabled && (!g.interactable || !g.blocksRaycasts)) return true;
            return false;
        }

        // ExecuteEvents.ExecuteHierarchy: the first object from go upward with an active handler of T gets
        // the event on all of its handlers of T.
        static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject at = Handler<T>(go);
            if (at == null) return;
            foreach (Component c in at.GetComponents<Component>())
                if (c is T h && ShouldSend(c))
                {
                    try { call(h); }
                    catch (Exception e) { Engine.Report(e); }   // Unity logs a handler's exception and goes on
                }
        }

        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is T && ShouldSend(c)) return t.gameObject;
            return null;
        }

        static bool ShouldSend(Component c)
        {
            var b = c as Behaviour;
            return b == null || (b.enabled && b.gameObject.activeInHierarchy);
        }
    }
}
