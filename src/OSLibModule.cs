using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A configurable part of a catalogue object and its colours, textures and materials.
/// </summary>
public class OSLibModule
{
    [JsonProperty] private List<OSLibColor> colors = new List<OSLibColor>();
    [JsonProperty] private List<OSLibTexture> textures = new List<OSLibTexture>();
    [JsonProperty] private List<OSLibMaterial> materials = new List<OSLibMaterial>();

    public List<OSLibColor> GetColorsList()
    {
        return colors;
    }

    public List<OSLibTexture> GetTexturesList()
    {
        return textures;
    }

    public List<OSLibMaterial> GetMaterialsList()
    {
        return materials;
    }
}
