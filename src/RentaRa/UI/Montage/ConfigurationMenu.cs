using System;
using UnityEngine;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// Configuration of the selected object: colours, textures, materials.
    /// </summary>
    public class ConfigurationMenu : MonoBehaviour
    {
        public void SetVisibility(bool visible)
        {
            throw new NotImplementedException();
        }

        public void ApplyNewMaterialSelectionIndex(int index)
        {
            throw new NotImplementedException();
        }
    }
}
