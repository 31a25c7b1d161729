using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards clicks on its object to onClick, with the object.
/// </summary>
public class UIEventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public System.Action<GameObject> onClick;

    /// <summary>
    /// Adds the listener to go once and returns it.
    /// </summary>
    public static UIEventTriggerListener Get(GameObject go)
    {
        UIEventTriggerListener listener = go.GetComponent<UIEventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }
}
