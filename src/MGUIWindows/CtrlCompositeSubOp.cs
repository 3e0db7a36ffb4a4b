/*
 * Holder for the composite sub-operation buttons that keeps a numeric badge beside the strengthen
 * button. UpdateAlarm reads the strengthen item count on each call. It creates the badge the first
 * time the count is positive and after that only shows, hides or relabels it.
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class CtrlCompositeSubOp: MWindowGameCtrl
    {
        public CtrlCompositeSubOperations mSubOps = null;
        protected CtrlMainFuncAlarm mStrengthenAlarm = null;
        public CtrlCompositeSubOp()
        {
            Load("WindowLayouts/CompositeSubOp");
        }

        public void UpdateAlarm()
        {
            uint nStrengthenItemCount = MSceneData.Instance.GetStrengthenItemCount();
            if (nStrengthenItemCount > 0)
            {
                if (mStrengthenAlarm == null)
                {
                    mStrengthenAlarm = new CtrlMainFuncAlarm();
                    // The badge is added to mSubOps and placed from the button's rect, in that
                    // group's coordinates. Its right edge lines up with the button's right edge,
                    // and it sits 5 scaled units above the button's top.
                    mStrengthenAlarm.mRect.x = mSubOps.mStrengthBtn.mRect.x + mSubOps.mStrengthBtn.mRect.width - mStrengthenAlarm.mRect.width;
                    mStrengthenAlarm.mRect.y = mSubOps.mStrengthBtn.mRect.y - GetScreenScale(5);
                    mSubOps.mChildren.Add(mStrengthenAlarm);
                }
                mStrengthenAlarm.Show(true);
                mStrengthenAlarm.SetText(nStrengthenItemCount.ToString());
            }
            else if (mStrengthenAlarm != null) {
                mStrengthenAlarm.Show(false);
            }
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "SubOperations")
            {
                mSubOps = new CtrlCompositeSubOperations();
                return mSubOps;
            }
            return base.CreateGroup(winName);
        }
    }
}
