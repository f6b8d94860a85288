/*
 * Substitutes one shared 4×4 white texture, built on first need and reused afterwards, for a null
 * texture.
 */
using UnityEngine;

public static class TextureExtensions
{
    private static Texture2D _blankTexture;

    // A missing thumbnail is shown as a small white texture.
    public static Texture CheckTextureIsNull(this Texture texture)
    {
        if (texture != null)
        {
            return texture;
        }

        // Unity's null check also counts a destroyed texture as null, so a destroyed blank one is
        // rebuilt.
        if (_blankTexture == null)
        {
            _blankTexture = new Texture2D(4, 4);
            Color[] pixels = new Color[16];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.white;
            }
            _blankTexture.SetPixels(pixels);
            _blankTexture.Apply();
        }

        return _blankTexture;
    }
}
