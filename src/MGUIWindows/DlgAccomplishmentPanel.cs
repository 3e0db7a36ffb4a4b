/*
 * Renders accomplishment rows and their reward buttons, and swaps a row in place when its reward
 * is taken. CtrlAccomplishmentItemList builds one CtrlAccomplishmentItem per AccomplishmentInfo,
 * stacks the rows vertically and keeps a dictionary from accomplishment ID to row. A later Take
 * call looks that row up, starts a reward effect over its tag image and replaces the row with one
 * built from the updated info. DrawEffect must keep being called so the effect plays and is then
 * dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using MGameDefines;
using MGUIElements;

namespace MGUIWindows {
public class CtrlAccomplishmentTakeBtn : MWinImageBtn {
    /// <summary>
    /// Set by SetData only when the row is completed and not yet taken; OnClick sends it as the
    /// clicked accomplishment's ID.
    /// </summary>
    public uint mnAccomplishId;
    public CtrlAccomplishmentTakeBtn() {
        
    }
    /// <summary>
    /// Forwards the window name and mnAccomplishId only while the button is shown and enabled and
    /// has a callback; otherwise the click is ignored.
    /// </summary>
    public override void OnClick() {
        if(mbShow && mbEnabled && mCallback != null)
        {
            mCallback.OnClicked(mWinName , mnAccomplishId);
        }
    }
}
public class CtrlAccomplishmentItem : MWindowGameCtrl {
    #region Data
    protected MWinLabel 		mtxtDesc;
    protected MWinLabel 		mtxtComplete;
    protected CtrlProgressBar 	mProgressBarAccomplishment;
    protected MSmallTeamStatusLabel 	mAccomplishmentPercent;
    protected CtrlAccomplishmentTakeBtn 	mbtnAccomplishmentTake;
    public MWinImage 		mimgTagTake;
    #endregion
    #region Init
    public CtrlAccomplishmentItem() {
        Load("WindowLayouts/AccomplishmentItem");
    }
    #endregion
    #region operator
    /// <summary>
    /// Puts the row in one of three states: taken (grey disabled button, tag and completion text),
    /// completed and awaiting take (white enabled button with its ID set), or in progress (grey
    /// disabled button with a progress bar and percent label).
    /// </summary>
    public void SetData(CSNetBase.AccomplishmentInfo info) {
        mtxtDesc.SetText(info.Desc);
        if(info.bTaken > 0)
        {
            mbtnAccomplishmentTake.Enable(false);
            mbtnAccomplishmentTake.SetImageColor(Color.gray);
            mimgTagTake.Show(true);
			mtxtComplete.Show(true);
            string compeltedText = MLDB.Instance.GetString("CtrlDailyQuestItem_txtComplete");
            compeltedText = string.Format(compeltedText, info.CurCount);
            mtxtComplete.SetText(compeltedText);
            mProgressBarAccomplishment.Show(false);
            mAccomplishmentPercent.Show(false);
        }
        else
        {
			// IDs whose integer division by 1000 gives 4 (4000 to 4999) count as completed while
			// CurCount is below MaxCount, e.g. ID 4002 with 0 of 1; all other IDs complete at
			// CurCount >= MaxCount, e.g. ID 1005 with 5 of 5.
			bool bCompleted = false;
			// handle nickname error
			if(info.ID / 1000 == 4) {
				if(info.CurCount < info.MaxCount) {
					bCompleted = true;
				} 
			}
			else if(info.CurCount >= info.MaxCount) {
				bCompleted = true;
			}
			if(bCompleted)
			{
                mbtnAccomplishmentTake.Enable(true);
                mbtnAccomplishmentTake.SetImageColor(Color.white);
                mbtnAccomplishmentTake.mnAccomplishId = info.ID;
                mimgTagTake.Show(false);
                mtxtComplete.Show(true);
                mtxtComplete.SetText(MLDB.Instance.GetString("CtrlDailyQuestItem_txtComplet_Take"));
                mProgressBarAccomplishment.Show(false);
                mAccomplishmentPercent.Show(false);
			} else {
	            mbtnAccomplishmentTake.Enable(false);
	            mbtnAccomplishmentTake.SetImageColor(Color.gray);
                mimgTagTake.Show(false);
				mtxtComplete.Show(false);
	            
	            mProgressBarAccomplishment.Show(true);
	            // Float division keeps the fraction: 3 of 5 gives 0.6, floored below to 60 and
	            // shown as "60p".
	            float fPercent = info.CurCount / (float)info.MaxCount;
				// handle nickname error
				if(info.ID / 1000 == 4) {
	            	fPercent = 0;
	        	}
	            mProgressBarAccomplishment.Update(1f, fPercent);
	
	            mAccomplishmentPercent.Show(true);
	            int nPercent = Mathf.FloorToInt(fPercent * 100);
	            mAccomplishmentPercent.SetText(nPercent.ToString() + "p");
	        }
        }
    }
    #endregion
    #region Controll
    /// <summary>
    /// Each matched layout name binds the new window to its field. Other names fall through to the
    /// base factory, so a field stays null if the layout never supplies its name.
    /// </summary>
    public override MWindow CreateGroup(string winName) {
        if (winName == "ProgressBarAccomplishment") {
            mProgressBarAccomplishment = new CtrlProgressBar();
            return mProgressBarAccomplishment;
        }
        
        return base.CreateGroup(winName);
    }
    public override MWindow CreateImage(string winName) {
        if (winName == "btnAccomplishmentTake") {
            mbtnAccomplishmentTake = new CtrlAccomplishmentTakeBtn();
            return mbtnAccomplishmentTake; 
        } else if (winName == "imgTagTake") {
            mimgTagTake = new MWinImage();
            return mimgTagTake; 
        } 
        return base.CreateImage(winName);
    }
    public override MWindow CreateLabel(string winName) {
        if (winName == "txtDesc") {
            mtxtDesc = new MWinLabel();
            return mtxtDesc; 
        }else if (winName == "txtComplete") {
            mtxtComplete = new MWinLabel();
            return mtxtComplete; 
        } else if (winName == "AccomplishmentPercent") {
            mAccomplishmentPercent = new MSmallTeamStatusLabel();
            return mAccomplishmentPercent; 
        }
        return base.CreateLabel(winName);
    }
    #endregion
}
internal class CtrlAccomplishmentItemList : MWinGroup {
    protected RewardItemEffectDisplay mGetEffect;
    /// <summary>
    /// Maps accomplishment ID to its row so Take can find the row for a server update.
    /// </summary>
    protected Dictionary<uint, CtrlAccomplishmentItem> mDictInfo = new Dictionary<uint, CtrlAccomplishmentItem>();
    public CtrlAccomplishmentItemList() {
    }
    /// <summary>
    /// Rebuilds every row. Each row's y is the running total of earlier heights plus a 5-unit
    /// scaled gap; e.g. two rows of height 100 with a gap of 5 sit at y 0 and 105, and the list
    /// height is 210 - 5 = 205. An empty list leaves the previous size in place.
    /// </summary>
    public void ResetItems(List<CSNetBase.AccomplishmentInfo> itemlist) {
        mChildren.Clear();
        mDictInfo.Clear();
        float fTotalWidth = 0f;
        foreach(CSNetBase.AccomplishmentInfo item in itemlist) {
            
            CtrlAccomplishmentItem ctrlitem = new CtrlAccomplishmentItem();
            ctrlitem.SetData(item);
            mChildren.Add(ctrlitem);
            // A duplicate ID throws here, after the row was already added to mChildren.
            mDictInfo.Add(item.ID, ctrlitem);
            ctrlitem.mRect.y = fTotalWidth;
            fTotalWidth += ctrlitem.mRect.height + 
                            GetScreenScale(5);
        }
        if (mChildren.Count > 0) {
            mRect.width = mChildren[0].mRect.width;
            mRect.height = fTotalWidth - GetScreenScale(5);
        }
    }
    
    /// <summary>
    /// Plays the reward effect over the old row's tag and replaces that row with one built from
    /// updatedItem, at the same rect.
    /// </summary>
    public void Take(CSNetBase.AccomplishmentInfo updatedItem) {
		// nickname错误处理
		uint nItemID = updatedItem.ID;
		// If the updated ID is not shown, the row under ID - 1 is replaced instead; for ID 0 the
		// uint subtraction wraps, the lookup fails and nothing happens.
		if(!mDictInfo.ContainsKey(updatedItem.ID)) {
			nItemID = updatedItem.ID - 1;
		}
        if(mDictInfo.ContainsKey(nItemID)) {
			Vector3 posvec = mDictInfo[nItemID].mimgTagTake.ScreenPos;
            posvec.x += mDictInfo[nItemID].mimgTagTake.mRect.width / 2;
            posvec.y += mDictInfo[nItemID].mimgTagTake.mRect.height / 2;
            mGetEffect = new RewardItemEffectDisplay(posvec,
                                                        "GUI_MainMenu04",
                                                        "daliy_reward_icon_get");
            mGetEffect.SetSize(mDictInfo[nItemID].mimgTagTake.mRect.width,
                               mDictInfo[nItemID].mimgTagTake.mRect.height);

			// 切换到新的成就
			CtrlAccomplishmentItem ctrlitem = new CtrlAccomplishmentItem();
			ctrlitem.SetData(updatedItem);
			// Copying the rect keeps the new row in the old row's slot, so the stacked layout
			// needs no recalculation.
			ctrlitem.mRect = mDictInfo[nItemID].mRect;
			mChildren.Remove(mDictInfo[nItemID]);
			mDictInfo.Remove(nItemID);
			// The new row is appended to the end of mChildren rather than put at the old index, so
			// only its position in the child list changes, not its place on screen.
			mChildren.Add(ctrlitem);
			mDictInfo.Add(updatedItem.ID, ctrlitem);

        }
        
    }
    
    /// <summary>
    /// Only one effect is held at a time, and a new Take replaces it; once the effect stops being
    /// alive the reference is cleared.
    /// </summary>
    public void DrawEffect() {
        if (mGetEffect != null) {
            mGetEffect.OnDraw();
            if(!mGetEffect.IsAlive()) {
                mGetEffect = null;
            }
        }
    }
}
} // namespace MGUIWindows
