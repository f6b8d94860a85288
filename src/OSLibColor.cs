/// <summary>
/// A colour choice of a catalogue module.
/// </summary>
public class OSLibColor : OSLibEntry
{
    public string GetColorType()
    {
        return type;
    }
}
