using System;
using UnityEngine;

/// <summary>
/// A colour choice of a catalogue module.
/// </summary>
public class OSLibColor
{
    public string GetText(string lang)
    {
        throw new NotImplementedException();
    }

    public string GetColorType()
    {
        throw new NotImplementedException();
    }

    public Texture2D GetThumbnail()
    {
        throw new NotImplementedException();
    }
}
