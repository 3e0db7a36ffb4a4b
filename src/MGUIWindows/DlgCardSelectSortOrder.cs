/*
 * Popup that lists the three card sort orders; UpdateStatus marks the current order, using its
 * enum value as the button index.
 */
namespace MGUIWindows
{
    public class DlgCardSelectSortOrder : DlgCardSelectOptions
    {
        // in the order of InventoryCardList.ESortOrder
        public DlgCardSelectSortOrder(float PosX, float PosY)
            : base("WindowLayouts/CardSelectSortOrder", new string[] { "SortByElement", "SortByLeadership", "SortByCardLv" }, PosX, PosY)
        {
        }

        public void UpdateStatus(InventoryCardList.ESortOrder order)
        {
            MarkCurrent((int)order);
        }
    }
}
