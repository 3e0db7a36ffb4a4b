/*
 * Sliding composite panel that switches between the sub-operation buttons, the enhance material
 * grid and the upgrade view, with a shared cost box. Each Show method sets which parts are visible
 * and stacks the cost box under the visible part. It also sets the panel height and recentres the
 * fixed y. The panel starts off the right edge, and getters hand out buttons from inside the child
 * groups.
 */
using MGUIElements;
using UnityEngine;
using System.Collections.Generic;
using MGameDefines;

namespace MGUIWindows
{
    public class DlgCompositeOperationContent : HorizontalMovablePanel
    {
        protected CtrlCompositeSubOp mSubOp;
        protected CtrlCardEnhanceMaterial mEnhanceMaterial;
        protected CtrlCompositeCost mCost;
        protected CtrlCardUpgradeMaterial mUpgradeMaterial;
        protected float mVerticalMargin = 0;
        public DlgCompositeOperationContent(float VerticalMargin, float LeftMargin, float RightMargin)
        {
            mVerticalMargin = VerticalMargin;
            mSubOp = new CtrlCompositeSubOp();
            mEnhanceMaterial = new CtrlCardEnhanceMaterial();
            mUpgradeMaterial = new CtrlCardUpgradeMaterial();
            mCost = new CtrlCompositeCost();
            mRect.width = mSubOp.mRect.width;
            mRect.height = mSubOp.mRect.height + GetScreenScale(10) + mCost.mRect.height;
            mChildren.Add(mSubOp);
            mEnhanceMaterial.Show(false);
            mChildren.Add(mEnhanceMaterial);
            mUpgradeMaterial.Show(false);
            mChildren.Add(mUpgradeMaterial);
            mCost.mRect.x = (mRect.width - mCost.mRect.width) / 2;
            mCost.mRect.y = mEnhanceMaterial.mRect.height + GetScreenScale(10);
            mChildren.Add(mCost);

            // The fixed x centres the panel between the left margin and the screen edge less the
            // right margin. Screen 1280, width 400, left 600 and right 40 give 1280 - 400 - 40 -
            // 240 / 2 = 720, which puts the panel's centre at 920, the middle of 600 to 1240.
            mFixedPosX = Screen.width - mRect.width - RightMargin - (Screen.width - mRect.width - LeftMargin - RightMargin) / 2 ;
            mFixedPosY = VerticalMargin + GetScreenScale(20);

            mHidePosX = Screen.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        /// <summary>
        /// The badge count is refreshed before the base slide-in runs.
        /// </summary>
        public override void MoveIn()
        {
            if (mSubOp != null)
            {
                mSubOp.UpdateAlarm();
            }
            base.MoveIn();
        }

        public MWindow GetLvUpBtn()
        {
            return mSubOp.mSubOps.mLvUpBtn;
        }

        public MWindow GetStrengthBtn()
        {
            return mSubOp.mSubOps.mStrengthBtn;
        }
        public MWindow GetCompositeCostConfirmBtn()
        {
            return mCost.mCostBoard.mCompositeCostConfirmBtn;
        }

		public void SetCost(long nCost, bool bRed)
        {
            mCost.SetCost(nCost, bRed);
        }

        public void ShowSubOpOnly()
        {
            mSubOp.Show(true);
            mSubOp.UpdateAlarm();
            mCost.Show(false);
            mEnhanceMaterial.Show(false);
            mUpgradeMaterial.Show(false);
            mRect.height = mSubOp.mRect.height;
            // The fixed y centres the panel in the screen height below the top margin: height 720,
            // margin 100 and panel 300 give 100 + (720 - 100 - 300) / 2 = 260.
            mFixedPosY = mVerticalMargin + (Screen.height - mVerticalMargin - mRect.height) / 2;
        }

        public void ShowEnhanceMats(List<long> cardSrls)
        {
            mSubOp.Show(false);           
            mEnhanceMaterial.Show(true);
            mUpgradeMaterial.Show(false); 
            mEnhanceMaterial.ResetCards(cardSrls);
            // Passes this panel's callback to the enhance material control, so clicks on its cards
            // reach this panel's listener.
            mEnhanceMaterial.SetCallback(mCallback);
            mCost.Show(true);
            mCost.mRect.y = mEnhanceMaterial.mRect.y + mEnhanceMaterial.mRect.height + GetScreenScale(10);
            mRect.height = mEnhanceMaterial.mRect.height + mCost.mRect.height + GetScreenScale(10);
            mFixedPosY = mVerticalMargin + (Screen.height - mVerticalMargin - mRect.height) / 2;
        }

        public void ShowUpgradeMats(long nBaseCardSrl, long nBaseMatCardSrl, CtrlCardUpgradeMaterial.EUpgradeMatStatus eMatStatus)
        {
            mUpgradeMaterial.ResetData(nBaseCardSrl, nBaseMatCardSrl, eMatStatus);
            // Shows the cost box under the upgrade view; ShowOnlyUpgradeMats below builds the same
            // view without it.
            mCost.Show(true);
            mUpgradeMaterial.Show(true);
            mCost.mRect.y = mUpgradeMaterial.mRect.y + mUpgradeMaterial.mRect.height + GetScreenScale(10);
            mRect.height = mUpgradeMaterial.mRect.height + mCost.mRect.height + GetScreenScale(10);
            mSubOp.Show(false);
            mEnhanceMaterial.Show(false);
            mFixedPosY = mVerticalMargin + (Screen.height - mVerticalMargin - mRect.height) / 2;
        }
        public void ShowOnlyUpgradeMats(long nBaseCardSrl, long nBaseMatCardSrl, CtrlCardUpgradeMaterial.EUpgradeMatStatus eMatStatus)
        {
            mUpgradeMaterial.ResetData(nBaseCardSrl, nBaseMatCardSrl, eMatStatus);
            mCost.Show(false);
            mUpgradeMaterial.Show(true);
            mSubOp.Show(false);
            mEnhanceMaterial.Show(false);
            mRect.height = mUpgradeMaterial.mRect.height;
            mFixedPosY = mVerticalMargin + (Screen.height - mVerticalMargin - mRect.height) / 2;

        }        
    }
}
