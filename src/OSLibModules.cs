using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The configurable modules of a catalogue object.
/// </summary>
public class OSLibModules
{
    [JsonProperty] private List<OSLibModule> standard = new List<OSLibModule>();

    public List<OSLibModule> GetStandardModuleList()
    {
        return standard;
    }
}
