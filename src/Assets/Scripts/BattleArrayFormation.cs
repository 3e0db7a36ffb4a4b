/*
 * Runs the battle-array formation editing screen, which shows the formation dialog and the
 * edit-function dialog and turns their clicks into card actions. The card actions are opening a
 * per-slot card menu, swapping cards through an added TeamCardSelection component, and removing a
 * card. Whenever the shared mCardOpExchangeContext holds unsent changes, the formation is
 * submitted with BABaseFormationUpdateReq, the migrator enters system wait, and mWaitAckStatus
 * records which follow-up step is pending. OnBABaseFormationUpdateAck refreshes the formation
 * dialog and completes that step. OnUpdate watches for the swap component to finish.
 */
using UnityEngine;
using MGUIElements;
using MGUIWindows;

// 战斗编队界面
public class BattleArrayFormation : BaseSceneComponent
{
	/// <summary>
	/// Names the step that OnBABaseFormationUpdateAck finishes. Every send path first requires this
	/// to be None and the migrator not in system wait, so at most one update request is
	/// outstanding.
	/// </summary>
	public enum EWaitServerStatus
	{
		EWaitServer_None,
		EWaitServer_WaitEditFlush,
		EWaitServer_WaitExchangeDone,
		EWaitServer_WaitRemoveDone,
	}
	
	DlgBACardFormationAll mUIBACardFormationAll; // 卡牌编队
	DlgBattleArrayEditFunc mUIBattleArrayEditFunc; // 操作界面
	DlgBattleArrayTeamCardEdit mCardEditOps; // 卡牌操作菜单
	EWaitServerStatus mWaitAckStatus = EWaitServerStatus.EWaitServer_None; // 等待服务器状态
	/// <summary>
	/// Slot index taken from the click param when unsent edits have to be flushed first, so that
	/// the ack can open the card menu for that same slot.
	/// </summary>
	int mnPendingEditIdx = -1;
	/// <summary>
	/// Non-null only while a card swap is in progress; OnRestoreScene and OnUpdate branch on it.
	/// </summary>
	TeamCardSelection mTeamCardSelection;
	public bool mbComplete = false; // 卡牌编队界面是否返回
	Tutorial1 mTutorial;
	
	public override void OnPauseHideScene()
	{
		if (mUIBACardFormationAll != null)
            mUIBACardFormationAll.MoveOut();
		if (mUIBattleArrayEditFunc != null)
			mUIBattleArrayEditFunc.MoveOut();
		if (mTeamCardSelection != null)
			mTeamCardSelection.PauseHideScene();
		// Dropping the reference closes the card menu, so it is neither drawn nor given input once
		// the scene resumes.
		mCardEditOps = null;		
	}
	
	public override void OnRestoreScene()
	{
		// During a swap the dialogs stay hidden on restore; OnUpdate moves them back in once the
		// swap component reports completion.
		if (mTeamCardSelection != null)
			mTeamCardSelection.OnRestoreScene();
		else
		{
			if (mUIBattleArrayEditFunc != null)
				mUIBattleArrayEditFunc.MoveIn();
			if (mUIBACardFormationAll != null)
				mUIBACardFormationAll.MoveIn();
		}
	}
	
