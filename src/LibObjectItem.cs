using System.Collections.Generic;

/// <summary>
/// A named list of catalogue objects in the library.
/// </summary>
public class LibObjectItem
{
    public string Name;
    public List<OSLibObject> ListObjects = new List<OSLibObject>();
}
