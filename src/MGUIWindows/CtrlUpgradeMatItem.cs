/*
 * One required upgrade item: icon, name, carried count and required count, drawn grey while the
 * player carries too few. SetItem resolves the item ID through the item table and compares the
 * requirement with the inventory count. When the ID has no item data, it hides the entry.
 */
using UnityEngine;
using MGameDefines;
using MGUIElements;

namespace MGUIWindows
{
    public class CtrlUpgradeMatItem: MWindowGameCtrl
    {
        bool mbUsable;
        MSmallTeamStatusLabel mItemCnts;
        MSmallTeamStatusLabel mCarryItemCnts;
        MWinImage mItemIcon;
        public CtrlUpgradeMatItem()
        {
            Load("WindowLayouts/CardUpgradeMatItem");
        }

        public void SetItem(CSNetBase.ItemBase matitemdata)
        {
            ItemData data = new ItemData();
            if (MLDB.Instance.GetItemData(matitemdata.nItemID, ref data))
            {
                mItemIcon.InitImage(data.IconGroup, data.IconElement);
                uint nCarryItemCount = MSceneData.Instance.GetInvenItemCount(matitemdata.nItemID);
                // The entry is usable when the carried count at least matches the requirement.
                // Carrying 3 of 5 gives the labels "3" and "/5" and a grey entry.
                if (nCarryItemCount >= matitemdata.nItemCount)
                {
                    mbUsable = true;
                }
                else
                {
                    mbUsable = false;
                }
                SetText(data.Name);
                Show(true);
                mCarryItemCnts.SetText(nCarryItemCount.ToString());
                mItemCnts.SetText("/" + matitemdata.nItemCount);
                mItemCnts.Show(true);
            }
            else {
                // An unknown item hides this entry and the required-count label, while the
                // carried-count label keeps its old text.
                Show(false);
                mItemCnts.Show(false);
            }
        }

        public override void OnDraw()
        {
            // The grey tint covers everything the base draw renders and is put back only when it
            // was applied.
            Color oldc = GUI.color;
            if (!mbUsable)
            {
                GUI.color = Color.grey;
            }
            base.OnDraw();
            if (!mbUsable)
            {
                GUI.color = oldc;
            }
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "UpgradeMatItemCount")
            {
                mItemCnts = new MSmallTeamStatusLabel();
                return mItemCnts;
            }
            if (winName == "CarryMatItemCount")
            {
                mCarryItemCnts = new MSmallTeamStatusLabel();
                return mCarryItemCnts;
            }
            return base.CreateLabel(winName);
        }
        public override MWindow CreateImage(string winName)
        {
            if (winName == "itemicon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            return base.CreateImage(winName);
        }
    }
}
