using Zalnorel.Global;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineRendererUIMaskClipper : MonoBehaviour
{
    [SerializeField] public RectTransform uiMaskRectTransform;
    private Material _uiMaterial;
    private Canvas _canvas;

    void Awake()
    {
        // Reading .material gives this renderer its own material instance, so setting _Rect
        // affects only this line.
        _uiMaterial = GetComponent<LineRenderer>().material;
        _canvas = GetComponentInParent<Canvas>();
        UpdateMask();
    }
    
    void OnDestroy()
    {
        // The material instance made in Awake goes with this component.
        Destroy(_uiMaterial);
    }

    void Update()
    {
        if (uiMaskRectTransform == null) return;

        // A ScreenSpaceCamera canvas is recomputed every frame because camera movement changes
        // screen positions without flagging the mask transform.
        if (uiMaskRectTransform.hasChanged || (_canvas != null && _canvas.renderMode == RenderMode.ScreenSpaceCamera)) 
        {
            UpdateMask();
        }
    }
    
    void UpdateMask()
    {
        if (uiMaskRectTransform == null || _uiMaterial == null) return;

        // An overlay canvas projects with no camera; a null worldCamera falls back to the main
        // camera.
        Camera cam = _canvas != null && _canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : _canvas?.worldCamera ?? Camera.main; // No camera for an overlay canvas; else the canvas camera or fallback to main

        Vector2 minCorner = WorldToNormalizedScreen(uiMaskRectTransform.TransformPoint(uiMaskRectTransform.rect.min), cam);
        Vector2 maxCorner = WorldToNormalizedScreen(uiMaskRectTransform.TransformPoint(uiMaskRectTransform.rect.max), cam);

        // Rect is passed as x, y, width, height in 0..1 screen units; for example corners
        // (0.2,0.1) and (0.6,0.5) give (0.2,0.1,0.4,0.4).
        Vector4 maskRect = new Vector4(minCorner.x, minCorner.y, maxCorner.x - minCorner.x, maxCorner.y - minCorner.y);
        _uiMaterial.SetVector("_Rect", maskRect);
    }

    private Vector2 WorldToNormalizedScreen(Vector3 worldPos, Camera camera)
    {
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(camera, worldPos);
        screenPos.x /= Screen.width;
        screenPos.y /= Screen.height;
        return screenPos;
    }
}
