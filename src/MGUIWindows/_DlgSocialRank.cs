/*
 * Shows the player's honor summary above a scrolling ranking list. DlgSocialRank formats a summary
 * line from the player's own records, then passes a page of ranking data through its container to
 * a list that rebuilds one row per entry. Each row shows rank, name, level and honor points, a
 * small leader card image when its base data exists, and a detail button that carries the entry's
 * account number. The player's own row gets a highlighted background.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MNetwork;
    using MGameDefines;
    using MGameNetCore;

    public class CtrlSocialRankDetailBtn : MWinImageBtn
    {
        public uint mnASN;

        public CtrlSocialRankDetailBtn()
        {

        }

        /// <summary>
        /// This reports the account number on every click, with no check on whether the button is
        /// enabled.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnASN);
            }
            base.OnClick();
        }
    }

    public class CtrlSocialRankListItem : MWindowGameCtrl
    {
        private MWinLabel mRank;
        private MWinLabel mName;
        private MWinLabel mLv;
        private MWinLabel mOverall;

        private CtrlSocialRankDetailBtn mBtnDetail;

        public CtrlSocialRankListItem()
        {
            Load("WindowLayouts/SocialRankItem");
        }

        public void SetData(CSNetBase.AccountRecordServerData data)
        {
            // The leader card thumbnail is added only when base data exists for that card ID, at a
            // scaled offset of 5 by 11 inside the row.
            CardBase basedata = MLDB.Instance.GetCardBase(data.records.nLeaderCardID);

            if (basedata != null)
            {
                CtrlCardSmall smallCtrl = new CtrlCardSmall();
                smallCtrl.ResetBaseData(basedata);
                smallCtrl.mRect.x = GetScreenScale(5f);
                smallCtrl.mRect.y = GetScreenScale(11f);
                mChildren.Add(smallCtrl);
            }
            mRank.SetText(data.records.nRank.ToString());
            mName.SetText(data.records.sCharName);
            mOverall.SetText(data.records.nHonorPoint.ToString());
            mLv.SetText(data.records.nLv.ToString());
            // The detail button stores this entry's account number and passes it on when clicked.
            mBtnDetail.mnASN = data.nASN;
            // The player's own entry is matched by comparing the entry's account number with the
            // current account's.
            if (data.nASN == MSceneData.Instance.mAccountData.nASN)//如果自己，设置高亮
            {
                mTexturePath.Group = "GUI_MainMenu01";
                mTexturePath.Element = "social_list_item_bg_hl";//设置图片路径
                UpdateImageDisplay();
            }
        }

        //========================================================================

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtRank")
            {
                mRank = new MWinLabel();
                return mRank;
            }
            else if (winName == "txtName")
            {
                mName = new MWinLabel();
                return mName;
            }
            else if (winName == "txtLv")
            {
                mLv = new MWinLabel();
                return mLv;
            }
            else if (winName == "txtOverall")
            {
                mOverall = new MWinLabel();
                return mOverall;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnRankItemDetail")
            {
                mBtnDetail = new CtrlSocialRankDetailBtn();
                return mBtnDetail;
            }
            return base.CreateImage(winName);
        }
    }

    public class CtrlSocialRankList : MWinGroup
    {
        public CtrlSocialRankList() { }
        public void SetItems(CSNetBase.AccountRecordAckData rankpage)
        {
            // Every call replaces all rows; entries keep the page's order, a scaled 5 units apart,
            // and an empty page leaves the previous size unchanged.
            mChildren.Clear();
            float yPos = 0;
            foreach (CSNetBase.AccountRecordServerData datapair in rankpage.dataList)
            {
                CtrlSocialRankListItem item = new CtrlSocialRankListItem();
                item.SetData(datapair);

                mChildren.Add(item);
                item.mRect.y = yPos;
                yPos = yPos + item.mRect.height + GetScreenScale(5f);
            }
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width;// make content resize by first item
                mRect.height = yPos - GetScreenScale(5f);
            }
        }
    }

    public class CtrlSocialRankListContainer : MWinVirticalScrollCtrl
    {
        private CtrlSocialRankList mRankList;
        public CtrlSocialRankListContainer()
        {
            mRankList = new CtrlSocialRankList();
            // The list is the window the scroll control moves.
            mMovableWin = mRankList;
            mChildren.Add(mRankList);
        }

        public void SetData(CSNetBase.AccountRecordAckData rankpage)
        {
            mRankList.SetItems(rankpage);
            // Reapplies the container's own screen position after the list is rebuilt.
            SetScreenPos(ScreenPos);
        }
    }

    public class DlgSocialRank : HorizontalMovablePanel
    {
        private MWinLabel mRankDesc;
        private CtrlSocialRankListContainer mRankListContainer;

        public DlgSocialRank(float VerticalMargin, float HorizontalMargin)
        {
            Vector3 pos;
            Load("WindowLayouts/SocialRankList");

            // The fixed position is right-aligned, inset by the margin plus a scaled 20 units,
            // while the hidden position is one width left of the screen.
            mFixedPosX = UnityEngine.Screen.width - mRect.width - HorizontalMargin - GetScreenScale(20f);
            mFixedPosY = VerticalMargin + GetScreenScale(20F);

            mHidePosX = -mRect.width;
            pos = new Vector3(mHidePosX, mFixedPosY, 0);
            SetScreenPos(pos);
        }

        public void SetData(CSNetBase.AccountRecordAckData rankpage)
        {
            string sRankDesc = MLDB.Instance.GetString("SocialRank_RankDesc");
            string sHonorName = MLDB.Instance.GetHonorName(MSceneData.Instance.mMyRecords.nHonorPoint);
            int nNextNeedWinDegree = MSceneData.Instance.GetNextHonorNeedWin();
            // The format string from the string table receives, in order, the honor name for the
            // player's points, the player's rank and the wins needed for the next honor.
            sRankDesc = string.Format(sRankDesc, sHonorName, MSceneData.Instance.mMyRecords.nRank, nNextNeedWinDegree);
            mRankDesc.SetText(sRankDesc);
            mRankListContainer.SetData(rankpage);
        }

        //========================================================================
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "RankListContainer")
            {
                mRankListContainer = new CtrlSocialRankListContainer();
                return mRankListContainer;
            }
            return base.CreateGroup(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "RankDesc")
            {
                mRankDesc = new MWinLabel();
                return mRankDesc;
            }
            return base.CreateLabel(winName);
        }


    }
}
