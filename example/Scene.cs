using RentaRa.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// The scene the program runs in, written in code: the global objects, the montage and Mode 2D.
    /// Each part is built by its own class; only the screen opened first is active.
    /// </summary>
    public static class Scene
    {
        public static void Build(string screen)
        {
            var app = Kit.Go("App");
            app.AddComponent<AppSettingsLoader>();
            app.AddComponent<MemoryController>();
            Kit.Go("EventSystem").AddComponent<EventSystem>();
            var montage = MontageScene.Build();
            var mode2d = Mode2dScene.Build();
            // Export DP opens Mode 2D on its first tab; its quit button comes back.
            montage.GetComponent<MontageController>().Set("mode2D", mode2d).Set("mode2DMapCanvas", mode2d.GetComponentInChildren<Mode2D_mapCanvas>());
            mode2d.GetComponentInChildren<QuitButtonController>().Set("mode2D", mode2d).Set("montage", montage);
            MontageFilesScene.Build(montage);
            montage.SetActive(screen == "montage");
            mode2d.SetActive(screen == "mode2d");
        }
    }
}
