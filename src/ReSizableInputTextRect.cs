using System;
using RentaRa.Mode2d;
using UnityEngine;

/// <summary>
/// A text shape of the DP2 site plan.
/// </summary>
public class ReSizableInputTextRect : ShapeDP
{
    public string GetText()
    {
        throw new NotImplementedException();
    }

    public void SetTextFromSavedData(DataContainer.FloatingTextData data, bool fromSave)
    {
        throw new NotImplementedException();
    }
}
