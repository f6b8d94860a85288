using System;
using UnityEngine;

namespace RentaRa.Scriptables
{
    /// <summary>
    /// Icons of the library categories.
    /// </summary>
    public class IconsData : ScriptableObject
    {
        public Sprite GetSpriteWithType(string iconLabel)
        {
            throw new NotImplementedException();
        }
    }
}
