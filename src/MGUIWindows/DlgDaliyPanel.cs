/*
 * Builds the daily event panel, which holds a daily quest list and a recharge bonus list, each
 * with take buttons and a one-shot reward effect. DlgDaliyEventPanel.ResetItems passes each list
 * of info through a Ctrl, a scroll container and an item list, which builds and stacks one row per
 * entry and keys the rows by quest type or bonus ID. A take call goes down the same chain: it
 * greys the row's button, starts a RewardItemEffectDisplay over the row, and the panel's OnDraw
 * calls DrawEffect every frame on both lists to play the effect and clear it when it ends. The
 * take buttons report their quest type or bonus ID through the shared callback.
 */
using UnityEngine;
using System.Collections.Generic;
using MGameDefines;
using MGUIElements;

namespace MGUIWindows {
public class CtrlDailyQuestTakeBtn : MWinImageBtn {
    public uint mnQuestType;
    public CtrlDailyQuestTakeBtn() {
        
    }
    /// <summary>
    /// Ignored unless the button is shown, enabled and has a callback; mnQuestType is only
    /// meaningful after SetData enabled this button.
    /// </summary>
    public override void OnClick() {
        if(mbShow && mbEnabled && mCallback != null)
        {
            mCallback.OnClicked(mWinName , mnQuestType);
        }
    }
}
public class CtrlDailyQuestItem : MWindowGameCtrl {
    #region Data
    protected MWinLabel 		mtxtQuestDesc;
    protected MWinLabel 		mtxtComplete;
    protected CtrlProgressBar 	mProgressBarDailyQuest;
    protected MSmallTeamStatusLabel 	mDailyQuestPercent;
    protected CtrlDailyQuestTakeBtn 	mbtnDailyQuestTake;
    public MWinImage 		mimgTagTake;
    #endregion
    #region Init
    public CtrlDailyQuestItem() {
        Load("WindowLayouts/DailyQuestItem");
    }
    #endregion
    #region operator
    /// <summary>
    /// Three states in priority order: already taken (tag and completion text with CurCount
    /// formatted in), reached MaxCount but not taken (enabled white button carrying the quest
    /// type), or in progress (grey button with bar and percent). A taken quest shows as taken even
    /// if its count is below MaxCount.
    /// </summary>
    public void SetData(CSNetBase.DaliyQuestInfo info) {
        mtxtQuestDesc.SetText(info.QuestDesc);
        if(info.bTaken > 0)
        {
            mbtnDailyQuestTake.Enable(false);
            mbtnDailyQuestTake.SetImageColor(Color.gray);
            mimgTagTake.Show(true);
			mtxtComplete.Show(true);
            string compeltedText = MLDB.Instance.GetString("CtrlDailyQuestItem_txtComplete");
            compeltedText = string.Format(compeltedText, info.CurCount);
            mtxtComplete.SetText(compeltedText);
            mProgressBarDailyQuest.Show(false);
            mDailyQuestPercent.Show(false);
        }
        else if(info.CurCount >= info.MaxCount)
        {
            // Only this state enables the button and sets mnQuestType, so only a finished, untaken
            // quest can be clicked.
            mProgressBarDailyQuest.Show(false);
            mDailyQuestPercent.Show(false);
            mtxtComplete.Show(true);
            mtxtComplete.SetText(MLDB.Instance.GetString("CtrlDailyQuestItem_txtComplet_Take"));
            mbtnDailyQuestTake.Enable(true);
            mbtnDailyQuestTake.SetImageColor(Color.white);
            mbtnDailyQuestTake.mnQuestType = info.QuestType;
            mimgTagTake.Show(false);
        }
        else
        {
            mbtnDailyQuestTake.Enable(false);
            mbtnDailyQuestTake.SetImageColor(Color.gray);
            
            mProgressBarDailyQuest.Show(true);
            // Float division avoids integer truncation: 2 of 8 gives 0.25, shown as "25p";
            // FloorToInt means 2 of 3 shows "66p", not "67p".
            float fPercent = info.CurCount / (float)info.MaxCount;
            mProgressBarDailyQuest.Update(1f, fPercent);

            mDailyQuestPercent.Show(true);
            int nPercent = Mathf.FloorToInt(fPercent * 100);
            mDailyQuestPercent.SetText(nPercent.ToString() + "p");
            mimgTagTake.Show(false);
            mtxtComplete.Show(false);
        }
        
    }
    /// <summary>
    /// Local change only: greys the button and shows the tag, but leaves the completion text and
    /// bar as SetData set them.
    /// </summary>
    public void Take() {
        mbtnDailyQuestTake.Enable(false);
        mbtnDailyQuestTake.SetImageColor(Color.gray);
        mimgTagTake.Show(true);
    }	
	#endregion
    #region Controll
    public override MWindow CreateGroup(string winName) {
        if (winName == "ProgressBarDailyQuest") {
            mProgressBarDailyQuest = new CtrlProgressBar();
            return mProgressBarDailyQuest;
        }
        
        return base.CreateGroup(winName);
    }
    public override MWindow CreateImage(string winName) {
        if (winName == "btnDailyQuestTake") {
            mbtnDailyQuestTake = new CtrlDailyQuestTakeBtn();
            return mbtnDailyQuestTake; 
        } else if (winName == "imgTagTake") {
            mimgTagTake = new MWinImage();
            return mimgTagTake; 
        } 
        return base.CreateImage(winName);
    }
    public override MWindow CreateLabel(string winName) {
        if (winName == "txtQuestDesc") {
            mtxtQuestDesc = new MWinLabel();
            return mtxtQuestDesc; 
        }else if (winName == "txtComplete") {
            mtxtComplete = new MWinLabel();
            return mtxtComplete; 
        } else if (winName == "DailyQuestPercent") {
            mDailyQuestPercent = new MSmallTeamStatusLabel();
            return mDailyQuestPercent; 
        }
        return base.CreateLabel(winName);
    }
	#endregion
}
internal class CtrlDailyQuestItemList : MWinGroup {
    protected RewardItemEffectDisplay mGetEffect;
    /// <summary>
    /// Keyed by QuestType, so each quest type may appear once in a reset list; a duplicate makes
    /// Add throw.
    /// </summary>
    protected Dictionary<uint, CtrlDailyQuestItem> mDictInfo = new Dictionary<uint, CtrlDailyQuestItem>();
    public CtrlDailyQuestItemList() {
    }
    /// <summary>
    /// Same stacking as the other lists: y is the running sum of heights plus a scaled 5-unit gap,
    /// and the last gap is removed from the height. An empty list keeps the old size.
    /// </summary>
    public void ResetItems(List<CSNetBase.DaliyQuestInfo> itemlist) {
        mChildren.Clear();
        mDictInfo.Clear();
        float fTotalWidth = 0f;
        foreach(CSNetBase.DaliyQuestInfo item in itemlist) {
            
            CtrlDailyQuestItem ctrlitem = new CtrlDailyQuestItem();
            ctrlitem.SetData(item);
            mChildren.Add(ctrlitem);
            mDictInfo.Add(item.QuestType, ctrlitem);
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
    /// An unknown quest type does nothing. Otherwise the row is marked taken and the effect is
    /// centred on its tag image, at the tag's screen position plus half its width and height.
    /// </summary>
    public void Take(uint questType) {
        if(mDictInfo.ContainsKey(questType)) {
            mDictInfo[questType].Take();
            Vector3 posvec = mDictInfo[questType].mimgTagTake.ScreenPos;
            posvec.x += mDictInfo[questType].mimgTagTake.mRect.width / 2;
            posvec.y += mDictInfo[questType].mimgTagTake.mRect.height / 2;
            
            // Replaces any effect still playing, so only the latest take is animated.
            mGetEffect = new RewardItemEffectDisplay(posvec,
                                                        "GUI_MainMenu04",
                                                        "daliy_reward_icon_get");
            mGetEffect.SetSize(mDictInfo[questType].mimgTagTake.mRect.width,
                               mDictInfo[questType].mimgTagTake.mRect.height);
        }
        
    }
    
    /// <summary>
    /// Must be called every frame to animate; the reference is dropped as soon as IsAlive turns
    /// false.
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
/// <summary>
/// Scrolls the quest list and forwards resets, takes and effect drawing to it unchanged.
/// </summary>
public class CtrlDailyQuestItemContainer : MWinVirticalScrollCtrl {
    #region Data
    CtrlDailyQuestItemList mItemList;
    #endregion
    #region Init
    //call base for supporting bounce action in a movablewin
    public CtrlDailyQuestItemContainer() : base() {
        mItemList = new CtrlDailyQuestItemList();
        this.mMovableWin = mItemList;
        mChildren.Add(mItemList);
    }
	#endregion
    #region ButtonActions
    public void Take(uint questType) {
        mItemList.Take(questType);
    }
    public void ResetItems(List<CSNetBase.DaliyQuestInfo> itemlist) {
        mItemList.ResetItems(itemlist);
	}
    public void DrawEffect() {
        mItemList.DrawEffect();
    }
    #endregion
}
/// <summary>
/// Loads its own layout and wraps the quest container; its methods only forward to that container.
/// </summary>
public class CtrlDaliyQuestCtrl : MWindowGameCtrl {
    #region Data
    protected CtrlDailyQuestItemContainer mDailyQuestItemContainer;
    #endregion
    #region Init
    public CtrlDaliyQuestCtrl() {
        Load("WindowLayouts/DaliyQuestCtrl");
    }
    public void ResetItems(List<CSNetBase.DaliyQuestInfo> itemlist) {
        mDailyQuestItemContainer.ResetItems(itemlist);
    }
    public void Take(uint questType) {
        mDailyQuestItemContainer.Take(questType);
    }
    public override MWindow CreateGroup(string winName) {
        if(winName == "DailyQuestItemContainer" ) {
            mDailyQuestItemContainer = new CtrlDailyQuestItemContainer();
            return mDailyQuestItemContainer;
        }
        return base.CreateGroup(winName);
    }
	#endregion
    #region effect
    public void DrawEffect() {
        mDailyQuestItemContainer.DrawEffect();
    }
	#endregion
}

public class CtrlRechargeBonusBtn : MWinImageBtn {
    public uint mnID;
    public CtrlRechargeBonusBtn() {
        
    }
    public override void OnClick() {
        if(mbShow && mbEnabled && mCallback != null)
        {
            mCallback.OnClicked(mWinName , mnID);
        }
    }
}
public class CtrlRechargeBonusItem : MWindowGameCtrl {
    #region Data
    protected MWinLabel 		mtxtBonusDesc;
    public CtrlRechargeBonusBtn mbtnRechargeBonusTake;
    #endregion
    #region Init
    public CtrlRechargeBonusItem() {
        Load("WindowLayouts/RechargeBonusItem");
    }
    #endregion
    #region operator
    /// <summary>
    /// A zero Count leaves the button grey and disabled with mnID not set; any other count enables
    /// it and stores the bonus ID for the click.
    /// </summary>
    public void SetData(CSNetBase.RechargeBonusInfo info) {
        mtxtBonusDesc.SetText(info.QuestDesc);
        if(info.Count == 0)
        {
            mbtnRechargeBonusTake.Enable(false);
            mbtnRechargeBonusTake.SetImageColor(Color.gray);
        }
        else
        {
            mbtnRechargeBonusTake.Enable(true);
            mbtnRechargeBonusTake.SetImageColor(Color.white);
            mbtnRechargeBonusTake.mnID = info.ID;
        }
    }
    /// <summary>
    /// Only greys the button; the description is left unchanged.
    /// </summary>
    public void Take() {
        mbtnRechargeBonusTake.Enable(false);
        mbtnRechargeBonusTake.SetImageColor(Color.gray);
    }	
	#endregion
    #region Controll
    public override MWindow CreateImage(string winName) {
        if (winName == "btnRechargeBonusTake") {
            mbtnRechargeBonusTake = new CtrlRechargeBonusBtn();
            return mbtnRechargeBonusTake; 
        }
        return base.CreateImage(winName);
    }
    public override MWindow CreateLabel(string winName) {
        if (winName == "txtBonusDesc") {
            mtxtBonusDesc = new MWinLabel();
            return mtxtBonusDesc; 
        }
        return base.CreateLabel(winName);
    }
	#endregion
}
internal class CtrlRechargeBonusItemList : MWinGroup {
    protected RewardItemEffectDisplay mGetEffect;
    protected Dictionary<uint, CtrlRechargeBonusItem> mDictInfo = new Dictionary<uint, CtrlRechargeBonusItem>();
    public CtrlRechargeBonusItemList() {
    }
    /// <summary>
    /// Keyed by bonus ID, so IDs must be unique per reset or Add throws; rows are stacked with the
    /// same running y and scaled gap as the quest list.
    /// </summary>
    public void ResetItems(List<CSNetBase.RechargeBonusInfo> itemlist) {
        mChildren.Clear();
        mDictInfo.Clear();
        float fTotalWidth = 0f;
        foreach(CSNetBase.RechargeBonusInfo item in itemlist) {
            
            CtrlRechargeBonusItem ctrlitem = new CtrlRechargeBonusItem();
            ctrlitem.SetData(item);
            mChildren.Add(ctrlitem);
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
    public void DrawEffect() {
        if (mGetEffect != null) {
            mGetEffect.OnDraw();
            if(!mGetEffect.IsAlive()) {
                mGetEffect = null;
            }
        }
    }
    /// <summary>
    /// An unknown ID is ignored; otherwise the row is greyed and the effect is anchored to the take
    /// button rather than a tag image.
    /// </summary>
    public void Take(uint nID) {
        if(mDictInfo.ContainsKey(nID)) {
            mDictInfo[nID].Take();
            // Screen position plus half the width and height gives the button's centre.
            Vector3 posvec = mDictInfo[nID].mbtnRechargeBonusTake.ScreenPos;
            posvec.x += mDictInfo[nID].mbtnRechargeBonusTake.mRect.width / 2;
            posvec.y += mDictInfo[nID].mbtnRechargeBonusTake.mRect.height / 2;
            
            mGetEffect = new RewardItemEffectDisplay(posvec,
                                                        "GUI_MainMenu04",
                                                        "daliy_reward_icon_get");
            mGetEffect.SetSize(mDictInfo[nID].mbtnRechargeBonusTake.mRect.width,
                               mDictInfo[nID].mbtnRechargeBonusTake.mRect.width);
        }
        
    }
    
}
public class CtrlRechargeBonusItemContainer : MWinVirticalScrollCtrl {
    #region Data
    CtrlRechargeBonusItemList mItemList;
    #endregion
    #region Init
    //call base for supporting bounce action in a movablewin
    public CtrlRechargeBonusItemContainer() : base() {
        mItemList = new CtrlRechargeBonusItemList();
        this.mMovableWin = mItemList;
        mChildren.Add(mItemList);
    }
	#endregion
    #region ButtonActions
    public void ResetItems(List<CSNetBase.RechargeBonusInfo> itemlist) {
        mItemList.ResetItems(itemlist);
	}
    #endregion
    public void Take(uint nID) {
        mItemList.Take(nID);
    }
    #region effect
    public void DrawEffect() {
        mItemList.DrawEffect();
    }
	#endregion
}
/// <summary>
/// Loads the recharge layout and forwards resets, takes and effect drawing to its container.
/// </summary>
public class CtrlRechargeBonusCtrl : MWindowGameCtrl {
    #region Data
    protected CtrlRechargeBonusItemContainer mRechargeBonusItemContainer;
    #endregion
    #region Init
    public CtrlRechargeBonusCtrl() {
        Load("WindowLayouts/RechargeBonusCtrl");
    }
    public void ResetItems(List<CSNetBase.RechargeBonusInfo> itemlist) {
        mRechargeBonusItemContainer.ResetItems(itemlist);
    }
    public void Take(uint nID) {
        mRechargeBonusItemContainer.Take(nID);
    }
    public override MWindow CreateGroup(string winName) {
        if(winName == "RechargeBonusItemContainer") {
            mRechargeBonusItemContainer = new CtrlRechargeBonusItemContainer();
            return mRechargeBonusItemContainer;
        }
        return base.CreateGroup(winName);
    }
    #endregion
    #region effect
    public void DrawEffect() {
        mRechargeBonusItemContainer.DrawEffect();
    }
	#endregion
}

public class DlgDaliyEventPanel : MWindowGame {
    #region Data
    protected CtrlDaliyQuestCtrl mDaliyQuestCtrl;
    protected CtrlRechargeBonusCtrl mRechargeBonusCtrl;
    protected MWinImageBtn mbtnDaliyEventPanelBack;
    #endregion
    #region Init
    /// <summary>
    /// Pins x to 0 and centres the panel vertically in the space below fVertical; e.g. screen
    /// height 720, fVertical 100 and panel height 500 give y = 100 + (620 - 500) / 2 = 160.
    /// </summary>
    public DlgDaliyEventPanel(float fVertical) {
        Load("WindowLayouts/DaliyEventPanel");
        
        SetScreenPos(new Vector3(0, fVertical+(Screen.height-fVertical - mRect.height)/2, 0));
        
    }
	#endregion
    #region ButtonActions
    /// <summary>
    /// Rebuilds both lists from one event info, then reapplies position and callback so the newly
    /// created rows and buttons are placed and wired.
    /// </summary>
    public void ResetItems(CSNetBase.DaliyEventInfo eventInfo) {
        mDaliyQuestCtrl.ResetItems(eventInfo.lDaliyQuest);
        mRechargeBonusCtrl.ResetItems(eventInfo.lRecharge);
        SetScreenPos(ScreenPos);
        // The take buttons ignore clicks while their callback is null, and they are new after
        // every reset.
        SetCallback(mCallback);
    }
    /// <summary>
    /// Position is reapplied before the take, so the tag image's ScreenPos, which anchors the
    /// effect, reflects the panel's current place.
    /// </summary>
    public void TakeDaliyQuest(uint questType) {
        SetScreenPos(ScreenPos);
        mDaliyQuestCtrl.Take(questType);
    }
    public void TakeRechargeBonus(uint nID) {
        SetScreenPos(ScreenPos);
        mRechargeBonusCtrl.Take(nID);
    }
    #endregion
    #region Control
    public override MWindow CreateGroup(string winName) {
        if (winName == "DaliyQuestCtrl") {
            mDaliyQuestCtrl = new CtrlDaliyQuestCtrl();
            return mDaliyQuestCtrl;
        }
        else if (winName == "RechargeBonusCtrl") {
            mRechargeBonusCtrl = new CtrlRechargeBonusCtrl();
            return mRechargeBonusCtrl;
        }
        return base.CreateGroup(winName);
    }
    public override MWindow CreateImage(string winName) {
        if (winName == "btnDaliyEventPanelBack") {
            mbtnDaliyEventPanelBack = new MWinImageBtn();
            return mbtnDaliyEventPanelBack;
        }
        return base.CreateImage(winName);
    }
	#endregion
    #region Draw
    /// <summary>
    /// The effects are drawn after the base draw, so they appear over the rows; both controls must
    /// exist, or this throws.
    /// </summary>
    public override void OnDraw() {
        base.OnDraw();
        this.mDaliyQuestCtrl.DrawEffect();
        this.mRechargeBonusCtrl.DrawEffect();
    }
	#endregion
}
} // namespace MGUIWindows
