/*
 * Group showing one entry-item row for a map. Loading the layout creates the two count labels and
 * an enter button through the Create* hooks, and InitContent then fills the labels from the item
 * data and the inventory count. The enter button gets this group as its parent, so a press
 * anywhere on the row reaches it.
 */
using UnityEngine;
using MGameDefines;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlActionMapEnterItem : MWinGroup
    {
        uint mMapId;
        MSmallTeamStatusLabel mTxtItemCount;
        MSmallTeamStatusLabel mTxtHasItemCount;
        CtrlActionMapEnterBtn mEnterBtn;

        public CtrlActionMapEnterItem(uint mapid)
        {
            mMapId = mapid;
        }

        public void InitContent(ItemData itemdata)
        {
            // The required count is a fixed "1/" prefix, and the held count goes into a second
            // label after it.
            mTxtItemCount.SetText("1/");
            uint hasItemCount = MSceneData.Instance.GetInvenItemCount(itemdata.ItemID);
            mTxtHasItemCount.SetText(hasItemCount.ToString());
            // A held count of zero shows in red; any other count uses a pale gold color.
            if (hasItemCount == 0)
            {
                mTxtHasItemCount.SetTextColor(Color.red);
            }
            else
            {
                mTxtHasItemCount.SetTextColor(new Color(1.0f, 0.9f, 0.6f, 1.0f));
            }
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "TxtItemCount")
            {
                mTxtItemCount = new MSmallTeamStatusLabel();
                return mTxtItemCount;
            }
            if (winName == "TxtHasItemCount")
            {
                mTxtHasItemCount = new MSmallTeamStatusLabel();
                return mTxtHasItemCount;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            // Both layout names assign the same field, so if a layout holds both, mEnterBtn keeps
            // whichever was created last.
            if (winName == "JuniorEnterBtn")
            {
                mEnterBtn = new CtrlActionMapEnterBtn(mMapId, this);
                return mEnterBtn;
            }
            if (winName == "SeniorEnterBtn")
            {
                mEnterBtn = new CtrlActionMapEnterBtn(mMapId, this);
                return mEnterBtn;
            }
            return base.CreateImage(winName);
        }
    }
}
