using RentaRa.Managers;
using RentaRa.UI;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The montage's interaction menu, configuration menu and modals (info, confirm or cancel).
    /// </summary>
    public static class MontageInteractionScene
    {
        public static void Build(GameObject root, Transform canvas, CanvasMontage canvasMontage)
        {
            var pergola = Kit.Fill("PergolaDesigner", canvas).Add<PergolaDesigner>();
            pergola.gameObject.SetActive(false);
            canvasMontage.Set("interactionMenu", InteractionMenu(canvas))
                .Set("configurationMenu", ConfigurationMenu(canvas))
                .Set("pergolaDesigner", pergola);
            Modals(root.transform);
        }

        static CanvasGroup Group(Component c)
        {
            var g = c.Add<CanvasGroup>();
            g.alpha = 0;
            g.interactable = false;
            return g;
        }

        /// <summary>Slides in from the left edge: new, replace, clone, unselect, lock, reset, delete.</summary>
        static InteractionMenu InteractionMenu(Transform canvas)
        {
            var rt = Kit.Ui("InteractionMenu", canvas, -220, 0, 220, 7 * 55, 0, 0.5f);
            rt.Add<Image>().color = new Color(0.15f, 0.15f, 0.2f);
            rt.localScale = Vector3.zero;
            // Under the library, which opens over it.
            rt.SetAsFirstSibling();
            rt.Add<VerticalLayoutGroup>().childForceExpandHeight = false;
            Button B(string name, string label) => Kit.Button(name, rt, 0, 0, 220, 55, label);
            var menu = rt.Add<InteractionMenu>()
                .Set("canvasGroup", Group(rt))
                .Set("rectTransform", rt)
                .Set("uISettings", MontageScene.Settings)
                .Set("newButton", B("NewButton", "Nouveau"))
                .Set("replaceButton", B("ReplaceButton", "Remplacer"))
                .Set("cloneButton", B("CloneButton", "Cloner"))
                .Set("unSelectButton", B("UnselectButton", "Désélectionner"));
            var lockButton = B("LockButton", "");
            return menu.Set("lockUnlockButton", lockButton)
                .Set("lockUnlockText", lockButton.GetComponentInChildren<TMP_Text>())
                .Set("resetButton", B("ResetButton", "Réinitialiser"))
                .Set("deleteButton", B("DeleteButton", "Supprimer"));
        }

        /// <summary>Top right: a folding column with a button a module type.</summary>
        static ConfigurationMenu ConfigurationMenu(Transform canvas)
        {
            var rt = Kit.Ui("ConfigurationMenu", canvas, 0, 0, 250, 1080, 1, 1);
            rt.Add<VerticalLayoutGroup>().childForceExpandHeight = false;
            var side = Kit.Ui("ConfigurationSideMenu", rt, 0, 0, 250, 0);
            side.Add<RectMask2D>();
            var layout = side.Add<LayoutElement>();
            layout.preferredHeight = 0;
            var holder = Kit.Fill("Modules", side);
            holder.Add<VerticalLayoutGroup>().childForceExpandHeight = false;
            var sideMenu = side.Add<ConfigurationSideMenu>()
                .Set("canvasGroup", Group(holder))
                .Set("layoutElement", layout)
                .Set("settings", MontageScene.Settings)
                .Set("buttonsHolder", holder.transform);
            return rt.Add<ConfigurationMenu>()
                .Set("configurationSideMenu", sideMenu)
                .Set("moduleButtonPrefab", Kit.Prefab(Kit.Button("ModuleButton", null, 0, 0, 250, 50, "")));
        }

        /// <summary>On their own canvas above the montage, each over a screen-wide shade.</summary>
        static void Modals(Transform root)
        {
            var canvas = Kit.Canvas("ModalsCanvas", root, RenderMode.ScreenSpaceOverlay, null, 10).transform;
            var info = Modal("InfoModal", canvas, out var infoTitle, out var infoMessage);
            Close(Kit.Button("OkButton", info.transform.GetChild(0), 0, -100, 200, 50, "OK"), info);
            var confirm = Modal("ConfirmModal", canvas, out var confirmTitle, out var confirmMessage);
            Close(Kit.Button("CancelButton", confirm.transform.GetChild(0), 120, -100, 200, 50, "Annuler"), confirm);
            canvas.Add<ModalsManager>()
                .Set("infoModal", info)
                .Set("infoTitleText", infoTitle)
                .Set("infoMessageText", infoMessage)
                .Set("confirmCancelModal", confirm)
                .Set("confirmTitleText", confirmTitle)
                .Set("confirmMessageText", confirmMessage)
                .Set("confirmButton", Kit.Button("ConfirmButton", confirm.transform.GetChild(0), -120, -100, 200, 50, "Confirmer"));
        }

        static ModalBase Modal(string name, Transform canvas, out TMP_Text title, out TMP_Text message)
        {
            var shade = Kit.Fill(name, canvas);
            shade.Add<Image>().color = new Color(0, 0, 0, 0.5f);
            var box = Kit.Image("Box", shade, 0, 0, 600, 300, new Color(0.15f, 0.15f, 0.2f)).transform;
            title = Kit.Text("Title", box, 0, 100, 560, 50);
            message = Kit.Text("Message", box, 0, 20, 560, 100);
            shade.gameObject.SetActive(false);
            return shade.Add<ModalBase>();
        }

        // The scene wires the button to the modal's Close.
        static void Close(Button button, ModalBase modal) => EngineHost.AddPersistentListener(button.onClick, modal, "Close");
    }
}
