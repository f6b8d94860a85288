using UnityEngine;

/// <summary>
/// Zoom of the map behind the DP2 site plan.
/// </summary>
public class DP2_MapController : MonoBehaviour
{
    [SerializeField] private RectTransform mapRect;

    public void ResetSize()
    {
        mapRect.localScale = Vector3.one;
    }
}
