using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a custom background photo for the DP pages.
/// </summary>
public class LaodPhoto : MonoBehaviour
{
    public void ChangeImage(RawImage rawImage, Action<bool> onImageChanged, RectTransform maxRect)
    {
        throw new NotImplementedException();
    }

    public void ResizeImageWithMaxConstraints(RawImage rawImage, Texture2D texture, float maxWidth, float maxHeight)
    {
        throw new NotImplementedException();
    }
}
