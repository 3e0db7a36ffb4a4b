/*
 * Popup that lists the five star filters; UpdateStatus marks the active filter, using its enum
 * value as the index into the button names.
 */
namespace MGUIWindows
{
    public class DlgCardSelectStarFilter : DlgCardSelectOptions
    {
        // in the order of InventoryCardList.EStarFilter
        public DlgCardSelectStarFilter(float PosX, float PosY)
            : base("WindowLayouts/CardSelectStarFilter", new string[] { "FilterAllStar", "Filter5Star", "Filter4Star", "Filter3Star", "FilterBelow3Star" }, PosX, PosY)
        {
        }

        public void UpdateStatus(InventoryCardList.EStarFilter filter)
        {
            MarkCurrent((int)filter);
        }
    }
}
