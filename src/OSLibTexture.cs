using System;
using UnityEngine;

/// <summary>
/// A texture choice of a catalogue module.
/// </summary>
public class OSLibTexture
{
    public string GetText(string lang)
    {
        throw new NotImplementedException();
    }

    public string GetTextureType()
    {
        throw new NotImplementedException();
    }

    public Texture2D GetThumbnail()
    {
        throw new NotImplementedException();
    }
}
