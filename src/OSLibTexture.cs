/// <summary>
/// A texture choice of a catalogue module.
/// </summary>
public class OSLibTexture : OSLibEntry
{
    public string GetTextureType()
    {
        return type;
    }
}
