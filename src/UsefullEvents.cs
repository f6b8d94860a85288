/*
 * Broadcasts day/night changes to NightMode subscribers; the bool overload maps true to Night,
 * false to Day.
 */
using System;

public static class UsefullEvents
{
    public static Action<DayNightModeEnum> NightMode;

    public static void FireNightMode(DayNightModeEnum mode)
    {
        NightMode?.Invoke(mode);
    }

    public static void FireNightMode(bool isNight)
    {
        FireNightMode(isNight ? DayNightModeEnum.Night : DayNightModeEnum.Day);
    }
}
