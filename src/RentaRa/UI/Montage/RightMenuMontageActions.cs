/*
 * Values of RightMenuHolderMontage's public action field; None is zero.
 */
namespace RentaRa.UI.Montage
{
    public enum RightMenuMontageActions
    {
        None,
        Time,
        Orientation,
        Luminosty,
        LightPower
    }
}
