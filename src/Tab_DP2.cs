/*
 * Runs a 2D page editor: every frame Update polls keyboard and mouse to place, select, nudge and
 * delete shapes on the page rect. It keeps one selected ShapeDP paired with the matching panel
 * from shapeSelectUi. Placing takes two steps: SpawnShape arms add mode one frame later, then the
 * next click inside the page spawns through pdfInnerRect, while a click outside cancels add mode
 * on release. Selection is also deferred a frame, through WaitFrameToSelectShape and
 * SelectShapeUi, and the pool shape is selected by default and is never destroyed. The remaining
 * methods let saving and loading read and rebuild shapes, compass, background image, texts and the
 * scale toggle. Static events from GeoLocationView, SaveLoadDP2 and QuitButtonController are
 * subscribed in Start and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RentaRa.Mode2d;
using RentaRa.Mode2d.GeoLocation;
using RentaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class Tab_DP2 : DpShapeSpawner
{
    /// <summary>
    /// Set by the first instance to run SetupInstance; later instances only log and leave it
    /// pointing at the first.
    /// </summary>
    public static Tab_DP2 Instance;

    public float HundredValue
    {
        get
        {
            return _hundredValue;
        }
    }
    /// <summary>
    /// Raised by ReloadArrows; static, so every subscriber hears it no matter which instance raises
    /// it.
    /// </summary>
    public static event Action OnReloadArrows;


    [SerializeField] public PdfInnerRect pdfInnerRect;
    [SerializeField] SaveLoadDP2 saveLoadDP2;
    [SerializeField] RawImage pdfImg;
    MovableInstantiatedObjectScript movablePool;
    [SerializeField] private GameObject clampImage;
    [SerializeField] private Slider poolSlider;
    [SerializeField] private Camera mode2DCamera;

    [Header("Geo Map")]
    [SerializeField] private RawImage mapRawImage;
    [SerializeField] private GeoMapUiController geoMapUiController;
    [Space]
    [SerializeField] TMP_Text headerText;
    [SerializeField] private GeoLocationView geoLocationView;

    [Header("Change bg photo")]
    [SerializeField] Toggle bgImageToggle;
    [SerializeField] Button changeImageButton;
    [SerializeField] LaodPhoto loadPhoto;
    [SerializeField] RawImage customRawImage;
    [SerializeField] RectTransform customRawImageRect;

    [Header("Shapes")]
    [SerializeField] private GraphicRaycaster pdfGraphicRayCaster;
    /// <summary>
    /// Local-space distance added to the selected shape on each frame an arrow key is held, so the
    /// speed depends on frame rate: at 0.2 and 60 fps that is 12 units per second.
    /// </summary>
    [SerializeField][Space] float shapesMoveRange = .2f;
    [SerializeField] float pressDetectThreshold = 5.0f;
    [SerializeField] private SelectUiBase[] shapeSelectUi;
    [SerializeField] private CompassSelectUI compassSelectUI;

    [Header("Mouse icon")]
    [SerializeField] Image mouseIconImage;
    [SerializeField] Sprite addAvailbleIcon;
    [SerializeField] Sprite addNotAvailbleIcon;

    [Space]
    [SerializeField] DP2_TextInputHolder textInputHolder;
    [SerializeField] TMP_Text bottomText;
    [Space]
    [SerializeField] Button dp0Button;
    [SerializeField] Mode2D_mapCanvas mode2D_MapCanvas;

    [Header("Pool Image")]
    [SerializeField] PoolRenderedShape poolRenderedShape;
    [SerializeField] DP2_MapController mapController;

    [Header("Size indicator")]
    [SerializeField] Toggle echelleToggle;
    [SerializeField] MeterSizeIndicator echelleSizeObject;
    [SerializeField] TMP_Text echelleText;

    /// <summary>
    /// Add mode is on from one frame after SpawnShape until a shape is placed, Escape is pressed,
    /// the same shape button is pressed again, or a click outside the page is released.
    /// </summary>
    bool _isInAddMode;
    /// <summary>
    /// Set by a mouse press outside the page while in add mode; the matching mouse release then
    /// cancels add mode.
    /// </summary>
    bool _isInRemoveMode;
    ShapeType _shapeTypeToAdd;
    Color _colorToAdd;
    SelectUiBase _shapeSelectedUi;
    /// <summary>
    /// Starts as the pool shape (Start, ClearDp2) and becomes null after any unselect, so "nothing
    /// selected" and "pool selected" are different states.
    /// </summary>
    ShapeDP _selectedShapeDp;
    /// <summary>
    /// Stored as the hierarchy-root Canvas camera, used for every screen-point-in-rect test;
    /// mode2DCamera is used for viewport conversion and the mouse icon instead.
    /// </summary>
    Vector3 _pressMousePos;
    GraphicRaycaster _graphicRaycaster;
    EventSystem _eventSystem;
    Camera _canvasCamera;
    private float dropdownScale;
    Color defaultPoolColor = new Color(0.6f, 0.76f, 0.85f, 1f);

    Vector3 posContainer;
    Vector3 rotContainer;
    bool isToggleOn;

    MeshRenderer poolMR;
    Vector2 A4;
    float A4_ratio = 0.7070707f;
    readonly float _hundredValue = 29.7f;

    private void Awake()
    {
        SetupInstance();
    }

    public void SetupInstance()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.Log("Tab_DP2 instance setuped");
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Width is the screen height scaled by A4_ratio: for a 1080 px tall screen this gives
        // about 763.6 x 1080.
        A4 = new Vector2(Screen.height * A4_ratio, Screen.height);

        RefreshPool();

        // The pool starts as the selection, so arrow keys move it until something else is picked
        // or Escape clears the selection.
        _selectedShapeDp = poolRenderedShape;
        poolRenderedShape.SetSelectedState(true);

        // These handlers are removed in OnDestroy, not OnDisable, so they keep firing while the
        // object is disabled.
        GeoLocationView.OnChangedScaleDP2 += ChangeDropdownScale;
        SaveLoadDP2.OnLoadedPoolDP2 += LoadPoolPosAndRot;
        QuitButtonController.OnQuitMode2D += TurnOffMode2D;

        _graphicRaycaster = GetComponentInParent<GraphicRaycaster>();
        _eventSystem = EventSystem.current;
        _canvasCamera = GetComponentInParent<Canvas>().worldCamera;

        dp0Button.onClick.AddListener(() => mode2D_MapCanvas.InvokeDp0Button());

        // Toggle on shows the geo map background, off shows the custom photo; exactly one of the
        // two images is active after each change.
        bgImageToggle.onValueChanged.AddListener((value) =>
        {
            customRawImage.gameObject.SetActive(!value);
            mapRawImage.gameObject.SetActive(value);
        });

        // The callback's bool comes from loadPhoto; when it is true, turning the toggle off goes
        // through the listener above and reveals the new photo.
        changeImageButton.onClick.AddListener(() => loadPhoto.ChangeImage(customRawImage, (value) =>
        {
            Debug.Log($"Change Image value {value}");
            if(value)
                bgImageToggle.isOn = false;
        }, customRawImageRect));

        echelleToggle.onValueChanged.AddListener((value) => echelleSizeObject.gameObject.SetActive(value));
    }

    /// <summary>
    /// Leaving the screen drops the current selection (including the pool) and restores the map
    /// zoom.
    /// </summary>
    private void OnDisable()
    {
        UnSelectShapeUi();
        ResetZoomMap();
    }

    // Update is called once per frame
    void Update()
    {
        // Delete in an input field being typed in erases a character, not the shape.
        GameObject focused = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        if (Input.GetKeyUp(KeyCode.Delete) && (focused == null || focused.GetComponent<TMP_InputField>() == null))
        {
            DeleteSelectedShape();
        }

        // Escape first clears a selection; only when nothing is selected does it leave add mode,
        // and that frame ends early so no click or icon update follows.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (_selectedShapeDp != null)
            {
                UnSelectShapeUi();
            }
            else if (_isInAddMode)
            {
                StopAddingMode();
                return;
            }
        }

        // Up wins over Down and Right over Left when both keys of a pair are held, because each
        // pair is an if/else; one key of each pair can still combine into a diagonal move.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            if (_selectedShapeDp != null)
            {
                _selectedShapeDp.transform.localPosition += Vector3.up * shapesMoveRange;
            }
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            if (_selectedShapeDp != null)
            {
                _selectedShapeDp.transform.localPosition -= Vector3.up * shapesMoveRange;
            }
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            if (_selectedShapeDp != null)
            {
                _selectedShapeDp.transform.localPosition += Vector3.right * shapesMoveRange;
            }
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            if (_selectedShapeDp != null)
            {
                _selectedShapeDp.transform.localPosition -= Vector3.right * shapesMoveRange;
            }
        }

        // Clicks made while Space is held are not handled here at all, neither for adding nor for
        // selecting.
        if (Input.GetMouseButtonDown(0) && !Input.GetKey(KeyCode.Space))
        {
            bool result = false;
            // In add mode a click is only about placing: a click inside the page spawns the
            // pending shape, one outside arms the cancel-on-release path below; selection logic is
            // skipped either way.
            if (_isInAddMode)
            {
                if (IsPointInSideRect(pdfInnerRect.RectTransform, Input.mousePosition))
                {
                    AddShapeToPosition(Input.mousePosition);
                }
                else
                {
                    _isInRemoveMode = true;
                }
                return;
            }
            else if (_shapeSelectedUi != null
                     &&
                     IsPointInSideRect(_shapeSelectedUi.GetComponent<RectTransform>(), Input.mousePosition))
            {
                return;
            }

            // Raycast for UI.
            PointerEventData eventData = new PointerEventData(_eventSystem);
            eventData.position = Input.mousePosition;

            List<RaycastResult> raycastResults = new List<RaycastResult>();
            _graphicRaycaster.Raycast(eventData, raycastResults);

            List<RaycastResult> shapesRaycastResults = new List<RaycastResult>();
            pdfGraphicRayCaster.Raycast(eventData, raycastResults);

            raycastResults.AddRange(shapesRaycastResults);

            SortByHierarchy(raycastResults, true);

            // The loop stops at the first hit that is a button child (a click on UI, which keeps
            // the selection) or lies under a ShapeDP.
            foreach (RaycastResult raycastResult in raycastResults)
            {
                if (raycastResult.gameObject.transform.parent.GetComponent<UiButton>() != null)
                {
                    result = true;
                    break;
                }
                ShapeDP shapeClicked = raycastResult.gameObject.GetComponentInParent<ShapeDP>();
                if (shapeClicked != null)
                {
                    Debug.Log($"Clicked on shape: {raycastResult.gameObject.name} of type {shapeClicked.shapeType}");
                    WaitFrameToSelectShape(shapeClicked.shapeType, shapeClicked);
                    result = true;
                    // For these four types the click is settled here and the 2D physics check
                    // below is skipped; for other shapes the physics check still runs and may
                    // schedule a second selection.
                    if (shapeClicked.shapeType == ShapeType.Line || shapeClicked.shapeType == ShapeType.MeasureArrow
                        || shapeClicked.shapeType == ShapeType.PointOfView || shapeClicked.shapeType == ShapeType.Text)
                        return;
                    else
                        break;
                }
            }
            // raycast for point of view.
            RaycastHit2D lineHit = Physics2D.GetRayIntersection(_canvasCamera.ScreenPointToRay(Input.mousePosition));
            if (lineHit.collider != null)
            {
                Debug.Log(lineHit.collider.gameObject.name);
                LineShape lineClicked = lineHit.collider.gameObject.GetComponentInParent<LineShape>();

                if (lineClicked != null && lineClicked.IsLineCompleted())
                {
                    WaitFrameToSelectShape(lineClicked.shapeType, lineClicked);
                    result = true;
                }
            }
            // A click that met neither a button nor a shape clears the selection.
            if (result == false)
            {
                UnSelectShapeUi();
            }
        }

        // Runs on the release that follows an outside click in add mode; since the press frame
        // returned early, this happens on a later frame.
        if (Input.GetMouseButtonUp(0) && _isInRemoveMode)
        {
            _isInRemoveMode = false;
            StopAddingMode();
            return;
        }

        // While armed, the icon follows the cursor in its parent's local space at z -5, and its
        // sprite shows whether a click there would land inside the page.
        if (_isInAddMode)
        {
            Vector2 localPos;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                mouseIconImage.rectTransform.parent as RectTransform, Input.mousePosition, mode2DCamera, out localPos);

            mouseIconImage.rectTransform.localPosition = new Vector3(localPos.x, localPos.y, -5);

            if (IsPointInSideRect(pdfInnerRect.RectTransform, Input.mousePosition))
            {
                mouseIconImage.sprite = addAvailbleIcon;
            }
            else
            {
                mouseIconImage.sprite = addNotAvailbleIcon;
            }
        }
    }

    /// <summary>
    /// Orders by each object's own sibling index, highest first, ignoring parents, so objects under
    /// different parents are not compared by their depth or branch.
    /// </summary>
    private void SortRaycastResultsByHierarchySimple(List<RaycastResult> results)
    {
        results.Sort((a, b) =>
        {
            if (a.gameObject == null || b.gameObject == null)
                return 0;

            Transform ta = a.gameObject.transform;
            Transform tb = b.gameObject.transform;

            return tb.GetSiblingIndex().CompareTo(ta.GetSiblingIndex());
        });
    }

    /// <summary>
    /// Orders by full root-to-object sibling path. Example: [0,1] against [0,3] compares 1 with 3,
    /// giving -1; inverted turns it to +1, so [0,3] comes first. Results missing a gameObject
    /// compare as equal.
    /// </summary>
    void SortByHierarchy(List<RaycastResult> results, bool inverted = false)
    {
        results.Sort((a, b) =>
        {
            if (a.gameObject == null || b.gameObject == null)
                return 0;

            var pathA = GetHierarchyPath(a.gameObject.transform);
            var pathB = GetHierarchyPath(b.gameObject.transform);

            int comparison = CompareTransformPaths(pathA, pathB);
            if (!inverted)
                return comparison;
            else
                return -comparison;
        });
    }

    /// <summary>
    /// Walks up to the root collecting sibling indices, then reverses, so for a child at index 2
    /// under a root at index 0 the path is [0,2].
    /// </summary>
    List<int> GetHierarchyPath(Transform t)
    {
        List<int> path = new List<int>();

        while (t != null)
        {
            path.Add(t.GetSiblingIndex());
            t = t.parent;
        }

        path.Reverse(); // So it's [root, ..., self]
        return path;
    }

    /// <summary>
    /// Compares paths index by index and returns the first difference; when one is a prefix of the
    /// other, the ancestor (shorter path) sorts first, e.g. [0,2] before [0,2,1].
    /// </summary>
    static int CompareTransformPaths(List<int> pathA, List<int> pathB)
    {
        int min = Mathf.Min(pathA.Count, pathB.Count);

        for (int i = 0; i < min; i++)
        {
            if (pathA[i] != pathB[i])
                return pathA[i].CompareTo(pathB[i]);
        }

        return pathA.Count.CompareTo(pathB.Count); // Shorter path = closer to root = should come first
    }

    /// <summary>
    /// True only when not adding, not in the cancel state and nothing is selected; right after
    /// Start or ClearDp2 it is false because the pool is selected.
    /// </summary>
    public bool IsObjectSelectionFree()
    {
        return _isInAddMode == false && _isInRemoveMode == false && _selectedShapeDp == null;
    }

    /// <summary>
    /// Encodes the custom photo as PNG; when the RawImage texture is not a Texture2D (or is null)
    /// it returns a single zero byte instead of an empty array.
    /// </summary>
    public byte[] GetCustomImageBytes()
    {
        Texture2D tex = customRawImage.texture as Texture2D;
        if (tex != null)
            return tex.EncodeToPNG();
      
        return new byte[1] { 0 };
    }

    public bool GetCustomImageToggleValue()
    {
        return bgImageToggle.isOn;
    }

    /// <summary>
    /// The SetActive calls repeat what the toggle listener does, because setting isOn to a value it
    /// already has raises no change event.
    /// </summary>
    public void SetBgImageTexture(Texture2D texture)
    {
        bgImageToggle.isOn = false;
        customRawImage.gameObject.SetActive(true);
        mapRawImage.gameObject.SetActive(false);
        loadPhoto.ResizeImageWithMaxConstraints(customRawImage, texture, customRawImageRect.sizeDelta.x, customRawImageRect.sizeDelta.y);
    }

    /// <summary>
    /// Same reason as above: the explicit SetActive calls make the images match the value even when
    /// isOn does not change.
    /// </summary>
    public void SetBgImageToggleValue(bool value)
    {
        bgImageToggle.isOn = value;
        customRawImage.gameObject.SetActive(!value);
        mapRawImage.gameObject.SetActive(value);
    }

    /// <summary>
    /// Turns off the cursor icon and add mode and stops the flashing on the button of the pending
    /// shape type, if shapeSelectUi has one.
    /// </summary>
    void StopAddingMode()
    {
        Debug.Log("Stop adding mode");
        mouseIconImage.gameObject.SetActive(false);
        _isInAddMode = false;

        SelectUiBase flashingBtn =
            Array.Find(shapeSelectUi, x => x.ShapeType == _shapeTypeToAdd);

        if (flashingBtn != null)
        {
            flashingBtn.StopFlashingAddButton();
        }
    }

    /// <summary>
    /// The shape goes to the click point in mode2DCamera viewport coordinates; add mode ends after
    /// one placement, so each new shape needs a new button press.
    /// </summary>
    void AddShapeToPosition(Vector3 mousePosition)
    {
        pdfInnerRect.SpawnShape(_shapeTypeToAdd, _colorToAdd, mode2DCamera.ScreenToViewportPoint(mousePosition), true);
        mouseIconImage.gameObject.SetActive(false);
        _isInAddMode = false;
    }

    bool IsPointInSideRect(RectTransform targetRect, Vector3 point)
    {
        return RectTransformUtility.RectangleContainsScreenPoint(targetRect, point, _canvasCamera);
    }


    /// <summary>
    /// Resets the page to its start state; the two Array.Find lookups throw if shapeSelectUi lacks
    /// a PointOfView or MeasureArrow panel.
    /// </summary>
    public void ClearDp2()
    {
        UnSelectShapeUi();
        pdfInnerRect.ClearShapesList();

        textInputHolder.SetInputFieldValue("");
        textInputHolder.SetBottomInputFieldValue("");
        compassSelectUI.ResetCompass();

        // Pool goes back to local (2, 0, -2) with no rotation, then becomes the selection again as
        // in Start.
        poolRenderedShape.transform.localPosition = new Vector3(2, 0, -2f);
        poolRenderedShape.transform.rotation = Quaternion.Euler(0, 0, 0);

        Array.Find(shapeSelectUi, x => x.ShapeType == ShapeType.PointOfView)
            .GetComponent<PointOfViewSelectUI>().SetText("");
        Array.Find(shapeSelectUi, x => x.ShapeType == ShapeType.MeasureArrow)
            .GetComponent<MeasureArrowSelectUi>().SetText("");

        _selectedShapeDp = poolRenderedShape;
        poolRenderedShape.SetSelectedState(true);
    }

    public override ShapeDP GetSelectedShape()
    {
        return _selectedShapeDp;
    }

    /// <summary>
    /// The parameters shadow the posContainer and rotContainer fields, so the fields are not
    /// updated here. AdjustPoolPosition runs first and the saved local position then replaces its
    /// result.
    /// </summary>
    public void Set2DPool(Vector3 posContainer, Vector3 rotContainer, float poolSlider)
    {
        A4 = new Vector2(Screen.height * A4_ratio, Screen.height);

        AdjustPoolPosition();
        poolRenderedShape.transform.localPosition = posContainer;
        poolRenderedShape.transform.rotation = Quaternion.Euler(rotContainer);
        dropdownScale = geoLocationView.GetDp2ScaleValue();
        Show2DPool(true);
        RefreshPool();
    }

    /// <summary>
    /// Moves the pool's world x and y to the centre of the clamp image, computed from the rect's
    /// local centre, and keeps the pool's own z.
    /// </summary>
    private void AdjustPoolPosition()
    {
        if (poolRenderedShape != null)
        {
            RectTransform clampedRect = clampImage.GetComponent<RectTransform>();
            Vector2 centerLocal = clampedRect.rect.center;
            Vector3 centerWorld = clampedRect.TransformPoint(centerLocal);

            poolRenderedShape.transform.position = new Vector3(
                centerWorld.x,
                centerWorld.y,
                poolRenderedShape.transform.position.z
            );
        }
    }

    public override void ChangeShapeColor(Color color)
    {
        if (_selectedShapeDp != null)
        {
            _selectedShapeDp.SetColor(color);
        }
    }

    public void ResetZoomMap()
    {
        mapController.ResetSize();
    }

    /// <summary>
    /// Pressing the button of the type already armed toggles add mode off instead of re-arming it.
    /// </summary>
    public override void SpawnShape(ShapeType shapeType, Color shapeColor)
    {
        if (_isInAddMode && _shapeTypeToAdd == shapeType)
        {
            StopAddingMode();
            return;
        }

        StartCoroutine(WaitFrameToAddShape(shapeType, shapeColor));
    }

    /// <summary>
    /// Arming one frame later means Update still runs with add mode off in the frame of the call.
    /// </summary>
    IEnumerator WaitFrameToAddShape(ShapeType shapeType, Color shapeColor)
    {
        yield return null;
        _shapeTypeToAdd = shapeType;
        _colorToAdd = shapeColor;
        mouseIconImage.gameObject.SetActive(true);
        _isInAddMode = true;
    }

    /// <summary>
    /// The floating text input is kept when the shape being unselected is a text box and cleared
    /// for any other shape; both selection fields end null even when nothing was selected.
    /// </summary>
    public override void UnSelectShapeUi()
    {
        Debug.Log("Unselect shape ui");
        if (_shapeSelectedUi != null)
        {
            _shapeSelectedUi.DeSelect();
        }

        if (_selectedShapeDp != null)
        {
            _selectedShapeDp.SetSelectedState(false);
            if (_selectedShapeDp.TryGetComponent<ReSizableInputTextRect>(out var _) == false)
                textInputHolder.ClearFloatingTextInput();
        }

        _selectedShapeDp = null;
        _shapeSelectedUi = null;
    }

    /// <summary>
    /// With addShapeProperties the panel for shapeType must exist, because Array.Find returns null
    /// otherwise and the next call would throw.
    /// </summary>
    public override void WaitFrameToSelectShape(ShapeType shapeType, ShapeDP shapeDP, bool addShapeProperties = false)
    {
        if (addShapeProperties)
        {
            SelectUiBase flashingBtn =
                Array.Find(shapeSelectUi, x => x.ShapeType == shapeType);

            flashingBtn.AddShapeProperties(shapeDP);
            flashingBtn.StopFlashingAddButton();
        }

        // Coroutines cannot start on an inactive GameObject, so when this object is inactive the
        // selection is silently skipped.
        if (gameObject.activeInHierarchy)
            StartCoroutine(WaitToSelectShapeRoutine(shapeType, shapeDP, addShapeProperties));
    }

    /// <summary>
    /// The pool is never destroyed; Delete on it only unselects it.
    /// </summary>
    public override void DeleteSelectedShape()
    {
        if (_selectedShapeDp != null)
        {
            if (_selectedShapeDp.shapeType == ShapeType.Pool)
            {
                UnSelectShapeUi();
                return;
            }
            Destroy(_selectedShapeDp.gameObject);
            // Clearing the field first makes UnSelectShapeUi only close the panel, without calling
            // SetSelectedState on the shape being destroyed or clearing the text input.
            _selectedShapeDp = null;
            UnSelectShapeUi();
        }
    }

    IEnumerator WaitToSelectShapeRoutine(ShapeType shapeType, ShapeDP shapeDP, bool addShapeProperties = false)
    {
        yield return null;
        SelectShapeUi(shapeType, shapeDP, addShapeProperties);
    }

    /// <summary>
    /// Order matters: the old panel is closed before the new one opens, and the old shape loses its
    /// selected state before the new one gains it, so at most one of each stays selected.
    /// </summary>
    public void SelectShapeUi(ShapeType shapeType, ShapeDP shapeDP, bool addShapeProperties = false)
    {
        SelectUiBase uiSelected =
            Array.Find(shapeSelectUi, x => x.ShapeType == shapeType);

        if (_shapeSelectedUi != null)
        {
            _shapeSelectedUi.DeSelect();
        }

        if (uiSelected != null)
        {
            uiSelected.Select(shapeDP);
            _shapeSelectedUi = uiSelected;
        }

        if (_selectedShapeDp != null)
        {
            _selectedShapeDp.SetSelectedState(false);
        }

        // As in UnSelectShapeUi, the floating text input survives only when the new selection is a
        // text box.
        if (shapeDP.TryGetComponent<ReSizableInputTextRect>(out var _) == false)
            textInputHolder.ClearFloatingTextInput();

        _selectedShapeDp = shapeDP;
        _selectedShapeDp.SetSelectedState(true);

        // Rectangle, Circle, Line and Text fill their panel from the shape's current values and
        // assume a panel of that type was found; the other types need nothing extra.
        switch (shapeType)
        {
            case ShapeType.Rectangle:
                RectangleShapeSelectUi rectangleShapeSelectUi = uiSelected.GetComponent<RectangleShapeSelectUi>();
                StandardShape standardShape = shapeDP.GetComponent<StandardShape>();
                rectangleShapeSelectUi.SetWidthLengthValue(standardShape.GetWidth(), standardShape.GetLength(),
                    standardShape.IsTextEnabled());
                // Only a newly added rectangle gets its panel colour reset to the default.
                if (addShapeProperties)
                {
                    uiSelected.ResetDefaultColor();
                }
                break;
            case ShapeType.Circle:
                CircleShapeSelectUi circleShapeSelectUi = uiSelected.GetComponent<CircleShapeSelectUi>();
                StandardShape circleShape = shapeDP.GetComponent<StandardShape>();
                circleShapeSelectUi.SetDiameterInputFieldValue(circleShape.GetWidth());
                break;
            case ShapeType.Line:
                LineShapeSelectUi lineShapeSelectUi = uiSelected.GetComponent<LineShapeSelectUi>();
                LineShape lineShape = shapeDP.GetComponent<LineShape>();
                lineShapeSelectUi.SetInputFieldValue(lineShape.GetLineThickness());
                break;
            case ShapeType.Text:
                ReSizableInputTextRect inputTextRect = shapeDP.GetComponent<ReSizableInputTextRect>();
                DP2_TextInputHolder dp2TextInputHolder = uiSelected.GetComponent<DP2_TextInputHolder>();
                dp2TextInputHolder.SetInputFieldValue(inputTextRect.GetText());
                break;
            case ShapeType.FreeForm:
                break;
            case ShapeType.MeasureArrow:
                break;
            case ShapeType.PointOfView:
                break;
            case ShapeType.Pool:
                break;
            case ShapeType.TableMassif:
                break;
        }
    }

    /// <summary>
    /// These Update methods look the panel up by type on each call and throw if shapeSelectUi has
    /// no panel of that type.
    /// </summary>
    public void UpdateRectangleUIData(float width, float length, bool isTextEnabled)
    {
        RectangleShapeSelectUi rectangleShapeSelectUi =
            Array.Find(shapeSelectUi, x => x.ShapeType == ShapeType.Rectangle).GetComponent<RectangleShapeSelectUi>();
        rectangleShapeSelectUi.SetWidthLengthValue(width, length, isTextEnabled);
    }

    public void UpdateMeasureArrowUIData(string length, bool isAutoSizing)
    {
        MeasureArrowSelectUi measureArrowSelectUi =
            Array.Find(shapeSelectUi, x => x.ShapeType == ShapeType.MeasureArrow).GetComponent<MeasureArrowSelectUi>();
        measureArrowSelectUi.SetText(length);
        measureArrowSelectUi.SetAutoSizing(isAutoSizing);
    }

    public void UpdateCircleUIData(float diameter)
    {
        CircleShapeSelectUi circleShapeSelectUi =
            Array.Find(shapeSelectUi, x => x.ShapeType == ShapeType.Circle).GetComponent<CircleShapeSelectUi>();
        circleShapeSelectUi.SetDiameterInputFieldValue(diameter);
    }

    public override void UpdatePointDeVueUiData(string text)
    {

        Array.Find(shapeSelectUi, x => x.ShapeType == ShapeType.PointOfView)
            .GetComponent<PointOfViewSelectUI>().SetText(text);
    }

    public void ReloadArrows()
    {
        OnReloadArrows?.Invoke();
    }

    void OnEnable()
    {
        // Rebuilt on every enable so the header shows the scale currently chosen in
        // geoLocationView.
        headerText.text = $"<b>DP2\r\nPLAN DE MASSE</b>\r\n\r\n<size=8>Echelle: 1/{geoLocationView.GetCurrentDp2Scale()}</size>";

        // Copies size, position and scale from the geo map UI image so the background map lines up
        // with it.
        RectTransform mapUiRect = geoMapUiController.GetImageRect();
        mapRawImage.rectTransform.sizeDelta = mapUiRect.sizeDelta;
        mapRawImage.rectTransform.anchoredPosition = mapUiRect.anchoredPosition;
        mapRawImage.rectTransform.localScale = mapUiRect.localScale;

        dropdownScale = geoLocationView.GetDp2ScaleValue();
        RefreshPool();
    }

    /// <summary>
    /// Handler for GeoLocationView.OnChangedScaleDP2: stores the new scale and rebuilds the pool.
    /// </summary>
    void ChangeDropdownScale(float scale)
    {
        dropdownScale = scale;
        RefreshPool();
    }

    public Transform Get2DPool()
    {
        return poolRenderedShape.transform;
    }

    /// <summary>
    /// The implicit bool check also treats a destroyed pool object as absent; the pool is only
    /// rebuilt when shown.
    /// </summary>
    public void Show2DPool(bool _show)
    {
        if (!poolRenderedShape) return;

        poolRenderedShape.gameObject.SetActive(_show);
        if (_show)
        {
            RefreshPool();
        }
    }

    public void SetupMovabilityForPool()
    {
    }

    public RawImage GetPdf()
    {
        return pdfImg;
    }

    public void RefreshPool()
    {
        poolRenderedShape.MakePool();
    }

    /// <summary>
    /// Handler for SaveLoadDP2.OnLoadedPoolDP2: keeps the loaded values in the fields and applies
    /// them to the pool as local position and Euler rotation.
    /// </summary>
    void LoadPoolPosAndRot(Vector3 _pos, Vector3 _rot, bool _isToggleOn)
    {
        posContainer = _pos;
        rotContainer = _rot;
        isToggleOn = _isToggleOn;

        Debug.Log($"Load pool pos : {_pos} , {_rot}");
        poolRenderedShape.transform.localPosition = posContainer;
        poolRenderedShape.transform.rotation = Quaternion.Euler(rotContainer);
    }

    /// <summary>
    /// Static events keep a reference to this instance, so without these removals a destroyed
    /// editor would still receive scale, load and quit calls.
    /// </summary>
    private void OnDestroy()
    {
        Show2DPool(false);

        GeoLocationView.OnChangedScaleDP2 -= ChangeDropdownScale;
        SaveLoadDP2.OnLoadedPoolDP2 -= LoadPoolPosAndRot;
        QuitButtonController.OnQuitMode2D -= TurnOffMode2D;


    }

    private void TurnOffMode2D()
    {
        ResetZoomMap();
    }

    // These four count hidden shapes too: the page is hidden whenever the montage is saved.
    public ReSizableInputTextRect[] GetFloatingTextTrans()
    {
        return pdfInnerRect.textSpawnParent.GetComponentsInChildren<ReSizableInputTextRect>(true);
    }

    public ShapeDP[] GetShapes()
    {
        return pdfInnerRect.shapesSpawnParent.GetComponentsInChildren<ShapeDP>(true);
    }

    public ShapeDP[] GetPointOfViewShapes()
    {
        return pdfInnerRect.pointOfViewSpawnParent.GetComponentsInChildren<ShapeDP>(true);
    }

    public ShapeDP[] GetMeasuringArrowShapes()
    {
        return pdfInnerRect.arrowsSpawnParent.GetComponentsInChildren<ShapeDP>(true);
    }

    /// <summary>
    /// Each loader below spawns one shape per record at its saved position, decoded from bytes, in
    /// white, with false as the last argument where a user click passes true. Saved data is then
    /// applied on top; an empty array spawns nothing.
    /// </summary>
    public void SpawnFloatingText(DataContainer.FloatingTextData[] floatingTextData)
    {
        for (int i = 0; i < floatingTextData.Length; i++)
        {
            ReSizableInputTextRect rect = pdfInnerRect.SpawnShape(ShapeType.Text, Color.white,
                    DataContainer.FormatBytesToVector3Static(floatingTextData[i].transformData.position), false)
                .GetComponent<ReSizableInputTextRect>();
            if (rect != null)
            {
                rect.SetTextFromSavedData(floatingTextData[i], true);
            }
        }
    }

    public void SpawnCircleShapes(DataContainer.StandardShapeData[] circles)
    {
        for (int i = 0; i < circles.Length; i++)
        {
            StandardShape shape = pdfInnerRect
                .SpawnShape(ShapeType.Circle, Color.white,
                    DataContainer.FormatBytesToVector3Static(circles[i].transformData.position), false)
                .GetComponent<StandardShape>();
            if (shape != null)
            {
                shape.SetSavedData(circles[i]);
            }
        }
    }

    public void SpawnRectangleShapes(DataContainer.RectangleShapeData[] rectangles)
    {
        for (int i = 0; i < rectangles.Length; i++)
        {
            StandardShape shape = pdfInnerRect
                .SpawnShape(ShapeType.Rectangle, Color.white,
                    DataContainer.FormatBytesToVector3Static(rectangles[i].transformData.position), false)
                .GetComponent<StandardShape>();

            if (shape != null)
            {
                shape.SetSavedData(rectangles[i]);
            }
        }
    }

    public void SpawnLineShapes(DataContainer.LineShapeData[] lineShapes)
    {
        for (int i = 0; i < lineShapes.Length; i++)
        {
            LineShape shape = pdfInnerRect
                .SpawnShape(ShapeType.Line, Color.white,
                    DataContainer.FormatBytesToVector3Static(lineShapes[i].transformData.position), false)
                .GetComponent<LineShape>();
            if (shape != null)
            {
                shape.SetSavedData(lineShapes[i]);
            }
        }
    }

    public void SpawnFreeFormShapes(DataContainer.FreeFormShapeData[] freeFormShapes)
    {
        for (int i = 0; i < freeFormShapes.Length; i++)
        {
            FreeFormShape shape = pdfInnerRect
                .SpawnShape(ShapeType.FreeForm, Color.white,
                    DataContainer.FormatBytesToVector3Static(freeFormShapes[i].transformData.position), false)
                .GetComponent<FreeFormShape>();
            if (shape != null)
            {
                shape.SetSavedData(freeFormShapes[i]);
            }
        }
    }

    public void SpawnPointOfViewShapes(DataContainer.PointOfViewData[] pointOfViewData)
    {
        for (int i = 0; i < pointOfViewData.Length; i++)
        {
            // Point-of-view and measuring-arrow records keep their position directly rather than
            // inside transformData.
            PointOfViewObject shape = pdfInnerRect
                .SpawnShape(ShapeType.PointOfView, Color.white,
                    DataContainer.FormatBytesToVector3Static(pointOfViewData[i].position), false)
                .GetComponent<PointOfViewObject>();

            if (shape != null)
            {
                shape.SetSavedData(pointOfViewData[i]);
            }
        }
    }

    public void SpawnMeasuringArrowShapes(DataContainer.MeasuringArrowData[] measuringArrows)
    {
        for (int i = 0; i < measuringArrows.Length; i++)
        {
            MeasureArrowShape shape = pdfInnerRect
                .SpawnShape(ShapeType.MeasureArrow, Color.white,
                    DataContainer.FormatBytesToVector3Static(measuringArrows[i].position), false)
                .GetComponent<MeasureArrowShape>();
            if (shape != null)
            {
                shape.SetSavedData(measuringArrows[i]);
            }
        }
    }

    /// <summary>
    /// Position goes through the same byte format in both directions, so GetCompassData followed by
    /// SetCompassData restores the compass.
    /// </summary>
    public void SetCompassData(DataContainer.CompassDp2Data compassData)
    {
        compassSelectUI.SetCompassData(compassData.isOn, compassData.sliderValue,
            DataContainer.FormatBytesToVector3Static(compassData.position));
    }

    public DataContainer.CompassDp2Data GetCompassData()
    {
        (bool isOn, float sliderValue, Vector3 position) = compassSelectUI.GetCompassData();
        return new DataContainer.CompassDp2Data
        {
            isOn = isOn,
            sliderValue = sliderValue,
            position = DataContainer.FormatVector3ToBytesStatic(position)
        };
    }

    public string GetBottomText()
    {
        return textInputHolder.GetBottomText();
    }

    public void SetBottomText(string value)
    {
        textInputHolder.SetBottomInputFieldValue(value);
    }

    public bool GetToggleEchelleValue()
    {
        return echelleToggle.isOn;
    }

    /// <summary>
    /// The explicit SetActive keeps the size indicator in step even when isOn already had this
    /// value and the listener does not fire.
    /// </summary>
    public void SetToggleEchelleValue(bool isOn)
    {
        echelleToggle.isOn = isOn;
        echelleSizeObject.gameObject.SetActive(isOn);
    }
}
