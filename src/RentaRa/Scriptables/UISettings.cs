using UnityEngine;

namespace RentaRa.Scriptables
{
    /// <summary>
    /// Shared UI settings asset.
    /// </summary>
    public class UISettings : ScriptableObject
    {
        // Duration of the menu animations, in seconds.
        public float AnimeTime;
        // Button heights: SideButtonSize in the side menus, SideMontageButtonSize in the library menus.
        public float SideButtonSize;
        public float SideMontageButtonSize;
    }
}
