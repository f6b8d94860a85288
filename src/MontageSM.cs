using System;

/// <summary>
/// State of the montage scene.
/// </summary>
public class MontageSM
{
    public bool NightMode { get; set; }

    public DayNightModeEnum DayNightMode { get; set; }

    public void RotateBackground()
    {
        throw new NotImplementedException();
    }
}
