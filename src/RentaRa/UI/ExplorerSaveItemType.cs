/*
 * Tells a save entry of the explorer from a load entry.
 */
namespace RentaRa.UI
{
    public enum ExplorerSaveItemType
    {
        Save,
        Load
    }
}
