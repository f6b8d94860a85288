/*
 * Builds the DP3 tab in code: a page with two sub-pages and a settings panel. The first sub-page
 * holds the header, the top view with its two cut lines, the front and side sections with their
 * ground-level markers, their bottom texts and a scale bar. Pool builds each view, Section adds
 * the TN1 and TN2 markers to a section, and Line adds a cut line to the top view. All three find
 * the view image as child 0 of the root that Pool made. Build ends by wiring everything into
 * Dp3ShapesController.
 */
using RentaRa.Mode2d;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The DP3 tab: the A4 page (a canvas of its own) with the top view and the two sections of the
    /// pool, their bottom texts and the scale bar; the pool, ground level, tab and text inputs.
    /// </summary>
    public static class Dp3Scene
    {
        /// <summary>
        /// Fill colour of the three view images, the same blue as DP2's pool.
        /// </summary>
        static readonly Color Water = new Color(0.6f, 0.76f, 0.85f);

        public static void Build(Transform page)
        {
            var pdf = Kit.RawImage("Dp3Pdf", page, -560, 0, 700, 990);
            pdf.Add<GraphicRaycaster>();
            var first = Kit.Fill("Dp3Page1", pdf.transform);
            // The second sub-page starts hidden; Tab_DpAdditionalPage receives both sub-pages in
            // order.
            var second = Kit.Fill("Dp3Page2", pdf.transform).gameObject;
            second.SetActive(false);
            var header = Kit.Text("Dp3Header", first, 0, 445, 660, 90);
            var top = Pool<TopPoolImage>("Top", first, 230);
            // GetChild(0) is the image Pool created first under its root, so the area label sits
            // at the image centre and the cut lines span the image.
            top.Set("areaText", Kit.Text("TopArea", top.transform.GetChild(0), 0, 0, 150, 24))
                .Set("verticalLine", Line("VerticalLine", top, false)).Set("horizontalLine", Line("HorizontalLine", top, true));
            // Front and side each get a full-size holder with their view at y -150, and their
            // bottom texts share one position at y -465; the controller receives both holders and
            // both texts.
            var frontPdf = Kit.Fill("FrontPdf", first).gameObject;
            var sidePdf = Kit.Fill("SidePdf", first).gameObject;
            var front = Section(Pool<FrontPoolImage>("Front", frontPdf.transform, -150));
            var side = Section(Pool<FrontPoolImage>("Side", sidePdf.transform, -150));
            var frontBottom = Kit.Text("FrontBottomText", first, 0, -465, 660, 50);
            var sideBottom = Kit.Text("SideBottomText", first, 0, -465, 660, 50);
            var scaleBar = Kit.Ui("Dp3ScaleBar", first, -220, -390, 200, 30);
            // As in DP2, the bar's pivot goes to its left edge at x -100 of the 200-wide scale
            // bar, here starting 40 wide under a "1 m" label.
            var bar = Kit.Image("Dp3Bar", scaleBar, -100, 0, 40, 6, Color.black).rectTransform;
            bar.pivot = new Vector2(0, 0.5f);
            Kit.Text("Dp3EchelleText", scaleBar, 0, 15, 200, 20, "1 m");

            var panel = Kit.Image("Dp3Panel", page, 370, 250, 1100, 400, new Color(0.93f, 0.93f, 0.93f)).transform;
            // Local helper: a 160-wide input with its label 30 above it and empty default text.
            TMP_InputField Input(string name, Transform parent, float x, float y, string label, string text = "")
            {
                Kit.Text(name + "Label", parent, x, y + 30, 160, 24, label);
                return Kit.Input(name, parent, x, y, 160, 30, text);
            }
            // The tab texts are found with GetComponentInChildren(true), which also searches
            // inactive children.
            var frontTab = Kit.Button("FrontTab", panel, -300, 160, 300, 40, "Coupe longitudinale");
            var sideTab = Kit.Button("SideTab", panel, 20, 160, 300, 40, "Coupe transversale");
            // The front and side terrain inputs share one position in the panel, each in its own
            // holder; their TN fields default to "0".
            var frontInputs = Kit.Ui("FrontInputs", panel, 0, -40, 1100, 80);
            var sideInputs = Kit.Ui("SideInputs", panel, 0, -40, 1100, 80);
            var textInput = Kit.Input("Dp3BottomTextInput", panel, 0, -140, 1000, 40);
            // Added before the controller so that GetComponent<Tab_DpAdditionalPage> at the end of
            // the wiring finds it.
            page.Add<Tab_DpAdditionalPage>().Set("pages", new[] { first.gameObject, second });
            page.Add<Dp3ShapesController>().Set("tabDP3", page.Add<Tab_DP3>()).Set("headerText", header)
                .Set("topPoolImage", top).Set("frontPoolImage", front).Set("sidePoolImage", side).Set("meterSizeIndicatorRect", bar)
                .Set("frontTab", frontTab).Set("frontText", frontTab.GetComponentInChildren<TMP_Text>(true))
                .Set("sideTab", sideTab).Set("sideText", sideTab.GetComponentInChildren<TMP_Text>(true))
                .Set("lengthIF", Input("Dp3Length", panel, -450, 70, "Longueur (m)")).Set("widthIF", Input("Dp3Width", panel, -270, 70, "Largeur (m)"))
                .Set("depthIF", Input("Dp3Depth", panel, -90, 70, "Profondeur (m)")).Set("surfaceIF", Input("Dp3Area", panel, 90, 70, "Surface (m2)"))
                .Set("frontTerrainInputsHolder", frontInputs.gameObject).Set("frontPdfHolder", frontPdf).Set("frontBottomText", frontBottom)
                .Set("frontTn1IF", Input("FrontTn1", frontInputs, -450, 0, "TN1 (cm)", "0")).Set("frontTn2IF", Input("FrontTn2", frontInputs, -270, 0, "TN2 (cm)", "0"))
                .Set("sideTerrainInputsHolder", sideInputs.gameObject).Set("sidePdfHolder", sidePdf).Set("sideBottomText", sideBottom)
                .Set("sideTn1IF", Input("SideTn1", sideInputs, -450, 0, "TN1 (cm)", "0")).Set("sideTn2IF", Input("SideTn2", sideInputs, -270, 0, "TN2 (cm)", "0"))
                .Set("dP3_SectionTextInputHolder", textInput.Add<DP3_SectionTextInputHolder>().Set("bottomTextInput", textInput)
                    .Set("frontBottomText", frontBottom).Set("sideBottomText", sideBottom))
                .Set("tab_DpAdditionalPage", page.GetComponent<Tab_DpAdditionalPage>())
                .Set("echelleToggle", Kit.Toggle("Dp3EchelleToggle", panel, 300, 70, 30, 30)).Set("echelleSizeObject", scaleBar.gameObject);
        }

        // A view: its image (named NAME + "PoolImage", top centre at y), its length label above and its second label at its right.
        static T Pool<T>(string name, Transform parent, float y) where T : PoolImage
        {
            // Root and image are both 316 by 200.
            var root = Kit.Ui(name + "Pool", parent, 0, y, 316, 200);
            var image = Kit.Image(name + "PoolImage", root, 0, 100, 316, 200, Water);
            // With the pivot on the top edge, a change of height keeps the image's top fixed and
            // moves only its bottom.
            image.rectTransform.pivot = new Vector2(0.5f, 1);
            image.rectTransform.anchoredPosition = new Vector2(0, 100);
            // Both labels are TextMeshProUGUI children of the image, so they move with it.
            return root.Add<T>().Set("poolImage", image).Set("poolImageRect", image.rectTransform)
                .Set("lengthText", Kit.Ui(name + "Length", image.transform, 0, 24, 100, 20, 0.5f, 1).Add<TextMeshProUGUI>())
                .Set("widthText", Kit.Ui(name + "Width", image.transform, 105, 0, 100, 20, 1, 0.5f).Add<TextMeshProUGUI>());
        }

        // A section's ground levels TN1 (left) and TN2 (right): a marker on the image's top edge and its label.
        static FrontPoolImage Section(FrontPoolImage pool)
        {
            // Child 0 is the image Pool added first.
            var image = pool.transform.GetChild(0);
            foreach (var (tn, side) in new[] { ("Tn1", 0), ("Tn2", 1) })
            {
                // Names come from the view's GameObject: FrontPool with Tn1 gives FrontTn1, so the
                // marker is FrontTn1Marker.
                string name = pool.name.Replace("Pool", tn);
                // side is passed as the marker's horizontal anchor value and also picks the sign
                // of x: TN1 gets 0 and x -60, TN2 gets 1 and x 60. Both markers are 60 by 2 at the
                // image's top.
                var marker = Kit.Ui(name + "Marker", image, side == 0 ? -60 : 60, 2, 60, 2, side, 1);
                marker.Add<Image>().color = Color.black;
                // The Set names are tn with a lowercase first letter: tn1RectTransform and
                // tn1Text, then tn2RectTransform and tn2Text.
                pool.Set(char.ToLower(tn[0]) + tn.Substring(1) + "RectTransform", marker)
                    .Set(char.ToLower(tn[0]) + tn.Substring(1) + "Text", Kit.Text(name + "Text", marker, 0, 12, 60, 20));
            }
            return pool;
        }

        // The top view's cut line of one section, across the image's middle.
        static GameObject Line(string name, Component pool, bool horizontal)
        {
            var line = Kit.Fill(name, pool.transform.GetChild(0));
            // A horizontal line stretches across the image's width at half height. sizeDelta (20,
            // 2) makes it 20 longer than the image, 10 past each side, and 2 thick: 336 long for
            // the 316-wide view. The vertical line is the same turned upright.
            line.anchorMin = horizontal ? new Vector2(0, 0.5f) : new Vector2(0.5f, 0);
            line.anchorMax = horizontal ? new Vector2(1, 0.5f) : new Vector2(0.5f, 1);
            line.sizeDelta = horizontal ? new Vector2(20, 2) : new Vector2(2, 20);
            line.Add<Image>().color = Color.red;
            return line.gameObject;
        }
    }
}
