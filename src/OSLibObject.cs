using Newtonsoft.Json;

/// <summary>
/// An object of the catalogue.
/// </summary>
public class OSLibObject : OSLibEntry
{
    [JsonProperty] private OSLibModules modules = new OSLibModules();
    // A pool's sizes in metres; null for objects without them.
    [JsonProperty] private PoolInfoData size;

    public string GetObjectType()
    {
        return type;
    }

    public OSLibModules GetModules()
    {
        return modules;
    }

    public PoolInfoData GetSize()
    {
        return size;
    }
}
