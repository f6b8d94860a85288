using RentaRa.Managers;
using RentaRa.Mode2d;
using RentaRa.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Montage files: the explorer modal (a name to save under, or the list of saved montages to
    /// load) and the links of the save to the Mode 2D pages.
    /// </summary>
    public static class MontageFilesScene
    {
        public static void Build(GameObject montage)
        {
            var saveLoad = Kit.Find<SaveLoadDP2>().Set("tabDP2", Kit.Find<Tab_DP2>()).Set("dp3ShapesController", Kit.Find<Dp3ShapesController>());
            montage.GetComponent<MontageController>().Set("saveLoadDP2", saveLoad);

            var modals = Kit.Find<ModalsManager>();
            var shade = Kit.Fill("ExplorerModal", modals.transform);
            shade.Add<Image>().color = new Color(0, 0, 0, 0.5f);
            var box = Kit.Image("ExplorerBox", shade, 0, 0, 600, 500, new Color(0.15f, 0.15f, 0.2f)).transform;
            var save = Kit.Ui("ExplorerSavePanel", box, 0, 100, 560, 120);
            var list = Kit.Fill("ExplorerList", box, 20, 80, 20, 20);
            list.Add<VerticalLayoutGroup>().childForceExpandHeight = false;
            var modal = shade.Add<ModalBase>();
            EngineHost.AddPersistentListener(Kit.Button("ExplorerClose", box, 0, -210, 200, 50, "Fermer").onClick, modal, "Close");
            modals.Set("explorerModal", modal)
                .Set("explorerSavePanel", save.gameObject)
                .Set("explorerNameInput", Kit.Input("ExplorerName", save, 0, 30, 400, 40))
                .Set("explorerSaveButton", Kit.Button("ExplorerSave", save, 0, -30, 200, 50, "Enregistrer"))
                .Set("explorerList", list)
                .Set("explorerItemPrefab", Kit.Prefab(Kit.Button("ExplorerItem", null, 0, 0, 560, 50, "")));
            shade.gameObject.SetActive(false);
        }
    }
}
