using System;
using UnityEngine;

/// <summary>
/// A material choice of a catalogue module.
/// </summary>
public class OSLibMaterial
{
    public string GetText(string lang)
    {
        throw new NotImplementedException();
    }

    public string GetMaterialType()
    {
        throw new NotImplementedException();
    }

    public Texture2D GetThumbnail()
    {
        throw new NotImplementedException();
    }
}
