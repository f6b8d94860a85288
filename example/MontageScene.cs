using UnityEngine;

namespace Example
{
    /// <summary>The montage: its camera and canvas.</summary>
    public static class MontageScene
    {
        public static GameObject Build()
        {
            var root = Kit.Go("Montage");
            var cam = Kit.Go("MainCamera", root.transform).AddComponent<Camera>();
            cam.tag = "MainCamera";
            cam.transform.localPosition = new Vector3(0, 1.6f, -10);
            Kit.Canvas("MontageCanvas", root.transform, RenderMode.ScreenSpaceOverlay);
            return root;
        }
    }
}
