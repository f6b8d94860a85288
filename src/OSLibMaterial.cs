/// <summary>
/// A material choice of a catalogue module.
/// </summary>
public class OSLibMaterial : OSLibEntry
{
    public string GetMaterialType()
    {
        return type;
    }
}
