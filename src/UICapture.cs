using System;
using UnityEngine;

/// <summary>
/// Captures a DP page as an image for the PDF export.
/// </summary>
public class UICapture : MonoBehaviour
{
    public void PrepareRectVariables()
    {
        throw new NotImplementedException();
    }

    public byte[] CaptureScreenshot()
    {
        throw new NotImplementedException();
    }

    public void ReturnNormalScale()
    {
        throw new NotImplementedException();
    }
}
