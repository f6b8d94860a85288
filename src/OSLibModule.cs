using System;
using System.Collections.Generic;

/// <summary>
/// A configurable part of a catalogue object and its colours, textures and materials.
/// </summary>
public class OSLibModule
{
    public List<OSLibColor> GetColorsList()
    {
        throw new NotImplementedException();
    }

    public List<OSLibTexture> GetTexturesList()
    {
        throw new NotImplementedException();
    }

    public List<OSLibMaterial> GetMaterialsList()
    {
        throw new NotImplementedException();
    }
}
