using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zalnorel.Global;

/// <summary>
/// The retouching eraser (gomme): a mask over the photo, opaque where the photo hides the objects.
/// While it runs, a drag outside the UI paints the mask, or paints it back in restore mode.
/// </summary>
public class GUISubTools : MonoBehaviour
{
    // A mask pixel every 4 units of the photo's rect.
    private const float MaskScale = 0.25f;

    [SerializeField] private RawImage mask;
    [SerializeField] private GameObject toolsPanel;
    [SerializeField] private Button doneButton;
    [SerializeField] private GameObject mainButtons;
    [SerializeField] private int brushRadius = 8;

    private Texture2D _mask;
    private bool _erasing;
    private bool _hide;

    private void Awake()
    {
        PC.objGUISubTools = this;
    }

    private void Start()
    {
        doneButton.onClick.AddListener(EndGomme);
    }

    // After the event system's Update, so a press on the tools' own buttons paints nothing.
    private void LateUpdate()
    {
        if (!_erasing || !Input.GetMouseButton(0) || EventSystem.current.IsPointerOverGameObject())
            return;
        var rect = mask.rectTransform;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, mask.canvas.worldCamera, out var local))
            return;
        int cx = (int)((local.x - rect.rect.xMin) * MaskScale), cy = (int)((local.y - rect.rect.yMin) * MaskScale);
        var color = _hide ? Color.white : Color.clear;
        for (int y = Mathf.Max(0, cy - brushRadius); y <= Mathf.Min(_mask.height - 1, cy + brushRadius); y++)
        {
            for (int x = Mathf.Max(0, cx - brushRadius); x <= Mathf.Min(_mask.width - 1, cx + brushRadius); x++)
            {
                if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= brushRadius * brushRadius)
                    _mask.SetPixel(x, y, color);
            }
        }
        _mask.Apply();
    }

    // Shows the eraser's tools.
    public void Activate()
    {
        toolsPanel.SetActive(true);
    }

    // hide: true paints the mask, false restores.
    public void StartGomme(bool hide)
    {
        _hide = hide;
        _erasing = true;
        var size = MaskSize();
        if (_mask == null || _mask.width != size.x || _mask.height != size.y)
            resetEraserV2();
    }

    // A clear mask the size of the photo's rect.
    public void resetEraserV2()
    {
        var size = MaskSize();
        _mask = new Texture2D(size.x, size.y);
        _mask.SetPixels(new Color[size.x * size.y]);
        _mask.Apply();
        mask.texture = _mask;
    }

    private Vector2Int MaskSize()
    {
        var size = mask.rectTransform.rect.size * MaskScale;
        return new Vector2Int(Mathf.Max(1, (int)size.x), Mathf.Max(1, (int)size.y));
    }

    // The done button: the main buttons and the objects' handling come back.
    private void EndGomme()
    {
        _erasing = false;
        toolsPanel.SetActive(false);
        mainButtons.SetActive(true);
        PC.objObjInteraction.Active = true;
    }
}
