/*
 * Shows the icon and held count of the item identified by MEItemConst.MatchSeasonEnterItemId. The
 * constructor calls UpdateItem right after the layout creates the icon and the count label.
 * UpdateItem can be called again later to refresh both.
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class DlgBattleSeasonEnterItem : MWindowGame
    {
        MWinImage mItemIcon;
        MSmallTeamStatusLabel mTxtHasItemCount;

        public DlgBattleSeasonEnterItem()
        {
            Load("WindowLayouts/BattleSeasonEnterItem");
            UpdateItem();
        }

        public void UpdateItem()
        {
            uint nItemId = (uint)MEItemConst.MatchSeasonEnterItemId;
            ItemData itemdata = new ItemData();
            // The icon is set only when the item is in the database and both icon names are
            // non-empty; otherwise the previous image stays.
            if (MLDB.Instance.GetItemData(nItemId, ref itemdata) && itemdata.IconGroup != string.Empty && itemdata.IconElement != string.Empty)
            {
                mItemIcon.InitImage(itemdata.IconGroup, itemdata.IconElement);
            }

            // The count is read from the inventory on every call, so calling UpdateItem again
            // after the inventory changes refreshes the label.
            uint hasItemCount = MSceneData.Instance.GetInvenItemCount(nItemId);
            mTxtHasItemCount.SetText(hasItemCount.ToString());
            // A zero count is shown in red; any positive count uses a pale gold colour.
            if (hasItemCount == 0)
            {
                mTxtHasItemCount.SetTextColor(Color.red);
            }
            else
            {
                mTxtHasItemCount.SetTextColor(new Color(1.0f, 0.9f, 0.6f, 1.0f));
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ItemIcon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "TxtHasItemCount")
            {
                mTxtHasItemCount = new MSmallTeamStatusLabel();
                return mTxtHasItemCount;
            }
            return base.CreateLabel(winName);
        }
    }
}
