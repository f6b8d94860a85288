using System.Collections.Generic;
using System.Linq;
using RentaRa.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zalnorel.Global;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// Configuration of the selected object: one button a module type of its catalogue object,
    /// which fills the objects strip with that type's colours, textures or materials.
    /// </summary>
    public class ConfigurationMenu : MonoBehaviour
    {
        [SerializeField] private ConfigurationSideMenu configurationSideMenu;
        [SerializeField] private Button moduleButtonPrefab;

        private List<string> _moduleTypes = new List<string>();
        private int _module;

        public void SetVisibility(bool visible)
        {
            if (!visible)
            {
                configurationSideMenu.Close();
                return;
            }

            foreach (Transform old in configurationSideMenu.ButtonsHolder)
            {
                // Hidden at once, so the size counts only the new buttons.
                old.gameObject.SetActive(false);
                Destroy(old.gameObject);
            }

            var modules = PC.objObjInteraction.SelectedObject.GetComponent<ObjData>().ObjectModel.GetModules().GetStandardModuleList();
            _moduleTypes = modules.SelectMany(m => m.GetColorsList().Select(c => c.GetColorType())
                .Concat(m.GetTexturesList().Select(t => t.GetTextureType()))
                .Concat(m.GetMaterialsList().Select(t => t.GetMaterialType()))).Distinct().ToList();
            for (int i = 0; i < _moduleTypes.Count; i++)
            {
                int module = i;
                var button = Instantiate(moduleButtonPrefab, configurationSideMenu.ButtonsHolder);
                button.name = _moduleTypes[i];
                button.GetComponentInChildren<TMP_Text>().text = _moduleTypes[i];
                button.onClick.AddListener(() => OpenModule(module));
            }

            configurationSideMenu.RefreshSizes();
            configurationSideMenu.Open();
        }

        // The strip shows the module's choices, the one made before marked.
        private void OpenModule(int module)
        {
            _module = module;
            PC.objObjInteraction.IsConfiguring = true;
            var selected = PC.objObjInteraction.SelectedObject;
            var choices = selected.GetComponent<ObjData>().Choices;
            MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.SetThumbnailsFromModule(_moduleTypes[module], selected, module < choices.Count ? choices[module] : -1);
        }

        // index: the choice's place in the strip, recorded on the selected object for the open module.
        public void ApplyNewMaterialSelectionIndex(int index)
        {
            var choices = PC.objObjInteraction.SelectedObject.GetComponent<ObjData>().Choices;
            while (choices.Count <= _module)
            {
                choices.Add(-1);
            }
            choices[_module] = index;
        }
    }
}
