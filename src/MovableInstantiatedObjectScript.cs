using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the user move an object placed on a DP page by dragging it.
/// </summary>
public class MovableInstantiatedObjectScript : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        RectTransform parent = (RectTransform)transform.parent;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, eventData.position, eventData.pressEventCamera, out Vector2 now);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, eventData.position - eventData.delta, eventData.pressEventCamera, out Vector2 before);
        transform.localPosition += (Vector3)(now - before);
    }
}
