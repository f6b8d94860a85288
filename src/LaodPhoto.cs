using System;
using System.IO;
using SFB;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a custom background photo for the DP pages.
/// </summary>
public class LaodPhoto : MonoBehaviour
{
    /// <summary>
    /// Reports true once the chosen PNG or JPEG shows in the raw image, fitted in maxRect; false
    /// when the dialog is cancelled or the file is no image, and the raw image is left as it was.
    /// </summary>
    public void ChangeImage(RawImage rawImage, Action<bool> onImageChanged, RectTransform maxRect)
    {
        string[] paths = StandaloneFileBrowser.OpenFilePanel("Choisir une photo", "",
            new[] { new ExtensionFilter("Images", "png", "jpg", "jpeg") }, false);
        Texture2D texture = new Texture2D(2, 2);
        if (paths.Length == 0 || !File.Exists(paths[0]) || !texture.LoadImage(File.ReadAllBytes(paths[0])))
        {
            onImageChanged(false);
            return;
        }

        ResizeImageWithMaxConstraints(rawImage, texture, maxRect.sizeDelta.x, maxRect.sizeDelta.y);
        onImageChanged(true);
    }

    // The image keeps its aspect ratio and takes the largest size that fits.
    public void ResizeImageWithMaxConstraints(RawImage rawImage, Texture2D texture, float maxWidth, float maxHeight)
    {
        float scale = Mathf.Min(maxWidth / texture.width, maxHeight / texture.height);
        rawImage.texture = texture;
        rawImage.rectTransform.sizeDelta = new Vector2(texture.width, texture.height) * scale;
    }
}
