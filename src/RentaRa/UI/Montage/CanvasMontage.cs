/*
 * Gives other code read-only access to the montage menus through its properties. It ties the left
 * menu's visibility to whether the left menu button can be clicked, and turns the buttons holder
 * on and off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// The montage canvas and its menus.
    /// </summary>
    public class CanvasMontage : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector; the properties below return these references unchanged, so each
        /// one must be assigned in the scene.
        /// </summary>
        [SerializeField] private LeftMenuHolderMontage leftMenuHolderMontage;
        [SerializeField] private RightMenuHolderMontage rightMenuHolderMontage;
        [SerializeField] private ObjectsMenuMontage objectsMenuMontage;
        [SerializeField] private InteractionMenu interactionMenu;
        [SerializeField] private ObjectManipulationPanel objectManipulationPanel;
        [SerializeField] private ConfigurationMenu configurationMenu;
        [SerializeField] private PergolaDesigner pergolaDesigner;
        [SerializeField] private Button leftMenuButton;
        [SerializeField] private GameObject buttonsHolder;

        public LeftMenuHolderMontage LeftMenuHolderMontage => leftMenuHolderMontage;

        public RightMenuHolderMontage RightMenuHolderMontage => rightMenuHolderMontage;

        public ObjectsMenuMontage ObjectsMenuMontage => objectsMenuMontage;

        public InteractionMenu InteractionMenu => interactionMenu;

        public ObjectManipulationPanel ObjectManipulationPanel => objectManipulationPanel;

        public ConfigurationMenu ConfigurationMenu => configurationMenu;

        public PergolaDesigner PergolaDesigner => pergolaDesigner;

        // The left menu button opens the library and stays disabled until it hides.
        private void Start()
        {
            leftMenuButton.onClick.AddListener(() =>
            {
                leftMenuHolderMontage.SetVisibility(true);
                DisableLeftMenuButton();
            });
        }

        public void HideLeftMenu()
        {
            leftMenuHolderMontage.SetVisibility(false);
            // Undoes DisableLeftMenuButton; in this class, only HideLeftMenu re-enables the
            // button.
            leftMenuButton.interactable = true;
        }

        public void DisableLeftMenuButton()
        {
            leftMenuButton.interactable = false;
        }

        /// <summary>
        /// These two methods only change whether the holder is active; nothing here records who hid
        /// it.
        /// </summary>
        public void HideButtonsHolder()
        {
            buttonsHolder.SetActive(false);
        }

        public void ShowButtonsHolder()
        {
            buttonsHolder.SetActive(true);
        }
    }
}
