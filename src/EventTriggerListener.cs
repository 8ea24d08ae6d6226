using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click handler component that calls onClick with its own game object. Get adds it to an object
/// on first use; assigning onClick replaces the previous handler.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void GameObjectVoidDelegate(GameObject go);

    public GameObjectVoidDelegate onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
