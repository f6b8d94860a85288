/*
 * Adds an Inspector-assigned Transform to SideMenu and exposes it read-only as ButtonsHolder.
 */
using UnityEngine;

namespace RentaRa.UI.Montage
{
    public class ConfigurationSideMenu : SideMenu
    {
        #region Fields

        [Space, SerializeField] private Transform buttonsHolder;

        public Transform ButtonsHolder => buttonsHolder;

        #endregion
    }
}
