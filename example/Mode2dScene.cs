using UnityEngine;

namespace Example
{
    /// <summary>Mode 2D: its orthographic camera and the canvas that holds the pages' tabs.</summary>
    public static class Mode2dScene
    {
        public static GameObject Build()
        {
            var root = Kit.Go("Mode2D");
            root.transform.localPosition = new Vector3(0, 0, -2000);
            var cam = Kit.Go("Mode2DCamera", root.transform).AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 540;
            cam.backgroundColor = Color.white;
            Kit.Canvas("Mode2DCanvas", root.transform, RenderMode.ScreenSpaceCamera, cam);
            return root;
        }
    }
}
