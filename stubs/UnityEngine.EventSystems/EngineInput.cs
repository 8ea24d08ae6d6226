// Stands in for the EventSystem's input module: the host's tap and drag on the object at a scene path.
// As Unity's, an exception thrown by a handler is logged and the event goes on.
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static bool Tap(string path)
        {
            GameObject go = Find(path);
            if (!Reachable(go)) return false;
            var down = Handlers<IPointerDownHandler>(go);
            var up = Handlers<IPointerUpHandler>(go);
            var click = Handlers<IPointerClickHandler>(go);
            if (click.OfType<Button>().Any(b => !b.IsInteractable())) return false;
            if (down.Length + up.Length + click.Length == 0) return false;
            var data = new PointerEventData(EventSystem.current) { position = go.transform.position };
            foreach (var h in down) Guard(() => h.OnPointerDown(data));
            foreach (var h in up) Guard(() => h.OnPointerUp(data));
            foreach (var h in click) Guard(() => h.OnPointerClick(data));
            return true;
        }

        public static bool Drag(string path, Vector2 delta, int steps = 10)
        {
            GameObject go = Find(path);
            if (!Reachable(go) || steps < 1) return false;
            var drag = Handlers<IDragHandler>(go);
            if (drag.Length == 0) return false;
            GameObject owner = ((Component)drag[0]).gameObject;
            var data = new PointerEventData(EventSystem.current) { position = go.transform.position };
            foreach (var h in On<IBeginDragHandler>(owner)) Guard(() => h.OnBeginDrag(data));
            Vector2 step = delta / steps;
            for (int i = 0; i < steps; i++)
            {
                data.delta = step;
                data.position += step;
                foreach (var h in drag) Guard(() => h.OnDrag(data));
                Frame();   // as Unity's input module: one drag event per frame while the pointer moves
            }
            foreach (var h in On<IEndDragHandler>(owner)) Guard(() => h.OnEndDrag(data));
            return true;
        }

        // Active in the hierarchy and under no CanvasGroup that blocks raycasts or interaction.
        private static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (!group.blocksRaycasts || !group.interactable) return false;
            return true;
        }

        // The enabled handlers on the object itself.
        private static T[] On<T>(GameObject go) where T : class
            => go.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.enabled).OfType<T>().ToArray();

        // As Unity's event system: the handlers of the nearest object, the target itself or a parent, that has any.
        private static T[] Handlers<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var found = On<T>(t.gameObject);
                if (found.Length > 0) return found;
            }
            return new T[0];
        }
    }
}
