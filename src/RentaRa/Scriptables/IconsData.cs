using UnityEngine;

namespace RentaRa.Scriptables
{
    /// <summary>
    /// Icons of the library categories.
    /// </summary>
    public class IconsData : ScriptableObject
    {
        private Sprite _blankIcon;

        // No icon art ships: every label gets the same blank sprite.
        public Sprite GetSpriteWithType(string iconLabel)
        {
            if (_blankIcon == null)
            {
                _blankIcon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            }

            return _blankIcon;
        }
    }
}