	public override bool OnClicked( string winName,long param)
	{
        mSoundMgr.PlaySound("btn_click");

        if (winName == "btnBAEditBack")
        {
            // 返回
            mbComplete = true;
        }
        else if (winName == "CtrlBABaseCard")
        {
            // 操作界面
            if(MSceneData.Instance.mCardOpExchangeContext.IsDataDirty())
            {
				// 有数据编辑
				if(!mMigrator.IsSystemWait && mWaitAckStatus == EWaitServerStatus.EWaitServer_None)
				{
					// 请求提交
					NetworkManager.Instance.BABaseFormationUpdateReq(
						MSceneData.Instance.mCardOpExchangeContext.BAEditBaseSrl,
						MSceneData.Instance.mCardOpExchangeContext.GetEditFormation());
					mMigrator.SystemWait();
					mWaitAckStatus = EWaitServerStatus.EWaitServer_WaitEditFlush;
					mnPendingEditIdx = (int)param;
				}				
            }
			else
			{
	            // 显示卡牌操作		
				MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_BattleArray);
	            if (mCardEditOps == null)
	            {
	                mCardEditOps = new DlgBattleArrayTeamCardEdit((int)param);
	                mCardEditOps.SetCallback(this);
	            }
			}
			// Clicking a card during the first-formation tutorial ends it, tells the server the
			// step is done and marks it done locally, so OnStart will not start it again.
			if(mTutorial != null && mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFormation0)
			{
				// 第一次编辑战斗信息
				MonoBehaviour.Destroy(mTutorial);
				mTutorial = null;
				NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstBAFormation);
			    MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAFormation);
			}
        }
		else if(winName == "BattleArrayTeamCardEdit")
		{
			// 全卡牌操作菜单
			mCardEditOps = null;
		}
		else if(winName == "ChangeBtn")
		{
			// 卡牌交换
			mCardEditOps = null;
			// The swap component takes over the screen while both dialogs slide out; its
			// completion is detected in OnUpdate, not here.
			mTeamCardSelection = gameObject.AddComponent("TeamCardSelection") as TeamCardSelection;
			MSceneData.Instance.mCardOpExchangeContext.StartEdit((int)param);
			mUIBACardFormationAll.MoveOut();
			mUIBattleArrayEditFunc.MoveOut();
		}
		else if(winName == "CardRemoveBtn")
		{
			mCardEditOps = null;
			// A successful remove that leaves unsent changes is submitted. Any other result,
			// including a success that leaves nothing unsent, is passed to ShowCardOpMsgBox.
			ECardOpResult eRet = MSceneData.Instance.mCardOpExchangeContext.RemoveCard((int)param);
			if(eRet == ECardOpResult.ECardOp_Success
				&& MSceneData.Instance.mCardOpExchangeContext.IsDataDirty())
			{
				// 有数据编辑
				if(!mMigrator.IsSystemWait && mWaitAckStatus == EWaitServerStatus.EWaitServer_None)
				{
					// 请求提交
					NetworkManager.Instance.BABaseFormationUpdateReq(
						MSceneData.Instance.mCardOpExchangeContext.BAEditBaseSrl,
						MSceneData.Instance.mCardOpExchangeContext.GetEditFormation());
					mMigrator.SystemWait();
					mWaitAckStatus = EWaitServerStatus.EWaitServer_WaitRemoveDone;
				}	
			}
			else
				mMigrator.ShowCardOpMsgBox(eRet);
		}

        return base.OnClicked(winName, param);
    }

	/// <summary>
	/// Refreshes the formation dialog from mBattleArrayUserInfo for every ack, then resolves the
	/// pending step. For example, a click on slot 3 with dirty data sets WaitEditFlush and index 3,
	/// so this ack opens the menu for slot 3.
	/// </summary>
	public void OnBABaseFormationUpdateAck(long nBaseSrl, CSNetBase.CardFormation lDefFormation, CSNetBase.CardFormation lOldDefFormation)
    {
		if (mUIBACardFormationAll != null)
        {
			mUIBACardFormationAll.SetItem(MSceneData.Instance.mBattleArrayUserInfo);
            mUIBACardFormationAll.SetCallback(this);
        }
		
		MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_BattleArray);
		if(mWaitAckStatus == EWaitServerStatus.EWaitServer_WaitEditFlush)
		{
			// 卡牌操作菜单
            if (mCardEditOps == null)
            {
                mCardEditOps = new DlgBattleArrayTeamCardEdit(mnPendingEditIdx);
                mCardEditOps.SetCallback(this);
            }
			mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
		}
		else if(mWaitAckStatus == EWaitServerStatus.EWaitServer_WaitExchangeDone)
		{
			mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
			if (mUIBattleArrayEditFunc != null)
				mUIBattleArrayEditFunc.MoveIn();
			if (mUIBACardFormationAll != null)
				mUIBACardFormationAll.MoveIn();
		}
		else if(mWaitAckStatus == EWaitServerStatus.EWaitServer_WaitRemoveDone)
		{
			mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
			// Reapplies the dialog's current screen position after SetItem has refreshed its
			// contents.
			if (mUIBACardFormationAll != null)
				mUIBACardFormationAll.SetScreenPos(mUIBACardFormationAll.ScreenPos);
		}
    }
	
	protected override void OnSceneDestroy ()
	{
		base.OnSceneDestroy ();
	}
	
	protected override void OnStart()
    {
        base.OnStart();

		// Both dialogs are laid out using the base info bar height.
		mUIBACardFormationAll = new DlgBACardFormationAll(mBaseInfoMgr.BarHeight);
		mUIBACardFormationAll.SetItem(MSceneData.Instance.mBattleArrayUserInfo);
        mUIBACardFormationAll.SetCallback(this);
        mUIBACardFormationAll.MoveIn();
		
		mUIBattleArrayEditFunc = new DlgBattleArrayEditFunc(mBaseInfoMgr.BarHeight);
		mUIBattleArrayEditFunc.SetCallback(this);
		mUIBattleArrayEditFunc.MoveIn();
		
		// 引导
		if(!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAFormation))
		{
			mTutorial = gameObject.GetComponent("Tutorial1") as Tutorial1;
			if(mTutorial != null && mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFormation0)
			{
				mTutorial.NextStep(mUIBACardFormationAll.GetFirstSlot());
			}
		}
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
		
		// Once the swap finishes, this destroys the component, purges image resources and ends the
		// edit. Unsent changes are then submitted, and the ack brings the dialogs back; otherwise
		// they come back right away.
		if(mTeamCardSelection != null && mTeamCardSelection.mbCompleted)
		{
			MonoBehaviour.Destroy(mTeamCardSelection);
			mTeamCardSelection = null;

            mMigrator.PurgeImgRes();

			MSceneData.Instance.mCardOpExchangeContext.EndEdit();
			
			
			if(MSceneData.Instance.mCardOpExchangeContext.IsDataDirty())
			{
				// 有数据编辑
				if(!mMigrator.IsSystemWait && mWaitAckStatus == EWaitServerStatus.EWaitServer_None)
				{
					// 请求提交
					NetworkManager.Instance.BABaseFormationUpdateReq(
						MSceneData.Instance.mCardOpExchangeContext.BAEditBaseSrl,
						MSceneData.Instance.mCardOpExchangeContext.GetEditFormation());
					mMigrator.SystemWait();
					mWaitAckStatus = EWaitServerStatus.EWaitServer_WaitExchangeDone;
				}			
			}
			else
			{
				if (mUIBattleArrayEditFunc != null)
					mUIBattleArrayEditFunc.MoveIn();
				if (mUIBACardFormationAll != null)
					mUIBACardFormationAll.MoveIn();
			}
		}
    }
	
    protected override bool OnDrawGUI()
    {
        GUI.depth = 8;


		// Draw order places the card menu above both dialogs.
		if (mUIBattleArrayEditFunc != null)
			mUIBattleArrayEditFunc.OnDraw();
		if (mUIBACardFormationAll != null)
        	mUIBACardFormationAll.OnDraw();
		if (mCardEditOps != null)
			mCardEditOps.OnDraw();
		
		bool bReturn = base.OnDrawGUI();
		// While a tutorial exists it draws last, handles its own input here and makes this method
		// return true whatever the base returned.
		if(mTutorial != null)
		{
			mTutorial.OnDrawGUI();
			mTutorial.OnInput();
			return true;
		}
        return bReturn;
    }

    protected override void OnInput()
    {	
		// An open card menu takes all input; neither the dialogs nor the base see any.
		if(mCardEditOps != null)
		{
			mCardEditOps.OnInput();
			return;
		}
		if (mUIBattleArrayEditFunc != null)
			mUIBattleArrayEditFunc.OnInput();
		if (mUIBACardFormationAll != null)
        	mUIBACardFormationAll.OnInput();
        base.OnInput();
    }
}
