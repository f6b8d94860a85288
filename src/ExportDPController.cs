/*
 * Turns prepared UI page layouts into PDFs. Each selected page layout is cloned under a capture
 * parent and captured to image bytes. Those bytes are either written as one PDF per page in a
 * chosen folder, or collected into a single file merged with an intro page and a stored cerfa PDF.
 * The buttons wired in Start open a popup whose two action buttons start the ExportPDFs coroutine
 * in combined or separate mode. That coroutine asks for a destination, captures pages through
 * ScreenshotPDF, then hands off to ExportCombinedPDf and CombinePdfs or copies and deletes loose
 * files. SavePDF and CombinePdfs set _errorHappenedWhileExporting and _pdfSaveErrorMessage, which
 * ExportPDFs resets before the first capture and reads at the end to choose the final modal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using iTextSharp.text;
using iTextSharp.text.pdf;
using RentaRa.Mode2d;
using System.Linq;

using UnityEngine.Events;
using RentaRa.UI;

public class ExportDPController : MonoBehaviour
{

    /// <summary>
    /// Overlay shown while pages are captured; it is hidden again when the destination dialog is
    /// cancelled and once the export finishes.
    /// </summary>
    [SerializeField] private GameObject loadingCanvas;
    [SerializeField] private TMP_Text loadingText;
    /// <summary>
    /// Produces the bytes for every page capture in ScreenshotPDF; Start switches its GameObject on
    /// for a single frame and then off again.
    /// </summary>
    [SerializeField] private UICapture uiCapture;


    [Space]
    [SerializeField] Camera screenshotCamera;
    /// <summary>
    /// Each page clone is instantiated under this object and moved to its position by
    /// ScreenshotPDF; its RectTransform is also the area the screenshot camera is fitted to.
    /// </summary>
    [SerializeField] private GameObject pdfParent;
    /// <summary>
    /// Switched on just before the first capture and off again once every selected page has been
    /// captured.
    /// </summary>
    [SerializeField] private GameObject pdfScreenShootCanvas;


    [Space]
    [SerializeField] private UserInfo userInfo;
    /// <summary>
    /// Its SwitchCurrentTab is called after the DP3 capture so that a second image, DP3_2, is taken
    /// of the other tab.
    /// </summary>
    [SerializeField] private Dp3ShapesController dp3ShapesController;
    /// <summary>
    /// Shows the final success or error message; on success its callback opens _finalPdfPath.
    /// </summary>
    [SerializeField] private InfoBoxModal infoBoxModal;

    /// <summary>
    /// Queried for the last opened tab; when it is tab 2 the export switches it to tab 0 before
    /// capturing.
    /// </summary>
    [SerializeField] Mode2D_mapCanvas mode2DMapCanvas;
    /// <summary>
    /// Told to remember tab 0 whenever the export forces that switch.
    /// </summary>
    [SerializeField] ButtonControllerDP buttonControllerDP;

    [Space]
    [SerializeField] private ModalBase popUp;

    [Space]
    [SerializeField] private TMP_InputField nameInputfield;
    /// <summary>
    /// Shows the cerfa number read in Awake.
    /// </summary>
    [SerializeField] private TMP_Text cerfaNumberText;

    [Header("Pages references")]
    [SerializeField] private GameObject pdfIntro;
    /// <summary>
    /// Layouts for slots 0 to 5 of arrayPDFs; pdf1 and pdf2 are also reused for slots 6 and 7.
    /// </summary>
    [SerializeField] private GameObject pdf1;
    [SerializeField] private GameObject pdf2;
    [SerializeField] private GameObject pdf3;
    [SerializeField] private GameObject pdf6;
    [SerializeField] private GameObject pdf7;
    [SerializeField] private GameObject pdf8;
    [Header("Export toggles")]
    [SerializeField] private Toggle toggleDP1;
    [SerializeField] private Toggle toggleDP2;
    [SerializeField] private Toggle toggleDP3;
    [SerializeField] private Toggle toggleDP6;
    [SerializeField] private Toggle toggleDP7;
    [SerializeField] private Toggle toggleDP8;

    [Space]
    [SerializeField] private Toggle toggleCerfa;
    /// <summary>
    /// In separate mode Page1.pdf is deleted when this is off; in combined mode the intro is merged
    /// only when this is on.
    /// </summary>
    [SerializeField] private Toggle toggleIntroPage;

    [Space]
    [SerializeField] private Toggle toggleDP1Vierge;
    [SerializeField] private Toggle toggleDP2Vierge;

    /// <summary>
    /// Both paths are fixed in Awake under Application.persistentDataPath.
    /// </summary>
    string cerfaPdfSavePath = "";
    string cerfaNumberSavePath = "";

    /// <summary>
    /// Pixel size of the render used by SaveScreenShoot and ExportPDF.
    /// </summary>
    Vector2 A4size = new Vector2(2479, 3508);

    /// <summary>
    /// Added to the PDF page size to size each image, and halved for its margin: with the default
    /// -50,-50 on a 595x842 page the image is 545x792, placed at 25,25.
    /// </summary>
    [SerializeField] Vector2 scalePdfFitValue = new Vector2(-50f,-50f);

    [Header("Buttons")]
    [SerializeField] Button[] exporterDpButtons;
    /// <summary>
    /// The multiple button exports one PDF per page into a chosen folder; the unique button writes
    /// one PDF at a chosen file path.
    /// </summary>
    [SerializeField] Button exportMultipleActionButton;
    [SerializeField] Button exportUniqueActionButton;


    /// <summary>
    /// These four arrays are built in Awake and indexed by the same slot number: page object,
    /// toggle, image name and PDF name. Reordering one without the others breaks the pairing, and
    /// ExportPDFs treats slots 6 and 7 as the vierge pages of slots 0 and 1.
    /// </summary>
    private GameObject[] arrayPDFs;
    private Toggle[] arrayToggles;
    private string[] arrayNames;
    private string[] pdfNames;

    /// <summary>
    /// Set by any failing save or merge; it selects the error modal at the end of ExportPDFs.
    /// </summary>
    private bool _errorHappenedWhileExporting;


    /// <summary>
    /// Raised by ShowPopUp right before the popup opens.
    /// </summary>
    public static event Action OnShowExportPDFPanel;

    /// <summary>
    /// Screen size at the last camera fit; because it starts at zero, the first export always fits
    /// the camera.
    /// </summary>
    Vector2 _screenSize = Vector2.zero;


    /// <summary>
    /// Path opened on success: the chosen file in combined mode, the chosen folder in separate
    /// mode.
    /// </summary>
    string _finalPdfPath = "";

    /// <summary>
    /// Intro PDF file name inside the chosen folder; deleted after every combined export, and after
    /// a separate export when the intro toggle is off.
    /// </summary>
    readonly string _introPathFileName = "Page1.pdf";
    /// <summary>
    /// Appended after the client name and an underscore to form the default save name.
    /// </summary>
    readonly string _defaultPdfName = "Declaration de travaux.pdf";

    /// <summary>
    /// Replaced in Awake by the first CSV field, or by the same fallback text.
    /// </summary>
    string _cerfaNumber = "cerfa 13703";

    /// <summary>
    /// Upper bound in pixels that CompressImage scales each capture down to before it is embedded.
    /// </summary>
    Vector2Int _screenSizeA4 = new Vector2Int(2480, 3508);
    /// <summary>
    /// PDF page size in points; 595x842 is A4.
    /// </summary>
    Vector2Int _pdfDocumentSize = new Vector2Int(595, 842);

    /// <summary>
    /// JPG quality passed to CompressImage.
    /// </summary>
    int _compressionQuality = 70;

    /// <summary>
    /// English log text for the last I/O failure.
    /// </summary>
    string _errorMessage = "";
    /// <summary>
    /// French text shown by the error modal; save and merge failures overwrite it depending on the
    /// exception type.
    /// </summary>
    string _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";

    /// <summary>
    /// Builds the slot arrays and reads the cerfa number before Start or any click can use them.
    /// </summary>
    void Awake()
    {
        // Returns the first comma-separated field of the file's first line, or the fallback text
        // when the file is missing or that line is null or empty; for a first line A,B,C it
        // returns A.
        string GetFirstItemFromCsv(string csvFilePath)
        {
            if (!File.Exists(csvFilePath))
            {
                Debug.LogError("Cerfa CSV file not found: " + csvFilePath);
                return "cerfa 13703";
            }
            string firstLine = File.ReadLines(csvFilePath).FirstOrDefault();
            if (string.IsNullOrEmpty(firstLine))
            {
                Debug.LogError("Cerfa CSV file is empty.");
                return "cerfa 13703";
            }
            var fields = firstLine.Split(',');
            if (fields.Length == 0)
            {
                return "cerfa 13703";
            }
            return fields[0];
        }

        // Slots 6 and 7 reuse the pdf1 and pdf2 layouts; ExportPDFs captures them with isEmptyPage
        // set so the clone's items are hidden.
        arrayPDFs = new GameObject[] { pdf1, pdf2, pdf3, pdf6, pdf7, pdf8, pdf1, pdf2 };
        arrayToggles = new Toggle[] { toggleDP1, toggleDP2, toggleDP3, toggleDP6, toggleDP7, toggleDP8, toggleDP1Vierge, toggleDP2Vierge };


        // Image names in slot order; ScreenshotPDF also looks for DP2 in these names to decide
        // whether to copy the movable object's position.
        arrayNames = new string[]{ "DP1.jpg",
                                    "DP2.jpg",
                                    "DP3.jpg",
                                    "DP6.jpg",
                                    "DP7.jpg",
                                    "DP8.jpg",
                                    "DP1_vierge.jpg",
                                     "DP2_vierge.jpg"
                                 };


        // Output file names in slot order, used for the separate PDFs and as the base of the
        // _Page2 and _Page3 names.
        pdfNames = new string[]{ "DP1.pdf",
                                    "DP2.pdf",
                                    "DP3.pdf",
                                    "DP6.pdf",
                                    "DP7.pdf",
                                    "DP8.pdf",
                                    "DP1_vierge.pdf",
                                    "DP2_vierge.pdf"
                                 };

        cerfaPdfSavePath = Path.Combine(Application.persistentDataPath, "cerfa.pdf");
        cerfaNumberSavePath = Path.Combine(Application.persistentDataPath, "cerfa_number.csv");
        _cerfaNumber = GetFirstItemFromCsv(cerfaNumberSavePath);

        Debug.Log($"Cerfa Number = {_cerfaNumber}");


        cerfaNumberText.text = _cerfaNumber;
    }

    /// <summary>
    /// Runs as a coroutine so that uiCapture can be switched on for exactly one frame after the
    /// listeners are added.
    /// </summary>
    IEnumerator Start()
    {

        for (int i = 0; i < exporterDpButtons.Length; i++)
        {
            // Each export button shows the popup, then puts three things on the screenshot
            // camera's display: this canvas, the camera's parent canvas (searched including
            // inactive ones) and this canvas's world camera.
            exporterDpButtons[i].onClick.AddListener(() =>
                {
                    ShowPopUp();
                    var canvas = GetComponentInParent<Canvas>();
                    Debug.Log($"targetDisplay: {canvas.targetDisplay} , {screenshotCamera.targetDisplay}");

                    canvas.targetDisplay = screenshotCamera.targetDisplay;
                    screenshotCamera.GetComponentInParent<Canvas>(true).targetDisplay = screenshotCamera.targetDisplay;
                    canvas.worldCamera.targetDisplay = screenshotCamera.targetDisplay;


                });
        }


        // Each click starts a new ExportPDFs coroutine, combined for the unique button and
        // separate for the multiple button.
        exportUniqueActionButton.onClick.AddListener(() =>
                {
                    StartCoroutine(ExportPDFs(true));
                });

        exportMultipleActionButton.onClick.AddListener(() =>
               {
                   StartCoroutine(ExportPDFs(false));
               });



        uiCapture.gameObject.SetActive(true);

        // Yielding null lets one frame pass before the capture object is turned off.
        yield return null;

        uiCapture.gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribers to OnShowExportPDFPanel run before the popup is shown.
    /// </summary>
    public void ShowPopUp()
    {
        Debug.Log("Exporter Dp button pressed");
        OnShowExportPDFPanel?.Invoke();        
        popUp.Show();
    }



    /// <summary>
    /// Main export coroutine. It picks the destination, captures each selected slot into
    /// imagesBytes through ScreenshotPDF, then either writes one combined file or leaves one PDF
    /// per page in the folder, and finally shows a modal. The intro is never part of imagesBytes;
    /// it always goes through its own Page1.pdf.
    /// </summary>
    public IEnumerator ExportPDFs(bool combined)
    {
        // In separate mode every capture is written at once as its own PDF; in combined mode only
        // the bytes are kept, for ExportCombinedPDf.
        bool createPDf = !combined;

        for (int i = 0; i < Display.displays.Length; i++)
        {
            Debug.Log($"Display {i} active: {Display.displays[i].active} ");
        }
        // Initialisation
        bool[] pdfToPrint = new bool[9];
        int pagesCount = 0;
        // pdfToPrint[i] mirrors arrayToggles[i]; slot i then stands for arrayPDFs[i],
        // arrayNames[i] and pdfNames[i].
        for (int i = 0; i < arrayToggles.Length; i++)
        {
            if(arrayToggles[i].isOn)
            {
                pdfToPrint[i] = true;
                pagesCount++;
            }
        }
        // Cerfa and intro count toward the total shown in the progress text, but only processed
        // slots advance currentPage.
        pagesCount += toggleCerfa.isOn ? 1 : 0;
        pagesCount += toggleIntroPage.isOn ? 1 : 0;

        string userSaveFilePath = Application.persistentDataPath + "/" + userInfo.GetClientName() + "_" + _defaultPdfName;
        string userPath = Application.persistentDataPath + "/";


        // The dialog result replaces the default path built just above; an empty result from a
        // cancelled dialog leaves userPath empty.
        userSaveFilePath = AskPathDialog(combined);
        // The folder dialog's result ends in a slash, so GetDirectoryName yields that folder
        // itself; for a file path it yields the file's folder. The appended slash lets later code
        // build paths by plain concatenation.
        userPath = userSaveFilePath.Length == 0 ? "" : Path.GetDirectoryName(userSaveFilePath) + "/";

        Debug.Log("User path: " + userPath);

        // A cancelled dialog yields an empty userPath, or a one-character one ("/"), which is how
        // cancellation is detected here.
        if (string.IsNullOrEmpty(userPath) || userPath.Length == 1)
        {
            loadingCanvas.SetActive(false);
            yield break;
        }


        // Closed only once a destination exists, so a cancelled dialog leaves the popup open.
        popUp.Close();

        // When the map's last opened tab is 2, it is switched to 0 and that choice is saved before
        // capturing.
        if (mode2DMapCanvas.GetLastTabOpened() == 2)
        {
            mode2DMapCanvas.SwitchTab(0);
            buttonControllerDP.SaveTheLastTab(0);
        }

        // A 0.2 s pause separates the popup close and tab switch from the loading overlay and the
        // captures.
        yield return new WaitForSeconds(0.2f);

        int currentPage = 0;
        loadingText.text = $"Génération du PDF... {currentPage}/{pagesCount}";

        loadingCanvas.SetActive(true);

        yield return null;

        pdfScreenShootCanvas.SetActive(true);

        // The camera is refitted to pdfParent only when the window size has changed since the last
        // fit.
        if (_screenSize.x != Screen.width || _screenSize.y != Screen.height)
        {
            AdjustCameratoRect(pdfParent.GetComponent<RectTransform>());
            _screenSize = new Vector2(Screen.width, Screen.height);
        }


        // Captures begin at the end of a frame in which the capture canvas is already active and
        // the camera fitted.
        yield return new WaitForEndOfFrame();

        List<byte[]> imagesBytes = new();

        // Reset before the intro is written, so a failed intro save is reported too.
        _errorHappenedWhileExporting = false;

        // The intro is captured twice, each time after PrepareRectVariables: first without and
        // then with createPdf. Only the second call writes Page1.pdf, and neither result is kept
        // in imagesBytes.
        uiCapture.PrepareRectVariables();
        ScreenshotPDF(pdfIntro, userPath, $"Intro.jpg", _introPathFileName);

        uiCapture.PrepareRectVariables();
        ScreenshotPDF(pdfIntro, userPath, $"Intro.jpg", _introPathFileName, createPdf: true);


        // These stay -1 unless DP1 or DP2 go through the branch without PdfAdditionalPagesHolder;
        // the blank-page inserts then fall back to placing the page before the last captured
        // image. Slot 6 then sets dp1Index to where the blank DP1 went.
        int dp1Index = -1;
        int dp2Index = -1;

        // Generate Pdfs
        for (int i = 0; i < arrayPDFs.Length; i++)
        {
            // Slots whose layout has a PdfAdditionalPagesHolder take the multi-page branch below,
            // which also inserts the vierge DP1 or DP2 page as soon as the filled page 1 has been
            // captured.
            PdfAdditionalPagesHolder pdfMultiplePagesHolder = arrayPDFs[i].GetComponent<PdfAdditionalPagesHolder>();
            // A blank DP1 or DP2 whose page has a multi-page holder was already inserted with its
            // exported filled page.
            if (pdfToPrint[i] && !(i >= 6 && pdfToPrint[i - 6] && pdfMultiplePagesHolder != null))
            {
                // The holder branch is for the filled pages; slots 6 and 7 reuse them as blanks.
                if (pdfMultiplePagesHolder != null && i < 6)
                {
                    //Page 1
                    imagesBytes.Add(ScreenshotPDF(arrayPDFs[i], userPath, arrayNames[i], pdfNames[i], createPDf, 1));
                    
                    yield return new WaitForSeconds(0.12f);
                    
                    if( i == 0 && toggleDP1Vierge.isOn)
                    {
                        Debug.Log("Adding DP1 vierge page");
                        // Before this insert the list ends with the filled page just added;
                        // inserting at Count-1 puts the vierge page right before it, e.g. [DP1]
                        // becomes [vierge DP1, DP1].
                        imagesBytes.Insert(Math.Max(0, imagesBytes.Count - 1), ScreenshotPDF(pdf1,  userPath, "DP1_vierge.jpg", "DP1_vierge.pdf", createPDf, pageIndex: 1, isEmptyPage: true));

                    }else if( i == 1 && toggleDP2Vierge.isOn)
                    {
                        Debug.Log("Adding DP2 vierge page");
                        // Same placement for DP2: the vierge page lands just before its filled
                        // page 1.
                        imagesBytes.Insert(Math.Max(0, imagesBytes.Count - 1), ScreenshotPDF(pdf2, userPath, "DP2_vierge.jpg", "DP2_vierge.pdf", createPDf, pageIndex: 1, isEmptyPage: true));
                    }else if ( i == 2 )
                    {
                         // DP3 is captured in its current tab, then the tab is switched and
                         // captured again as DP3_2.
                         dp3ShapesController.SwitchCurrentTab();

                        imagesBytes.Add(ScreenshotPDF(pdf3, userPath, "DP3_2.jpg", "DP3_2.pdf", createPDf, pageIndex: 1));
                    }



                    loadingText.text = $"Génération du PDF... {currentPage}/{pagesCount}";
                    yield return new WaitForSeconds(0.12f);


                    // Pages 2 and 3 are added only when the holder enables them. Each gets its own
                    // PDF named after the slot, e.g. DP2_Page2.pdf, while the image name stays the
                    // slot's name.
                    if (pdfMultiplePagesHolder.Page2Enabled)
                    {
                        string pdfName = Path.GetFileNameWithoutExtension(pdfNames[i]) + "_Page2.pdf";
                        imagesBytes.Add(ScreenshotPDF(arrayPDFs[i], userPath, arrayNames[i], pdfName, createPDf, 2));

                        loadingText.text = $"Génération du PDF... {currentPage}/{pagesCount}";
                        yield return new WaitForSeconds(0.12f);
                    }

                    if (pdfMultiplePagesHolder.Page3Enabled)
                    {
                        string pdfName = Path.GetFileNameWithoutExtension(pdfNames[i]) + "_Page3.pdf";
                        imagesBytes.Add(ScreenshotPDF(arrayPDFs[i], userPath, arrayNames[i], pdfName, createPDf, 3));

                        loadingText.text = $"Génération du PDF... {currentPage}/{pagesCount}";
                        yield return new WaitForSeconds(0.12f);
                    }
                }
                else
                {
                    // Without a holder, slots 6 and 7 insert their vierge page at the index
                    // recorded for slot 0 or 1, and every other slot appends.
                    if( i == 6 && toggleDP1Vierge.isOn)
                    {
                        Debug.Log("Adding DP1 vierge page");
                        int insertIndex = dp1Index != -1 ? dp1Index : Math.Max(0, imagesBytes.Count - 1);
                        imagesBytes.Insert(insertIndex, ScreenshotPDF(arrayPDFs[i], userPath, arrayNames[i], pdfNames[i], createPDf, pageIndex: 1, isEmptyPage: true));
                        // Where the blank DP1 went, for the blank DP2 below.
                        dp1Index = insertIndex;

                    }else if( i == 7 && toggleDP2Vierge.isOn)
                    {
                        Debug.Log("Adding DP2 vierge page");
                        int insertIndex = dp2Index != -1 ? dp2Index : Math.Max(0, imagesBytes.Count - 1);
                        // When the blank DP1 was inserted in slot 6 at or before DP2's recorded
                        // index, everything after it shifted by one, so the index is bumped to still
                        // land just before DP2.
                        insertIndex = toggleDP1Vierge.isOn && dp1Index != -1 && dp1Index <= insertIndex ? insertIndex + 1 : insertIndex;
                        imagesBytes.Insert(insertIndex, ScreenshotPDF(arrayPDFs[i], userPath, arrayNames[i], pdfNames[i], createPDf, pageIndex: 1, isEmptyPage: true));
                    }
                    else
                    {
                         imagesBytes.Add(ScreenshotPDF(arrayPDFs[i], userPath, arrayNames[i], pdfNames[i], createPDf));
                    }

                    if (i == 0)
                    {
                        // Example with DP1, DP2, DP3 and both vierge toggles on: the list becomes
                        // [DP1, DP2, DP3, DP3_2] with dp1Index 0 and dp2Index 1. Slot 6 inserts at
                        // 0 and slot 7 at 1+1 = 2, giving [vierge DP1, DP1, vierge DP2, DP2, DP3,
                        // DP3_2].
                        dp1Index = imagesBytes.Count - 1;
                    }
                    else if (i == 1)
                    {
                        dp2Index = imagesBytes.Count - 1;
                    }

                    if (i == 2)
                    {
                         dp3ShapesController.SwitchCurrentTab();

                        imagesBytes.Add(ScreenshotPDF(pdf3, userPath, "DP3_2.jpg", "DP3_2.pdf", createPDf, 1));
                    }

                }
                

                // Progress advances once per processed slot, not once per captured image.
                currentPage++;
                loadingText.text = $"Génération du PDF... {currentPage}/{pagesCount}";
                yield return new WaitForSeconds(0.12f);
            }
        }

        // uiCapture is returned to normal scale only after the last capture.
        uiCapture.ReturnNormalScale();

        pdfScreenShootCanvas.SetActive(false);

        if (combined)
        {
            // Combined mode waits for the combined file and the merge to finish before showing the
            // modal.
            yield return StartCoroutine(ExportCombinedPDf(imagesBytes, userPath, userSaveFilePath));
        }
        else
        {
            // Separate mode leaves the per-page PDFs in the folder and copies cerfa.pdf there,
            // overwriting any existing copy. It then removes the intro, which is always written,
            // when it was not wanted.
            _finalPdfPath = userPath;

             if( toggleCerfa.isOn && File.Exists(cerfaPdfSavePath))
             {
                 string pdfFileName = Path.GetFileName(cerfaPdfSavePath);
                 string cerfaPdfPath = Path.Combine(userPath, pdfFileName);
                 File.Copy(cerfaPdfSavePath, cerfaPdfPath, overwrite: true);
             }

            if (!toggleIntroPage.isOn)
            {
                string introPdfPath = Path.Combine(userPath, _introPathFileName);
                if (File.Exists(introPdfPath))
                {
                    File.Delete(introPdfPath);
                }
            }
        }

        imagesBytes.Clear();


        // Any failure reported by a save or merge during this run shows the stored French message
        // instead of the success text; the error modal's callback does nothing.
        if(_errorHappenedWhileExporting)
        {
            infoBoxModal.ShowInfo("EXPORT DP", _pdfSaveErrorMessage, () =>
            {

            }, alignment: TextAlignmentOptions.Center, isError: true);


        }else
        {
            string message = combined ? $"Le PDF a été généré.\n Vous pouvez compléter le CERFA" : "Les PDF ont été générés";
            infoBoxModal.ShowInfo("EXPORT DP", message, () =>
            {
                 // OpenURL receives a local path: the chosen folder after a separate export, the
                 // merged file after a combined one.
                 Application.OpenURL(_finalPdfPath);
            }, alignment: TextAlignmentOptions.Center, isError: false);
        }


        loadingCanvas.SetActive(false);
    }

    /// <summary>
    /// Returns the chosen file path in combined mode, or the chosen folder with a trailing slash
    /// otherwise; an empty string when the dialog returns null or nothing. Both dialogs start in
    /// the user's documents folder.
    /// </summary>
    string AskPathDialog(bool combined)
    {
        string basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        // On macOS, Documents is appended when the special folder returned does not already end in
        // it.
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (Path.GetFileName(basePath) != "Documents")
            {
                basePath = Path.Combine(basePath, "Documents");
            }
        }
        if (combined)
        {
            SFB.ExtensionFilter[] extensions = new[]{
                new SFB.ExtensionFilter("PDF Files", "pdf"),
            };

            var defaultName = userInfo.GetClientName() + "_" + _defaultPdfName;
            // The suggested file name is the client name, an underscore and the default PDF name,
            // restricted to the pdf extension.
            string path = SFB.StandaloneFileBrowser.SaveFilePanel("Save File", basePath,
                                                                           defaultName, extensions);

            if (path == null || path.Length == 0)
            {
                return "";
            }
            return path;

        }


        // The folder panel allows a single selection only (last argument false).
        string[] pathsArray = SFB.StandaloneFileBrowser.OpenFolderPanel("Choose Folder", basePath, false);

        if (pathsArray == null || pathsArray.Length == 0)
        {
            return "";
        }

        // Hack because for whatever reason on some pc the path returns with 2 paths
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < pathsArray.Length; i++)
        {
            stringBuilder.Append(pathsArray[i]);
        }
        return stringBuilder.ToString() + "/";

    }

    /// <summary>
    /// Renders the screenshot camera at A4size and writes the JPG to userPath + name by
    /// concatenation, so userPath must end with a separator.
    /// </summary>
    void SaveScreenShoot(GameObject pdf, string userPath, string name)
    {
        byte[] bytes = CaptureRectTransform(pdf.GetComponent<RectTransform>(), (int)A4size.x, (int)A4size.y).EncodeToJPG();
        string path = userPath + name;
        File.WriteAllBytes(path, bytes);
        Debug.Log("Exporting to " + path);
    }

    /// <summary>
    /// Renders the screenshot camera into a new sizeX by sizeY RenderTexture with a 24-bit depth
    /// buffer and reads it back into an RGB24 texture. RenderTexture.active must point at that
    /// target while ReadPixels runs, which is why it is set before rendering and cleared only after
    /// Apply. The caller receives the texture.
    /// </summary>
    public Texture2D CaptureRectTransform(RectTransform rectTransform, int sizeX, int sizeY)
    {
        // Create a RenderTexture and assign it as the camera's target
        RenderTexture renderTexture = new RenderTexture(sizeX, sizeY, 24); // 24-bit depth buffer
        RenderTexture.active = renderTexture;
        screenshotCamera.targetTexture = renderTexture;

        // Capture the image
        screenshotCamera.Render();

        // Read pixels from the RenderTexture
        Texture2D capturedImage = new Texture2D(sizeX, sizeY, TextureFormat.RGB24, false);
        capturedImage.ReadPixels(new Rect(0, 0, sizeX, sizeY), 0, 0);
        capturedImage.Apply();

        // Reset the active RenderTexture and camera's target
        RenderTexture.active = null;
        screenshotCamera.targetTexture = null;

        return capturedImage;
    }

    /// <summary>
    /// Makes the screenshot camera orthographic and frames the rect exactly: orthographicSize is
    /// half the world height and aspect is width over height. For a rect 10 units wide and 14 tall,
    /// the size becomes 7 and the aspect about 0.714. The camera keeps its z position and loses any
    /// rotation.
    /// </summary>
    void AdjustCameratoRect(RectTransform rectTransform)
    {
        Debug.Log("AdjustCameratoRect");
        screenshotCamera.orthographic = true;
        // Get the world position of the RectTransform's corners
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);

        // Calculate the center and size in world units
        Vector3 bottomLeft = corners[0];
        Vector3 topRight = corners[2];
        Vector3 center = (bottomLeft + topRight) / 2;
        float width = topRight.x - bottomLeft.x;
        float height = topRight.y - bottomLeft.y;

        // Set the orthographic camera's size to cover the RectTransform
        screenshotCamera.orthographicSize = height / 2;
        screenshotCamera.aspect = width / height; // Match the aspect ratio

        Debug.Log($"Aspect: {screenshotCamera.aspect} , {screenshotCamera.orthographicSize}");

        // Position the camera at the RectTransform center
        screenshotCamera.transform.position = new Vector3(center.x, center.y, screenshotCamera.transform.position.z);
        screenshotCamera.transform.rotation = Quaternion.identity;
    }



    /// <summary>
    /// Renders only the screen area covered by the target rect. Its bottom-left and top-right
    /// corners are projected to screen pixels, the camera's pixelRect is set to that area and
    /// rendered into a RenderTexture of the same size, and the result is saved as a JPG at userPath
    /// + name. Width and height are truncated to whole pixels; a missing rect or camera logs an
    /// error and writes nothing.
    /// </summary>
    public void Capture(RectTransform targetRectTransform, Camera uiCamera, string userPath, string name)
    {
        if (targetRectTransform == null || uiCamera == null)
        {
            Debug.LogError("Target RectTransform or UI Camera is not assigned.");
            return;
        }

        Vector3[] worldCorners = new Vector3[4];
        targetRectTransform.GetWorldCorners(worldCorners);

        // Convert the world corners to screen space
        Vector2 screenMin = uiCamera.WorldToScreenPoint(worldCorners[0]);
        Vector2 screenMax = uiCamera.WorldToScreenPoint(worldCorners[2]);

        // Calculate the RectTransform's width and height in screen space
        int width = (int)(screenMax.x - screenMin.x);
        int height = (int)(screenMax.y - screenMin.y);
        Debug.Log($"{width} : {height}");

        // Create a RenderTexture with the calculated dimensions
        RenderTexture renderTexture = new RenderTexture(width, height, 24);
        uiCamera.targetTexture = renderTexture;

        // Set the camera viewport to match the RectTransform's position and size in screen space
        uiCamera.pixelRect = new Rect(screenMin.x, screenMin.y, width, height);

        // Render the UI to the RenderTexture
        uiCamera.Render();

        // Read the RenderTexture into a Texture2D
        Texture2D croppedTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
        RenderTexture.active = renderTexture;
        croppedTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        croppedTexture.Apply();

        // Save the Texture2D as a JPG file
        byte[] jpgData = croppedTexture.EncodeToJPG();
        File.WriteAllBytes(userPath + name, jpgData);

        // Clean up and restore the camera's original settings
        uiCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);
        Destroy(croppedTexture);
    }

    /// <summary>
    /// Captures one page: a clone of the given layout is placed under pdfParent, adjusted, captured
    /// through uiCapture, optionally saved as a one-page PDF, then destroyed. Apart from the DP2
    /// position lookup, the source layout is not touched. With pageIndex -1 the clone's holder page
    /// is left as it is; isEmptyPage asks DPViergePage to hide its items.
    /// </summary>
    byte[] ScreenshotPDF(GameObject pdf, string userPath, string name, string pdfName, bool createPdf = false, int pageIndex = -1, bool isEmptyPage = false)
    {

        var go = Instantiate(pdf, pdfParent.transform);

        if (pageIndex != -1)
        {
            var pdfHolder = go.GetComponent<PdfAdditionalPagesHolder>();
            if (pdfHolder != null)
            {
                pdfHolder.ActivatePage(pageIndex);
            }
        }

        if( isEmptyPage)
        {
            var emptyPage = go.GetComponent<DPViergePage>();
            if (emptyPage != null)
            {
                emptyPage.HideItems();
            }
        }


        // Any name containing DP2, the vierge DP2 included, copies the movable object's local
        // position from the source layout onto the clone, whose movement script is disabled.
        if (name.Contains("DP2"))
        {
            var movableObjectOriginal = pdf.GetComponentInChildren<MovableInstantiatedObjectScript>(true); // the original may be in a closed tab

            var movableObject = go.GetComponentInChildren<MovableInstantiatedObjectScript>();

            if (movableObject != null)
            {
                movableObject.gameObject.AddComponent<RectTransform>(); // Add RectTransform component
                movableObject.enabled = false; // Disable movement script while exporting

                Debug.Log($"Setting local position {movableObject.transform.localPosition} ::: {movableObjectOriginal.transform.localPosition}");

                movableObject.transform.localPosition = movableObjectOriginal.transform.localPosition;
            }
        }




        // Anchors and pivot are centred before the 1.044 scale and the move to pdfParent's
        // position, so the clone is centred on the capture area.
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.anchorMin = new Vector2(0.5f, 0.5f);
        rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.pivot = new Vector2(0.5f, 0.5f);

        go.transform.localScale *= 1.044f;
        go.transform.position = pdfParent.transform.position;



        byte[] bytes = uiCapture.CaptureScreenshot();



        // The same bytes are written to userPath/pdfName; failures are recorded by SavePDF rather
        // than thrown.
        if (createPdf)
        {
            SavePDF(userPath, name, bytes, pdfName);
        }

        // Destroy only takes effect at the end of the frame, so the clone is deactivated first to
        // keep it out of a capture made later in the same frame, as with the two back-to-back
        // intro captures.
        go.SetActive(false);

        Destroy(go);

        return bytes;

    }




    /// <summary>
    /// Writes a one-page A4 PDF at Path.Combine(userPath, pdfName) from the capture, after
    /// CompressImage has scaled it to at most 2480x3508. The image is sized to the page plus
    /// scalePdfFitValue. Every exception is caught and sets _errorHappenedWhileExporting and a
    /// French message for the modal, so ExportPDFs carries on with later pages.
    /// </summary>
    private void SavePDF(string userPath, string imageName, byte[] bytes, string pdfName)
    {
        try
        {
            Document document = new();
            // Set the page size to A4
            document.SetPageSize(new(_pdfDocumentSize.x, _pdfDocumentSize.y));

            string pdfPath = Path.Combine(userPath, pdfName);
            // Create the PDF writer; the stream is closed even when a later step throws.
            using var stream = new FileStream(pdfPath, FileMode.Create);
            // The writer must be attached before Open; Close on the document finalises the file.
            PdfWriter.GetInstance(document, stream);
            // Open the document
            document.Open();



            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(CompressImage(bytes, _screenSizeA4.x, _screenSizeA4.y, _compressionQuality));
            // Add the image with some padding and scale
            image.ScaleAbsolute(document.PageSize.Width + scalePdfFitValue.x, document.PageSize.Height + scalePdfFitValue.y);
            image.SetAbsolutePosition(System.MathF.Abs(scalePdfFitValue.x / 2), System.MathF.Abs(scalePdfFitValue.x / 2)); // Set margins
            document.Add(image);



            

            // Close the document
            document.Close();
        }
        catch (DirectoryNotFoundException ex)
        {
            Debug.LogError("Directory not found: " + ex.Message);
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
        }
        catch (PathTooLongException ex)
        {
            Debug.LogError("The specified path, file name, or both exceed the system-defined maximum length: " + ex.Message);
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
        }
        catch (IOException ioEx)
        {
            // HResult -2147024784 == HRESULT_FROM_WIN32(ERROR_DISK_FULL)
            // HResult -2147024864 == HRESULT_FROM_WIN32(ERROR_SHARING_VIOLATION)
            if (ioEx.HResult == -2147024784 ||
                (ioEx.Message.IndexOf("disk", StringComparison.OrdinalIgnoreCase) >= 0 &&
                 ioEx.Message.IndexOf("full", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                // Matched either by the disk-full HResult or by a message naming both "disk" and
                // "full".
                _errorMessage = "Not enough disk space to save the PDF.";
                _pdfSaveErrorMessage = "La création du PDF a échoué car le disque dur est plein";
            }
            else if (ioEx.HResult == -2147024864 ||
                     ioEx.Message.IndexOf("sharing violation", StringComparison.OrdinalIgnoreCase) >= 0 ||
                     ioEx.Message.IndexOf("used by another process", StringComparison.OrdinalIgnoreCase) >= 0 ||
                     ioEx.Message.IndexOf("already open", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // A sharing-violation HResult, or any of three message fragments, counts as the
                // file being open elsewhere.
                _errorMessage = "The PDF file is open in another application. Please close it and retry, " + ioEx.Message;
                _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            }
            else
            {
                _errorMessage = "I/O error saving PDF: " + ioEx.Message;
                _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            }
            Debug.LogError(_errorMessage);
            _errorHappenedWhileExporting = true;
        }
        catch (UnauthorizedAccessException unEx)
        {
            Debug.LogError("Access denied (read-only or insufficient permissions): " + unEx.Message);
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "La création du PDF a échoué car le répertoire de sauvegarde est protégé en écriture";

        }
        catch (NotSupportedException nsEx)
        {
            Debug.LogError("Path is in an invalid format: " + nsEx.Message);
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
        }
        catch (Exception e)
        {
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            Debug.LogError("Error combining PDFs: " + e.Message);
        }


    }



    /// <summary>
    /// Renders the screenshot camera at A4size, deactivates the given layout and returns the JPG.
    /// With createPdf it also writes a one-page PDF from that JPG, without passing it through
    /// CompressImage.
    /// </summary>
    private byte[] ExportPDF(string userPath, string imageName, GameObject pdf, string pdfName, bool createPdf = false)
    {
        RenderTexture screenshotRenderTexture = new RenderTexture((int)A4size.x, (int)A4size.y, 24);
        screenshotCamera.targetTexture = screenshotRenderTexture;
        Texture2D screenshotTexture2D = new Texture2D((int)A4size.x, (int)A4size.y, TextureFormat.RGB24, false);
        screenshotCamera.Render();
        RenderTexture.active = screenshotRenderTexture;
        screenshotTexture2D.ReadPixels(new Rect(0, 0, A4size.x, A4size.y), 0, 0);
        screenshotTexture2D.Apply();

        screenshotCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(screenshotRenderTexture);
        pdf.SetActive(false);

        byte[] bytesRef = screenshotTexture2D.EncodeToJPG();

        if (createPdf)
        {
            Document document = new();
            // Set the page size to A4
            document.SetPageSize(new(_pdfDocumentSize.x, _pdfDocumentSize.y));

            string pdfPath = Path.Combine(userPath, pdfName);
            // Create the PDF writer
            PdfWriter.GetInstance(document, new FileStream(pdfPath, FileMode.Create));
            // Open the document
            document.Open();

            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(bytesRef);
            // Add the image with some padding and scale
            image.ScaleAbsolute(document.PageSize.Width + scalePdfFitValue.x, document.PageSize.Height + scalePdfFitValue.y);
            image.SetAbsolutePosition(Mathf.Abs(scalePdfFitValue.x / 2), Mathf.Abs(scalePdfFitValue.x / 2)); // Set margins
            document.Add(image);

            // Close the document
            document.Close();
        }

        return bytesRef;
    }


    /// <summary>
    /// Writes every captured image into DP.pdf in the chosen folder, one image per page in list
    /// order, with a 0.15 s wait per page. It then merges, in this order, the intro (if wanted),
    /// cerfa.pdf (if wanted and present) and DP.pdf into the user's chosen file. Page1.pdf and
    /// DP.pdf are deleted afterwards whether or not the merge succeeded; with no images DP.pdf is
    /// never written.
    /// </summary>
    private IEnumerator ExportCombinedPDf(List<byte[]> bytes, string userPath, string userSaveFilePath)
    {
        string filePath = Path.Combine(userPath, "DP.pdf");

        bool combinedPdfCreated = false;

        if (bytes != null && bytes.Count > 0)
        {
            Document document = new();
            // Set the page size to A4
            document.SetPageSize(new(_pdfDocumentSize.x, _pdfDocumentSize.y));
            // Create the PDF writer; the stream is closed even when a later step throws.
            using FileStream file = new FileStream(filePath, FileMode.Create);
            PdfWriter.GetInstance(document, file);
            // Open the document
            document.Open();

            int bytesCount = bytes.Count;
            int currentByte = 0;

            int index = 0;
            foreach (byte[] item in bytes)
            {
                // NewPage is called only from the second image on, since Open already starts page
                // one.
                if (index > 0)
                {
                    document.NewPage();
                }

                // Add the image
                iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(CompressImage(item, _screenSizeA4.x, _screenSizeA4.y, _compressionQuality));
                // Add the image with some padding and scale
                image.ScaleAbsolute(document.PageSize.Width + scalePdfFitValue.x, document.PageSize.Height + scalePdfFitValue.y);
                image.SetAbsolutePosition(Mathf.Abs(scalePdfFitValue.x / 2), Mathf.Abs(scalePdfFitValue.x / 2)); // Set margins

                document.Add(image);

                currentByte++;
                loadingText.text = $"Génération du PDF... {currentByte}/{bytesCount}";

                yield return new WaitForSeconds(0.15f);

                index++;

            }
            // Close the document
            document.Close();
            // Only a written DP.pdf is added to the merge list.
            combinedPdfCreated = true;

        }

        // Combine with other PDFs
        loadingText.text = "Finalisation... ";
        yield return new WaitForSeconds(0.1f);
        
        string introPdfPath = Path.Combine(userPath, _introPathFileName);
        List<string> paths = new();
        if (toggleIntroPage.isOn)
        {
            paths.Add(introPdfPath);
        }
        if(toggleCerfa.isOn && File.Exists(cerfaPdfSavePath))
        {
            paths.Add(cerfaPdfSavePath);
        }
        if(combinedPdfCreated)
        {
            paths.Add(filePath);
        }


        _finalPdfPath = userSaveFilePath;
        // A failed merge sets the error flag; a successful one keeps an earlier intro save failure.
        CombinePdfs(paths.ToArray(), _finalPdfPath);

        if (File.Exists(introPdfPath))
        {
            File.Delete(introPdfPath);
        }
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// Maintient le ratio et redimensionne si l'image dépasse maxWidth/maxHeight
    /// </summary>
    private byte[] CompressImage(byte[] originalBytes, int maxWidth, int maxHeight, int quality = 70)
    {
        // Decodes the bytes, blits them to a temporary RenderTexture of the scaled size, reads
        // back RGB24 pixels and encodes a JPG at the given quality. The scale is the smaller of
        // the two ratios, capped at 1 so images are never enlarged: 3000x4000 with limits
        // 2480x3508 gives 0.8267 and becomes 2480x3307. Both textures are destroyed and the
        // temporary RenderTexture released before returning.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        tex.LoadImage(originalBytes);

        int originalWidth = tex.width;
        int originalHeight = tex.height;

        float scale = Mathf.Min((float)maxWidth / originalWidth, (float)maxHeight / originalHeight);
        if (scale > 1f) scale = 1f;

        int newWidth = Mathf.RoundToInt(originalWidth * scale);
        int newHeight = Mathf.RoundToInt(originalHeight * scale);

        RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);
        RenderTexture.active = rt;
        Graphics.Blit(tex, rt);

        Texture2D scaledTex = new Texture2D(newWidth, newHeight, TextureFormat.RGB24, false);
        scaledTex.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        scaledTex.Apply();

        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);

        byte[] compressedBytes = scaledTex.EncodeToJPG(quality);

        Destroy(tex);
        Destroy(scaledTex);

        return compressedBytes;
    }



    /// <summary>
    /// Creates outputPdf and appends every page of each existing source, in array order, through
    /// PdfCopy. Null, empty or missing paths are logged and skipped. Returns true once the file is
    /// written; any exception sets the shared error flag and message and returns false.
    /// </summary>
    bool CombinePdfs(string[] sourcePdfs, string outputPdf)
    {
        try
        {
            using (var stream = new FileStream(outputPdf, FileMode.Create))
            {
                var document = new Document();
                document.SetPageSize(new(_pdfDocumentSize.x, _pdfDocumentSize.y));
                var pdfCopy = new PdfCopy(document, stream);
                pdfCopy.SetPageSize(new iTextSharp.text.Rectangle(_pdfDocumentSize.x, _pdfDocumentSize.y));
                document.Open();

                foreach (var path in sourcePdfs)
                {
                    if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    {
                        using var reader = new PdfReader(path);
                        for (int i = 1; i <= reader.NumberOfPages; i++)
                        {
                            // PdfReader page numbers start at 1.
                            var importedPage = pdfCopy.GetImportedPage(reader, i);
                            pdfCopy.AddPage(importedPage);
                        }
                        reader.Close();
                    }
                    else
                    {
                        Debug.LogError($"Source PDF not found: {path}");
                    }
                }
                document.Close();
            }
            return true;

        }
        catch (DirectoryNotFoundException ex)
        {
            Debug.LogError("Directory not found: " + ex.Message);
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            return false;

        }
        catch (PathTooLongException ex)
        {
            Debug.LogError("The specified path, file name, or both exceed the system-defined maximum length: " + ex.Message);
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            return false;

        }
        catch (IOException ioEx)
        {
            // HResult -2147024784 == HRESULT_FROM_WIN32(ERROR_DISK_FULL)
            // HResult -2147024864 == HRESULT_FROM_WIN32(ERROR_SHARING_VIOLATION)
            if (ioEx.HResult == -2147024784 ||
                (ioEx.Message.IndexOf("disk", StringComparison.OrdinalIgnoreCase) >= 0 &&
                 ioEx.Message.IndexOf("full", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                _errorMessage = "Not enough disk space to save the PDF.";
                _pdfSaveErrorMessage = "La création du PDF a échoué car le disque dur est plein";
            }
            else if (ioEx.HResult == -2147024864 ||
                     ioEx.Message.IndexOf("sharing violation", StringComparison.OrdinalIgnoreCase) >= 0 ||
                     ioEx.Message.IndexOf("used by another process", StringComparison.OrdinalIgnoreCase) >= 0 ||
                     ioEx.Message.IndexOf("already open", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                _errorMessage = "The PDF file is open in another application. Please close it and retry, " + ioEx.Message;
                _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            }
            else
            {
                _errorMessage = "I/O error saving PDF: " + ioEx.Message;
                _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            }
            Debug.LogError(_errorMessage);
            _errorHappenedWhileExporting = true;
            return false;
        }
        catch (UnauthorizedAccessException unEx)
        {
            Debug.LogError("Access denied (read-only or insufficient permissions): " + unEx.Message);
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "La création du PDF a échoué car le répertoire de sauvegarde est protégé en écriture";
            return false;

        }
        catch (NotSupportedException nsEx)
        {
            Debug.LogError("Path is in an invalid format: " + nsEx.Message);
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            return false;


        }
        catch (Exception ex)
        {
            _errorHappenedWhileExporting = true;
            _pdfSaveErrorMessage = "L'export du PDF a échoué\n car le document est déjà ouvert";
            Debug.LogError("Error combining PDFs: " + ex.Message);
            return false;
        }
    }





    /// <summary>
    /// Copies every page of inputPdfPath into a new PDF whose pages are newPageSize, scaling each
    /// page uniformly by the smaller ratio and centring it. A 612x792 page placed into 595x842 gets
    /// scale 0.972, becoming 595x770 with offsets 0 and 36.
    /// </summary>
    private void ResizePdfPage(string inputPdfPath, string outputPdfPath, iTextSharp.text.Rectangle newPageSize)
    {
        using (PdfReader reader = new PdfReader(inputPdfPath))
        using (FileStream stream = new FileStream(outputPdfPath, FileMode.Create, FileAccess.Write))
        using (Document document = new Document(newPageSize))
        {
            PdfWriter writer = PdfWriter.GetInstance(document, stream);
            document.Open();

            // Get the content byte from the writer
            PdfContentByte cb = writer.DirectContent;

            // Loop through the pages of the original PDF
            for (int i = 1; i <= reader.NumberOfPages; i++)
            {
                document.NewPage();
                PdfImportedPage page = writer.GetImportedPage(reader, i);

                iTextSharp.text.Rectangle pageSize = reader.GetPageSizeWithRotation(i);
                float scaleX = newPageSize.Width / pageSize.Width;
                float scaleY = newPageSize.Height / pageSize.Height;

                // Using the smaller ratio keeps the whole source page visible without distortion.
                float scale = Mathf.Min(scaleX, scaleY);

                float xOffset = (newPageSize.Width - (pageSize.Width * scale)) / 2;
                float yOffset = (newPageSize.Height - (pageSize.Height * scale)) / 2;

                // Add the page scaled and centered
                cb.AddTemplate(page, scale, 0, 0, scale, xOffset, yOffset);
            }

            document.Close();
        }
    }
}
