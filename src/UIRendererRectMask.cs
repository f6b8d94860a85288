/*
 * Writes a mask RectTransform's screen area to a material's _Rect as (x, y, width, height) in 0–1
 * screen units. Awake finds the Graphic, the material and the parent Canvas and computes the area
 * once. Update recomputes it on hasChanged, or every frame on a camera-space canvas.
 */
using UnityEngine;

public class UIRendererRectMask : MonoBehaviour
{
    [SerializeField] public RectTransform uiMaskRectTransform;
    [SerializeField] protected UnityEngine.UI.Graphic rendererElement;
    [SerializeField] protected Material uiMaterial;
    protected Canvas _canvas;
    
    void Awake()
    {
        if (rendererElement == null)
        {
            rendererElement = GetComponent<UnityEngine.UI.Graphic>();
        }

        if (uiMaterial == null)
        {
            // This is used only when no material is set in the Inspector, and it needs a Graphic
            // assigned or on this GameObject.
            uiMaterial = rendererElement.material;
        }

        _canvas = GetComponentInParent<Canvas>();
        UpdateMask();
    }
    
    protected virtual void Reset()
    {
        if (rendererElement == null)
        {
            rendererElement = GetComponent<UnityEngine.UI.Graphic>();
        }
    }
    
    void Update()
    {
        if (uiMaskRectTransform != null)
        {
            if (uiMaskRectTransform.hasChanged || (_canvas != null && _canvas.renderMode == RenderMode.ScreenSpaceCamera)) 
            {
                UpdateMask();
            }
        }
    }
    
    void UpdateMask()
    {
        if (uiMaskRectTransform == null || uiMaterial == null) return;

        Camera cam = _canvas != null && _canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : _canvas?.worldCamera ?? Camera.main; // No camera for an overlay canvas; else the canvas camera or fallback to main

        Vector2 minCorner = WorldToNormalizedScreen(uiMaskRectTransform.TransformPoint(uiMaskRectTransform.rect.min), cam);
        Vector2 maxCorner = WorldToNormalizedScreen(uiMaskRectTransform.TransformPoint(uiMaskRectTransform.rect.max), cam);

        // For example, on a 1920x1080 screen, corners at (480, 270) and (1440, 810) become (0.25,
        // 0.25) and (0.75, 0.75), giving _Rect (0.25, 0.25, 0.5, 0.5).
        Vector4 maskRect = new Vector4(minCorner.x, minCorner.y, maxCorner.x - minCorner.x, maxCorner.y - minCorner.y);
        uiMaterial.SetVector("_Rect", maskRect);
    }

    private Vector2 WorldToNormalizedScreen(Vector3 worldPos, Camera camera)
    {
        // A null camera makes the point be read as screen pixels.
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(camera, worldPos);
        screenPos.x /= Screen.width;
        screenPos.y /= Screen.height;
        return screenPos;
    }
}
