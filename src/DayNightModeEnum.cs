// The day/night button cycles through the first three values in this order.
public enum DayNightModeEnum
{
    Day,
    ModelsNightOnly,
    Night
}
