using System;
using UnityEngine;

/// <summary>
/// An object of the catalogue.
/// </summary>
public class OSLibObject
{
    public string GetText(string lang)
    {
        throw new NotImplementedException();
    }

    public string GetObjectType()
    {
        throw new NotImplementedException();
    }

    public Texture2D GetThumbnail()
    {
        throw new NotImplementedException();
    }

    public OSLibModules GetModules()
    {
        throw new NotImplementedException();
    }
}
