using System;
using UnityEngine;

/// <summary>
/// A DP page with up to three pages of its own.
/// </summary>
public class PdfAdditionalPagesHolder : MonoBehaviour
{
    public bool Page2Enabled => throw new NotImplementedException();

    public bool Page3Enabled => throw new NotImplementedException();

    public void ActivatePage(int pageIndex)
    {
        throw new NotImplementedException();
    }
}
