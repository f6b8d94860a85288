using Newtonsoft.Json;

/// <summary>
/// An object of the catalogue.
/// </summary>
public class OSLibObject : OSLibEntry
{
    [JsonProperty] private OSLibModules modules = new OSLibModules();

    public string GetObjectType()
    {
        return type;
    }

    public OSLibModules GetModules()
    {
        return modules;
    }
}
