/*
 * Shows a card's six stats in the strengthen panel, each with an overlay that marks a changed
 * value with an arrow and the new number. CtrlStrengthenCardDetail builds one
 * CtrlStrengthCardDetailDelta per stat on its first SetData and places it over that stat's label.
 * On later calls it feeds in the new value and writes the returned previous value back to the
 * label. DlgStrengthenContent stacks the strengthen card above that detail panel and parks itself
 * off the left edge until moved.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MNetwork;

    //**************************************************************
    /*单项能力显示容器*/
    /*范围值，底色，冒险能力图标，ATK，数值框，下划线*/
    public class CtrlStrengthCardDetailDelta : MWindowGameCtrl
    {
        /// <summary>
        /// Baseline for the next UpdateVal comparison; it moves to each differing value, so a
        /// change is shown against the last value passed, not the first.
        /// </summary>
        protected uint mnSavedVal;
        protected MWinLabel mtxtNewValue;
        protected MWinImage marrow;

        /// <summary>
        /// The arrow and new-value label are assigned only in the Create overrides below, so they
        /// exist once Load has built the layout; both start hidden because nothing has changed yet.
        /// </summary>
        public CtrlStrengthCardDetailDelta(uint nVal)
        {
            Load("WindowLayouts/StrengthCardDetailDelta");

            mnSavedVal = nVal;

            marrow.Show(false);
            mtxtNewValue.Show(false);
        }

        /// <summary>
        /// Returns the value held before the call. For example, created with 100: UpdateVal(120)
        /// returns 100 and shows the arrow with 120; a second UpdateVal(120) returns 120 and hides
        /// both.
        /// </summary>
        public uint UpdateVal(uint nVal)
        {
            uint oldVal = mnSavedVal;
            if (nVal == mnSavedVal)
            {
                marrow.Show(false);
                mtxtNewValue.Show(false);
            }
            else
            {
                marrow.Show(true);
                mtxtNewValue.Show(true);
                mnSavedVal = nVal;
                mtxtNewValue.SetText(nVal.ToString());
            }
            return oldVal;
        }

        //========================================================================
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtNewValue")
            {
                mtxtNewValue = new MWinLabel();
                return mtxtNewValue;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "arrow")
            {
                marrow = new MWinImage();
                return marrow;
            }
            return base.CreateImage(winName);
        }
    }

    /*强化编队界面详情*/
    /*单项能力容器，卡片原名，危险能力差值提示*/
    public class CtrlStrengthenCardDetail : CtrlTeamCardDetail
    {
        protected CtrlStrengthCardDetailDelta mHPVal = null;
        protected CtrlStrengthCardDetailDelta mAtkVal = null;
        protected CtrlStrengthCardDetailDelta mAgiVal = null;
        protected CtrlStrengthCardDetailDelta mMPVal = null;
        protected CtrlStrengthCardDetailDelta mDefVal = null;
        protected CtrlStrengthCardDetailDelta mWisVal = null;

        public CtrlStrengthenCardDetail()
        {

        }

        public override void SetData(CSNetBase.CardInfo data)
        {
            base.SetData(data);

            UpdateVal(ref mHPVal, mTxtHP, data.nHP);
            UpdateVal(ref mAtkVal, mTxtAtk, data.nAtk);
            UpdateVal(ref mAgiVal, mTxtAgi, data.nAgi);
            UpdateVal(ref mMPVal, mTxtMP, data.nMP);
            UpdateVal(ref mDefVal, mTxtDef, data.nDef);
            UpdateVal(ref mWisVal, mTxtWis, data.nWis);
        }

        //========================================================================

        protected void UpdateVal(ref CtrlStrengthCardDetailDelta item, MWinLabel winBase, uint nVal)
        {
            // The first call only builds the overlay at the base label's rect and leaves the label
            // as it is; later calls put the previous value in the label, so it reads old beside
            // the overlay's new value.
            if (item == null)
            {
                item = new CtrlStrengthCardDetailDelta(nVal);
                item.mRect = winBase.mRect;
                mChildren.Add(item);
            }
            else
            {
                uint oldVal = item.UpdateVal(nVal);
                winBase.SetText(oldVal.ToString());
            }
        }
    }

    //**************************************************************
    //强化拖入的单卡区域
    public class DlgStrengthenContent : HorizontalMovablePanel
    {
        //和卡片信息基本一致，
        public CtrlStrengthenCard mStrengthenCard = null;
        //需要使用如下面板，
        //强化时会根据界面的情况进行开销计算，
        //所以对界面的值做了分离，
        public CtrlStrengthenCardDetail mCardDetail = null;

        public DlgStrengthenContent(float VerticalMargin)
        {
            Vector3 pos;
            float ypos = 0f;
            mStrengthenCard = new CtrlStrengthenCard();
            mRect.width = mStrengthenCard.mRect.width;
            // The detail panel starts below the card after a scaled 10-unit gap, and the content's
            // height covers both.
            ypos = mStrengthenCard.mRect.height + GetScreenScale(10);
            mChildren.Add(mStrengthenCard);

            mCardDetail = new CtrlStrengthenCardDetail();
            mCardDetail.mRect.y = ypos;
            mChildren.Add(mCardDetail);
            mRect.height = ypos + mCardDetail.mRect.height;

            mFixedPosX = GetScreenScale(20f);
            mFixedPosY = VerticalMargin + GetScreenScale(20f);

            // The hidden position is one full width left of the screen edge, so the panel starts
            // out of view.
            mHidePosX = -mRect.width;
            pos = new Vector3(mHidePosX, mFixedPosY, 0f);
            SetScreenPos(pos);
        }
    }
}
