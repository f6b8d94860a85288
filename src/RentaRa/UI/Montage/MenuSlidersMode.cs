/*
 * Slider count of the manipulation panel: One shows its first slider only.
 */
namespace RentaRa.UI.Montage
{
    public enum MenuSlidersMode
    {
        One
    }
}
