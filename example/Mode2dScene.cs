using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Mode 2D: its orthographic camera and the canvas that holds the pages' tabs. Tab 0 is the
    /// geolocation map (the DP0 button of DP2 goes there), tab 2 the DP2 site plan.
    /// </summary>
    public static class Mode2dScene
    {
        public static GameObject Build()
        {
            var root = Kit.Go("Mode2D");
            root.AddComponent<ExportDPManager>();
            root.transform.localPosition = new Vector3(0, 0, -2000);
            var cam = Kit.Go("Mode2DCamera", root.transform).AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 540;
            cam.backgroundColor = Color.white;
            var canvas = Kit.Canvas("Mode2DCanvas", root.transform, RenderMode.ScreenSpaceCamera, cam);
            var tabBar = Kit.Ui("TabBar", canvas.transform, 0, 0, 1920, 50, 0.5f, 1f);
            string[] tabs = { "DP0", "DP1", "DP2", "DP3" };
            var buttons = new Button[tabs.Length];
            var pages = new GameObject[tabs.Length];
            for (int i = 0; i < tabs.Length; i++)
            {
                buttons[i] = Kit.Button("Tab" + tabs[i], tabBar, -840 + 170 * i, 0, 160, 40, tabs[i]);
                pages[i] = Kit.Fill("Page" + tabs[i], canvas.transform, 0, 0, 0, 50).gameObject;
                pages[i].SetActive(i == 0);
            }
            Kit.Button("QuitMode2D", tabBar, 880, 0, 120, 40, "Quitter").Add<QuitButtonController>();
            var mapCanvas = canvas.Add<Mode2D_mapCanvas>().Set("tabButtons", buttons).Set("tabPages", pages);
            var geo = GeoScene.Build(pages[0].transform);
            Dp2Scene.Build(pages[2].transform, cam, geo, mapCanvas);
            Dp3Scene.Build(pages[3].transform);
            ExportScene.Build(canvas.transform, tabBar, mapCanvas);
            return root;
        }
    }
}
