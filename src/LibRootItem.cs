using System.Collections.Generic;

/// <summary>
/// A category of the object library: sub-categories or object lists.
/// </summary>
public class LibRootItem
{
    public string Name;
    public string IconLabel;
    public List<LibRootItem> SubItems = new List<LibRootItem>();
    public List<LibObjectItem> ObjItems = new List<LibObjectItem>();
}
