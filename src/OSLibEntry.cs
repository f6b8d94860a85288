using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// What every catalogue entry holds: its texts by language and its type.
/// </summary>
public abstract class OSLibEntry
{
    [JsonProperty] private Dictionary<string, string> texts = new Dictionary<string, string>();
    [JsonProperty] protected string type;

    // A language the catalogue lacks falls back to English.
    public string GetText(string lang)
    {
        return texts.TryGetValue(lang, out string text) ? text : texts["en"];
    }

    // No thumbnail art ships: CheckTextureIsNull shows a blank one.
    public Texture2D GetThumbnail()
    {
        return null;
    }
}
