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
            MontageScene.Build().SetActive(screen == "montage");
            Mode2dScene.Build().SetActive(screen == "mode2d");
        }
    }
}
