using System.Linq;
using RentaRa.Managers;
using RentaRa.UI;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The montage's right menu (File, Photo, Retouching, Atmosphere), the slider panel, the eraser's
    /// tools, the header notification, the photo library modal, and the scene parts they act on:
    /// the background photo and its mask, the sun, the lamps, the grid, the gyroscope camera.
    /// </summary>
    public static class MontageMenusScene
    {
        public static void Build(GameObject root)
        {
            var manager = root.GetComponent<MontageManager>();
            var canvas = manager.CanvasMontage.transform;
            var buttons = canvas.Find("ButtonsHolder").gameObject;
            var cam = root.GetComponentInChildren<Camera>();
            cam.gameObject.AddComponent<GyroControl>();
            cam.gameObject.AddComponent<Screenshot>();

            // The photo on the camera's far plane, under the objects; nothing on it takes clicks.
            var photoCanvas = Kit.Go("PhotoCanvas", root.transform).AddComponent<Canvas>();
            photoCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            photoCanvas.worldCamera = cam;
            var background = Kit.RawImage("Background", photoCanvas.transform, 0, 0, 1920, 1080);
            var mask = Kit.Fill("EraserMask", background.transform).Add<RawImage>();
            background.raycastTarget = mask.raycastTarget = false;
            root.GetComponent<MontageController>().Set("background", background);

            var sun = Kit.Go("Sun", root.transform).AddComponent<Light>();
            var lamps = Kit.Go("Lamps", root.transform).transform;
            for (int i = 0; i < 2; i++) Kit.Go("Lamp" + (i + 1), lamps).AddComponent<Light>().transform.localPosition = new Vector3(i * 6 - 3, 0.5f, 5);
            var marker = Kit.Go("OrientationMarker", root.transform);
            marker.SetActive(false);
            root.AddComponent<LightConfiguration>().Set("sun", sun).Set("orientationMarker", marker);
            manager.gridControl = root.AddComponent<GridControl>().Set("grid", Kit.Go("Grid", root.transform));
            root.AddComponent<SceneControl>();

            manager.CanvasMontage
                .Set("rightMenuHolderMontage", RightMenu(canvas, buttons.transform))
                .Set("objectManipulationPanel", Panel(canvas, buttons));
            var tools = Kit.Ui("EraserTools", canvas, 0, 40, 300, 80, 0.5f, 0);
            tools.gameObject.SetActive(false);
            root.AddComponent<GUISubTools>()
                .Set("mask", mask)
                .Set("toolsPanel", tools.gameObject)
                .Set("doneButton", Kit.Button("EraserDone", tools, 0, 0, 300, 80, "Terminer"))
                .Set("mainButtons", buttons);
            Header(canvas);
            Kit.Find<ModalsManager>().Set("pickLibraryPhotoModal", PhotoLibrary(canvas));
        }

        /// <summary>Menu (a main button) and the column it shows at the right: each button followed by its folding side menu.</summary>
        static RightMenuHolderMontage RightMenu(Transform canvas, Transform buttons)
        {
            var open = Kit.Button("MenuButton", buttons, -20, -20, 200, 60, "Menu");
            var corner = (RectTransform)open.transform;
            corner.anchorMin = corner.anchorMax = corner.pivot = Vector2.one;
            var rt = Kit.Ui("RightMenu", canvas, -10, -240, 220, 800, 1, 1);
            rt.Add<VerticalLayoutGroup>().childForceExpandHeight = false;
            var group = rt.Add<CanvasGroup>();
            group.alpha = 0;
            group.interactable = group.blocksRaycasts = false;
            var file = Menu<SideMenuFile>(rt, "Fichier", ("SaveMontage", "Enregistrer"), ("LoadMontage", "Charger"), ("ImportMontage", "Importer"),
                ("ExportMontage", "Exporter"), ("SendMontage", "Envoyer"), ("ExportDp", "Export DP"), ("SavePicture", "Enregistrer l'image"), ("SendPicture", "Envoyer l'image"));
            Link(file, "saveButton", "SaveMontage", "loadButton", "LoadMontage", "importSimulationButton", "ImportMontage", "exportSimulationButton", "ExportMontage",
                "sendSimulationButton", "SendMontage", "exportDpButton", "ExportDp", "savePictureButton", "SavePicture", "sendPictureButton", "SendPicture");
            var photo = Menu<SideMenuPhoto>(rt, "Photo", ("LoadPhoto", "Charger"), ("PhotoLibrary", "Bibliothèque"), ("Rotate90", "Pivoter 90°"));
            var retouching = Menu<SideMenuRetouching>(rt, "Retouche", ("Hide", "Masquer"), ("Unhide", "Démasquer"), ("ResetMask", "Réinitialiser"));
            var atmosphere = Menu<SideMenuAtmosphere>(rt, "Ambiance", ("Time", "Heure"), ("Orientation", "Orientation"),
                ("Luminosity", "Luminosité"), ("LightPower", "Puissance"), ("DayNight", "Jour / nuit"));
            Link(photo, "loadButton", "LoadPhoto", "libraryButton", "PhotoLibrary", "pivot90Button", "Rotate90");
            Link(retouching, "hideButton", "Hide", "unHideButton", "Unhide", "resetRetouchingButton", "ResetMask");
            Link(atmosphere, "timeButton", "Time", "orientationButton", "Orientation", "luminostyButton", "Luminosity",
                "lightPowerButton", "LightPower", "dayNightButton", "DayNight");
            var day = Icon("Day");
            var icon = Kit.Image("DayNightIcon", atmosphere.transform.Find("Holder/DayNight"), 90, 0, 30, 30);
            icon.raycastTarget = false;
            icon.sprite = day;
            atmosphere.Set("dayNightImage", icon).Set("dayIcon", day).Set("nightIcon", Icon("Night")).Set("dayNightIcon", Icon("ModelsNightOnly"));
            return rt.Add<RightMenuHolderMontage>()
                .Set("canvasGroup", group)
                .Set("openButton", open)
                .Set("menuButtons", new[] { "FileButton", "PhotoButton", "RetouchingButton", "AtmosphereButton" }.Select(n => rt.Find(n).GetComponent<Button>()).ToArray())
                .Set("sideMenus", new SideMenu[] { file, photo, retouching, atmosphere });
        }

        /// <summary>A right menu button and, under it, its side menu folded to no height.</summary>
        static T Menu<T>(Transform column, string label, params (string name, string label)[] items) where T : SideMenu
        {
            var name = typeof(T).Name.Substring(8);
            Kit.Button(name + "Button", column, 0, 0, 220, 60, label);
            var rt = Kit.Ui(name + "Menu", column, 0, 0, 220, 0);
            rt.Add<RectMask2D>();
            var layout = rt.Add<LayoutElement>();
            layout.preferredHeight = 0;
            var holder = Kit.Fill("Holder", rt);
            holder.Add<VerticalLayoutGroup>().childForceExpandHeight = false;
            foreach (var item in items) Kit.Button(item.name, holder, 0, 0, 220, 50, item.label);
            var group = holder.Add<CanvasGroup>();
            group.alpha = 0;
            group.interactable = false;
            return rt.Add<T>().Set("canvasGroup", group).Set("layoutElement", layout).Set("settings", MontageScene.Settings);
        }

        // Sets each named button field from the button of that name in the menu.
        static void Link(SideMenu menu, params string[] fieldsAndNames)
        {
            for (int i = 0; i < fieldsAndNames.Length; i += 2)
                menu.Set(fieldsAndNames[i], menu.transform.Find("Holder/" + fieldsAndNames[i + 1]).GetComponent<Button>());
        }

        // A blank icon named after its mode.
        static Sprite Icon(string name)
        {
            var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        /// <summary>The slider panel at the bottom: a title, three sliders (title, slider, value) and OK.</summary>
        static ObjectManipulationPanel Panel(Transform canvas, GameObject buttons)
        {
            var rt = Kit.Ui("ManipulationPanel", canvas, 0, 20, 800, 300, 0.5f, 0);
            rt.Add<Image>().color = new Color(0.15f, 0.15f, 0.2f);
            var panel = rt.Add<ObjectManipulationPanel>()
                .Set("titleText", Kit.Text("Title", rt, 0, 120, 760, 40))
                .Set("closeButton", Kit.Button("PanelClose", rt, 330, 120, 100, 40, "OK"))
                .Set("mainButtons", buttons);
            for (int i = 1; i <= 3; i++)
            {
                var row = Kit.Ui("Slider" + i, rt, 0, 130 - 70 * i, 760, 50);
                row.Add<SliderController>()
                    .Set("slider", Kit.Slider("Slider", row, 0, 0, 460, 30))
                    .Set("titleText", Kit.Text("Title", row, -310, 0, 140, 50))
                    .Set("valueText", Kit.Text("Value", row, 310, 0, 140, 50));
                panel.Set("sliderController" + i, row.GetComponent<SliderController>());
            }
            rt.gameObject.SetActive(false);
            return panel;
        }

        /// <summary>The banner above the top edge, faded out.</summary>
        static void Header(Transform canvas)
        {
            var rt = Kit.Ui("HeaderNotification", canvas, 0, 60, 800, 60, 0.5f, 1);
            rt.Add<Image>().color = new Color(0.15f, 0.15f, 0.2f);
            var group = rt.Add<CanvasGroup>();
            group.alpha = 0;
            rt.Add<HeaderNotification>()
                .Set("uISettings", MontageScene.Settings)
                .Set("rectTransform", rt)
                .Set("canvasGroup", group)
                .Set("text", Kit.Text("Text", rt, 0, 0, 780, 60));
        }

        /// <summary>The library modal: a grid of photo buttons (picture and name) and Fermer.</summary>
        static PickLibraryPhotoModal PhotoLibrary(Transform canvas)
        {
            var rt = Kit.Ui("PhotoLibraryModal", canvas, 0, 0, 800, 500);
            rt.Add<Image>().color = new Color(0.15f, 0.15f, 0.2f);
            var content = Kit.Fill("Photos", rt, 20, 80, 20, 20);
            content.Add<GridLayoutGroup>().cellSize = new Vector2(180, 160);
            var item = Kit.Button("PhotoItem", null, 0, 0, 180, 160);
            Kit.RawImage("Picture", item.transform, 0, 15, 170, 120).raycastTarget = false;
            Kit.Text("Name", item.transform, 0, -65, 170, 30);
            var modal = rt.Add<PickLibraryPhotoModal>()
                .Set("content", content)
                .Set("itemPrefab", Kit.Prefab(item))
                .Set("closeButton", Kit.Button("ModalClose", rt, 0, -210, 200, 50, "Fermer"));
            rt.gameObject.SetActive(false);
            return modal;
        }
    }
}
