using System;
using System.Collections.Generic;

/// <summary>
/// The configurable modules of a catalogue object.
/// </summary>
public class OSLibModules
{
    public List<OSLibModule> GetStandardModuleList()
    {
        throw new NotImplementedException();
    }
}
