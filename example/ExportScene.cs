/*
 * Builds the export part of the scene: a tab-bar button, a hidden capture canvas with an
 * orthographic camera and hidden export-only pages. It also adds the export popup, a loading
 * overlay and an info box, all wired into ExportDPController. It reaches the DP2 page, the DP3
 * page and TabBar by path under tabs, so those must already be built there under these names. The
 * popup's ten toggles, their labels and the controller's toggle fields are parallel arrays matched
 * by index.
 */
using System.Linq;
using RentaRa.Mode2d;
using RentaRa.UI;
using RentaRa.UI.Montage;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The export: the tab bar's button that opens the export panel from any tab (page toggles, client name, cerfa number, the single-file and
    /// one-file-a-page actions), the capture canvas and camera, the pages only exported (intro, DP1, DP6 to DP8, kept
    /// hidden), the loading screen and the info box. DP2 and DP3 export their tabs' pages.
    /// </summary>
    public static class ExportScene
    {
        public static void Build(Transform tabs, Transform tabBar, Mode2D_mapCanvas mapCanvas)
        {
            // The export page is a full-size child of tabs; only the Exporter button goes on the
            // tab bar, 160 wide at x -160.
            var page = Kit.Fill("Export", tabs);
            var exporter = Kit.Button("ExportDP", tabBar, -160, 0, 160, 40, "Exporter");

            // The capture canvas (shown while exporting): the page clones sit on PdfParent, framed by the camera.
            var capture = Kit.Fill("CaptureCanvas", page);
            capture.Add<Canvas>();
            var pdfParent = Kit.Ui("PdfParent", capture, 0, 0, 700, 990);
            // The camera sits at local z -100, orthographic and clearing to white; UICapture
            // receives it, and the whole capture canvas starts inactive.
            var camera = Kit.Go("CaptureCamera", capture).AddComponent<Camera>();
            camera.transform.localPosition = new Vector3(0, 0, -100);
            camera.orthographic = true;
            camera.backgroundColor = Color.white;
            var uiCapture = capture.Add<UICapture>().Set("captureCamera", camera);
            capture.gameObject.SetActive(false);

            // Export-only pages are 700 by 990 like the tab pages and stay under an inactive
            // parent.
            var pages = Kit.Ui("ExportPages", page, 0, 0, 700, 990);
            pages.gameObject.SetActive(false);
            // Local helper: a page titled in a header at y 445, the same place as the DP2 and DP3
            // headers.
            RawImage Pdf(string name, string title)
            {
                var pdf = Kit.RawImage(name, pages, 0, 0, 700, 990);
                Kit.Text(name + "Header", pdf.transform, 0, 445, 660, 90, title);
                return pdf;
            }
            var dp1 = Pdf("Dp1Pdf", "DP1 - Plan de situation");
            // DPViergePage receives the items listed for it; for DP1 that is a single red marker.
            dp1.Add<DPViergePage>().Set("items", new[] { Kit.Image("Dp1Marker", dp1.transform, 0, 0, 20, 20, Color.red).gameObject });
            var dp6 = Pdf("Dp6Pdf", "DP6 - Insertion graphique");
            // DP6 gets three full-size sub-pages, Dp6Page1 to Dp6Page3, with page2Enabled set.
            var dp6Pages = Enumerable.Range(1, 3).Select(i => Kit.Fill("Dp6Page" + i, dp6.transform).gameObject).ToArray();
            dp6.Add<PdfAdditionalPagesHolder>().Set("pages", dp6Pages).Set("page2Enabled", true);
            // The blank DP2 keeps the map, header and scale bar.
            var dp2 = tabs.Find("PageDP2/Pdf");
            // Transform.Find returns null for a missing path, so DP2 must already be built as
            // PageDP2 with its Pdf page and PdfInnerRect.
            var inner = dp2.Find("PdfInnerRect");
            // The five names are the four spawn parents and the pool that DP2 created under
            // PdfInnerRect.
            dp2.Add<DPViergePage>().Set("items", new[] { "Shapes", "Texts", "PointsOfView", "Arrows", "Pool" }.Select(n => inner.Find(n).gameObject).ToArray());

            var popup = Kit.Image("ExportPopup", page, 0, 0, 900, 760, new Color(0.93f, 0.93f, 0.93f));
            Kit.Text("ExportPopupTitle", popup.transform, 0, 340, 800, 40, "Exporter le dossier DP");
            var close = Kit.Button("ExportPopupClose", popup.transform, 420, 350, 40, 40, "x");
            Kit.Text("ClientNameLabel", popup.transform, -250, 270, 300, 30, "Nom du client");
            var name = Kit.Input("ClientName", popup.transform, 150, 270, 400, 36);
            // Index i pairs labels[i], names[i] and later fields[i]; each array has ten entries.
            string[] labels = { "DP1 Plan de situation", "DP2 Plan de masse", "DP3 Plan en coupe", "DP6 Insertion graphique",
                "DP7 Photo proche", "DP8 Photo lointaine", "DP1 vierge", "DP2 vierge", "Cerfa", "Page de garde" };
            string[] names = { "DP1", "DP2", "DP3", "DP6", "DP7", "DP8", "DP1Vierge", "DP2Vierge", "Cerfa", "Intro" };
            var toggles = new Toggle[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // The first six toggles form a column at x -380 and the other four a column at x
                // 40, each row 60 lower from y 190. Index 7 (DP2Vierge) sits at (40, 130).
                float x = i < 6 ? -380 : 40, y = 190 - 60 * (i < 6 ? i : i - 6);
                // Toggles start on except indexes 6 and 7, the two blank pages.
                toggles[i] = Kit.Toggle("Toggle" + names[i], popup.transform, x, y, 30, 30, i < 6 || i > 7);
                Kit.Text(names[i] + "Label", popup.transform, x + 160, y, 260, 30, labels[i]);
            }
            var cerfaNumber = Kit.Text("CerfaNumber", popup.transform, 320, 70, 200, 30);
            var single = Kit.Button("ExportSingle", popup.transform, -200, -320, 340, 50, "Un seul PDF");
            // The spinner is a hidden child of the single-PDF button; LoadingButton receives both.
            var spinner = Kit.Image("ExportSingleLoading", single.transform, 150, 0, 30, 30, Color.gray).gameObject;
            spinner.SetActive(false);
            var separate = Kit.Button("ExportSeparate", popup.transform, 200, -320, 340, 50, "Un PDF par page");
            var modal = popup.Add<ExportDPModal>().Set("inputField", name)
                .Set("loadingButton", single.Add<LoadingButton>().Set("button", single).Set("loadingIcon", spinner));
            // The close button calls the modal's Close through a persistent listener.
            EngineHost.AddPersistentListener(close.onClick, modal, "Close");
            popup.gameObject.SetActive(false);

            // The loading overlay is its own canvas with overrideSorting and sortingOrder 10, so
            // it draws above canvases of lower order. Its raycaster and 60% black full-size
            // background take the clicks beneath it.
            var loading = Kit.Fill("LoadingCanvas", page);
            var loadingCanvas = loading.Add<Canvas>();
            loadingCanvas.overrideSorting = true;
            loadingCanvas.sortingOrder = 10;
            loading.Add<GraphicRaycaster>();
            Kit.Fill("LoadingBackground", loading).Add<Image>().color = new Color(0, 0, 0, 0.6f);
            var loadingText = Kit.Text("LoadingText", loading, 0, 0, 800, 60);
            loading.gameObject.SetActive(false);

            // The info box starts hidden; it has a title, a message, a red error icon and an OK
            // button.
            var info = Kit.Image("InfoBox", page, 0, 0, 700, 320);
            var infoClose = Kit.Button("InfoClose", info.transform, 0, -110, 200, 50, "OK");
            var infoBox = info.Add<InfoBoxModal>().Set("titleText", Kit.Text("InfoTitle", info.transform, 0, 120, 600, 40))
                .Set("messageText", Kit.Text("InfoMessage", info.transform, 0, 20, 600, 120))
                .Set("errorIcon", Kit.Image("InfoError", info.transform, -300, 120, 40, 40, Color.red).gameObject).Set("closeButton", infoClose);
            info.gameObject.SetActive(false);

            // The intro, DP7 and DP8 pages are created by Pdf inside this chain, so they also land
            // under ExportPages. dp3ShapesController is the one Dp3Scene put on PageDP3, and
            // ButtonControllerDP is added to TabBar here.
            var controller = page.Add<ExportDPController>().Set("loadingCanvas", loading.gameObject).Set("loadingText", loadingText)
                .Set("uiCapture", uiCapture).Set("screenshotCamera", camera).Set("pdfParent", pdfParent.gameObject)
                .Set("pdfScreenShootCanvas", capture.gameObject).Set("userInfo", name.Add<UserInfo>().Set("clientNameInput", name))
                .Set("dp3ShapesController", tabs.Find("PageDP3").GetComponent<Dp3ShapesController>()).Set("infoBoxModal", infoBox)
                .Set("mode2DMapCanvas", mapCanvas).Set("buttonControllerDP", tabs.Find("TabBar").Add<ButtonControllerDP>())
                .Set("popUp", modal).Set("nameInputfield", name).Set("cerfaNumberText", cerfaNumber)
                .Set("pdfIntro", Pdf("IntroPdf", "Déclaration préalable de travaux").gameObject).Set("pdf1", dp1.gameObject).Set("pdf2", dp2.gameObject)
                .Set("pdf3", tabs.Find("PageDP3/Dp3Pdf").gameObject).Set("pdf6", dp6.gameObject)
                .Set("pdf7", Pdf("Dp7Pdf", "DP7 - Photo proche").gameObject).Set("pdf8", Pdf("Dp8Pdf", "DP8 - Photo lointaine").gameObject)
                .Set("exporterDpButtons", new[] { exporter }).Set("exportMultipleActionButton", separate).Set("exportUniqueActionButton", single);
            // Same order as names, so toggles[i] lands in fields[i]; for example ToggleIntro goes
            // to toggleIntroPage.
            string[] fields = { "toggleDP1", "toggleDP2", "toggleDP3", "toggleDP6", "toggleDP7", "toggleDP8", "toggleDP1Vierge", "toggleDP2Vierge", "toggleCerfa", "toggleIntroPage" };
            for (int i = 0; i < fields.Length; i++) controller.Set(fields[i], toggles[i]);
        }
    }
}
