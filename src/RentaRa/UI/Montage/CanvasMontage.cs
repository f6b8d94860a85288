using System;
using UnityEngine;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// The montage canvas and its menus.
    /// </summary>
    public class CanvasMontage : MonoBehaviour
    {
        [SerializeField] private LeftMenuHolderMontage leftMenuHolderMontage;
        [SerializeField] private RightMenuHolderMontage rightMenuHolderMontage;
        [SerializeField] private ObjectsMenuMontage objectsMenuMontage;
        [SerializeField] private InteractionMenu interactionMenu;
        [SerializeField] private ObjectManipulationPanel objectManipulationPanel;
        [SerializeField] private ConfigurationMenu configurationMenu;
        [SerializeField] private PergolaDesigner pergolaDesigner;

        public LeftMenuHolderMontage LeftMenuHolderMontage => leftMenuHolderMontage;

        public RightMenuHolderMontage RightMenuHolderMontage => rightMenuHolderMontage;

        public ObjectsMenuMontage ObjectsMenuMontage => objectsMenuMontage;

        public InteractionMenu InteractionMenu => interactionMenu;

        public ObjectManipulationPanel ObjectManipulationPanel => objectManipulationPanel;

        public ConfigurationMenu ConfigurationMenu => configurationMenu;

        public PergolaDesigner PergolaDesigner => pergolaDesigner;

        public void HideLeftMenu()
        {
            throw new NotImplementedException();
        }

        public void DisableLeftMenuButton()
        {
            throw new NotImplementedException();
        }

        public void HideButtonsHolder()
        {
            throw new NotImplementedException();
        }
    }
}
