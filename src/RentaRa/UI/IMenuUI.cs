/*
 * An empty marker interface; implementing it adds no behaviour.
 */
namespace RentaRa.UI
{
    public interface IMenuUI
    {
    }
}
