/*
 * Runs the battle-season menu scene. It turns button clicks into server requests and routes the
 * server's replies into shared MSceneData and a child SeasonBattleSeason component. Every request
 * goes through NetworkManager and is gated by mMigrator's system-wait flag, which each Ack handler
 * releases first. After a successful season init, the SeasonBattleSeason component owns pause and
 * restore handling until OnUpdate sees its mbCompleted flag, destroys it and slides the menus back
 * in. Tutorial1 components are created in OnStart and OnClicked, drawn and fed input in OnDrawGUI,
 * and chained or removed in OnUpdate.
 */
using UnityEngine;
using System;
using MGUIElements;
using MGUIWindows;
using CSNetBase;
using MGameSystem;

/// <summary>
/// Implements IBattleSeasonStub so the GameBattleSeasonStub registered in OnAwake can call the Ack
/// methods below.
/// </summary>
public class SeasonBattleContrller : MainFunctionScene, IBattleSeasonStub
{
	#region hierarchy
	// for network
	GameBattleSeasonStub mNetStubBattleSeason;

	// for UI
	MGUIWindows.DlgBattleSeasonMain mUIBattleSeasonMain;

    // 시즌전
    SeasonBattleSeason mSeasonInfo;

    // 튜토리얼
    Tutorial1 mTutorial;

    #endregion

    // 튜토리얼 대화 ID
    const uint TutorialTalkChampTicketNeeded = 81;
    /// <summary>
    /// Each talk ID is passed as both Init arguments, and OnUpdate reads nStartTalkId back to tell
    /// the 91 and 102 tutorials apart.
    /// </summary>
    const uint TutorialTalkFirstPKFormation = 82;
    const uint TutorialTalkFirstEnterPK = 91;
    const uint TutorialTalkChampTicketMax = 102;

    /// <summary>
    /// While a season is open, hiding is left entirely to it. The early return skips both the menu
    /// MoveOut and the base hide.
    /// </summary>
    public override void OnPauseHideScene()
    {
        if (mSeasonInfo != null)
        {
            mSeasonInfo.PauseHideScene();
            return;
        }

        if (mUIBattleSeasonMain != null)
            mUIBattleSeasonMain.MoveOut();

        base.OnPauseHideScene();
    }

    /// <summary>
    /// Mirrors OnPauseHideScene: an open season restores itself, and the menu and base restore are
    /// skipped.
    /// </summary>
    public override void OnRestoreScene()
    {
        if (mSeasonInfo != null)
        {
            mSeasonInfo.RestoreScene();
            return;
        }

        if (mUIBattleSeasonMain != null)
            mUIBattleSeasonMain.MoveIn();

        base.OnRestoreScene();
    }

    public override void ShowMyInfo()
    {
        // During a fight the info view is refused and mbPauseHide is reset to false instead of
        // calling the base.
        if (mSeasonInfo != null && mSeasonInfo.IsFighting())
        {
            mMigrator.ShowMsgByMsgID("cant_show_userinfo_in_battle");
            mbPauseHide = false;
        }
        else
            base.ShowMyInfo();
    }

	#region network query functions
    
	/// <summary>
	/// Both senders drop the call while an earlier request is still waiting, so a double tap sends
	/// only once. The matching Ack clears the wait through SystemDone.
	/// </summary>
	public void SendEnterSeasonGroupReq(uint nGroupId)
	{
		if (!mMigrator.IsSystemWait)
		{
			NetworkManager.Instance.EnterSeasonGroupReq(nGroupId);
			mMigrator.SystemWait();
		}
	}

	public void SendSeasonBattleStartReq(uint nRivalASN)
	{
		if (!mMigrator.IsSystemWait)
		{
			NetworkManager.Instance.SeasonBattleStartReq(nRivalASN);
			mMigrator.SystemWait();
		}
	}

	#endregion

	#region receive packet
	// network callback
	public void BattleSeasonInitAck(int nResult, MatchSeason seasonData, BattleSeasonRecord record)
	{
		// Released before the result check, so a failed reply also unblocks later requests.
		mMigrator.SystemDone();
		
		if (nResult == (int)ENetAckResult.Success)
		{
            MSceneData.Instance.mMatchSeason.InitSeason(seasonData);
            MSceneData.Instance.mMatchSeason.SetSeasonRecord(record);

            // The new component gets the scene background, and both menus slide out; OnUpdate
            // reverses this once the component reports mbCompleted.
            mSeasonInfo = gameObject.AddComponent("SeasonBattleSeason") as SeasonBattleSeason;
            mSeasonInfo.mBackground = mBackground;

            mUIMainFunction.MoveOut();
            mUIBattleSeasonMain.MoveOut();
        }
		else
		{
			// On failure, any running tutorial is destroyed so it no longer overlays the scene.
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);

			// 튜토리얼
			if (mTutorial != null)
			{
				Destroy(mTutorial);
				mTutorial = null;
			}
		}
	}

	public void EnterSeasonGroupAck(int nResult, string sRuleDesc, CSNetBase.BattleSeasonContext battleContext)
	{
		mMigrator.SystemDone();
		
		if (nResult == (int)ENetAckResult.Success)
		{
            MSceneData.Instance.mMatchSeason.SetSeasonRecord(battleContext.record);
            MSceneData.Instance.mMatchSeason.Rivals = battleContext.Rivals;

            if (mSeasonInfo != null)
                mSeasonInfo.OnEnterSeasonGroup(true);
        }
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);

			// Server-supplied rule text is shown after the error box, and only when it is
			// non-empty.
			if (sRuleDesc != null && sRuleDesc.Length > 0)
				mMigrator.ShowMsg(sRuleDesc);

			// 튜토리얼
			if (mTutorial != null)
			{
				Destroy(mTutorial);
				mTutorial = null;
			}

            // The season component is told about failure as well as success; with no component,
            // both notices are skipped.
            if (mSeasonInfo != null)
                mSeasonInfo.OnEnterSeasonGroupFailed();
        }
    }

    public void SeasonBattleStartAck(int nResult, SeasonBattleLog seasonBattleLog)
    {
        mMigrator.SystemDone();

        if (nResult == (int)ENetAckResult.Success)
        {
            // The new log replaces the stored one, and UpdateRivalBySeasonBattleLog then refreshes
            // rival data from it.
            MSceneData.Instance.mSeasonBattleLog = seasonBattleLog;
            MSceneData.Instance.UpdateRivalBySeasonBattleLog();

            if (mSeasonInfo != null)
                mSeasonInfo.OnSeasonBattleStartAck();
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

	public void SeasonBattleResultAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog, CSNetBase.BattleSeasonReward rewardInfo)
	{
		mMigrator.SystemDone();
		
		if (nResult == (int)ENetAckResult.Success)
		{
			MSceneData.Instance.mSeasonBattleLog = seasonBattleLog;
			MSceneData.Instance.UpdateRivalBySeasonBattleLog();

            // Starts at 0 and is filled by reference in OnBattleSeasonReward; if that call leaves
            // it unchanged, 0 is handed to the season component.
            int nRewardMedal = 0;
            MSceneData.Instance.mMatchSeason.OnBattleSeasonReward(rewardInfo, ref nRewardMedal);

            if (mSeasonInfo != null)
                mSeasonInfo.OnSeasonBattleResultAck(nRewardMedal);
        }
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}

	public void EnterBattleArrayMainAck(int nResult, byte bIsFirst, CSNetBase.BattleArrayUserInfo myBattleArrayInfo, CSNetBase.CardInventory cardBAInven)
	{
		mMigrator.SystemDone();
		
		if (nResult == (int)ENetAckResult.Success)
		{
			MSceneData.Instance.mBattleArrayUserInfo = myBattleArrayInfo;
			// Receive time is taken from the local clock.
			MSceneData.Instance.mBAUserInfoRecvTime = System.DateTime.Now;
			
			// Cleared before refilling, keyed by nCardSrl; Dictionary.Add throws if two cards in
			// the list share a serial.
			MSceneData.Instance.mDictBACardInventory.Clear();
			foreach (CardInfo info in cardBAInven.CardList)
				MSceneData.Instance.mDictBACardInventory.Add(info.nCardSrl, info);
			
			// Migration happens only after the array data and inventory are stored.
			mMigrator.MigrateTo(MGameDefines.MSceneIDs.BattleArrayScene);
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	
	public void LeaveBattleArrayMainAck(int nResult)
	{
	}
	
	public void BABaseFormationUpdateAck(int nResult, long nBaseSrl, CardFormation lDefFormation, CardFormation lOldDefFormation)
	{
	}
	
	public void BAGetBasePropertyAck(int nResult, long nBaseSrl, uint nTakeProperty, uint nReadyProperty, uint nProducing, uint nNextReadyTime)
	{
	}
	
	public void BAFindRivalAck(int nResult, byte bVisit, long nRevengeLogSrl, BattleArrayUserInfo rivalBattleArrayInfo, CardInventory rivalCardBAInven)
	{
	}
	
	public void BAAttackAck(int nResult, BattleArrayBattleLog baBattleLog)
	{
	}
	
	public void BAGetDefLogAck(int nResult, BattleArrayBattleLogBriefList defLogList)
	{
	}
	
	public void BAReplayBattleAck(int nResult, BattleArrayReplayData replayData, CardInventory cardBAReplayInven, BattleArrayBattleLog baBattleLog)
	{
	}

	public void BAAttackEndAck(int nResult)
	{
	}
	
	public void BARevengeAck(int nResult, long nLogSrl)
	{
	}

	public void BAGetAtkLogAck(int nResult, BattleArrayBattleLogBriefList defLogList)
	{
	}

	public void BAGetRankAck(int nResult, BattleArrayRankList lRankList)
	{
	}

	public void BAVisitAck(int nResult)
	{
	}
	
	public void BABaseUpdateAck(int nResult, BattleArrayBaseInfo updatedInfo)
	{
	}
	#endregion

	#region UI callback
	/// <summary>
	/// Returns true without calling the base handler.
	/// </summary>
	protected override bool OnBtnPK()
	{
		return true;
	}
	
	public override bool OnClicked(string winName, long param)
	{
		// The click sound plays for every click, including names this method does not handle.
		mSoundMgr.PlaySound("btn_click", false);

		// Checks run in order, and the first match wins. With no entry ticket and FirstEnterPK
		// unfinished, talk 81 points at the quest button, even if the team is also short of cards.
		// Next, an unfinished formation with too few cards gives talk 82. Then a team with no
		// usable card gets a message. Only otherwise does the season init request go out.
		if (winName == "Btn1v1Battle")
		{
			// 튜토리얼인 경우 종료시킨다
			if (mTutorial != null)
			{
				Destroy(mTutorial);
				mTutorial = null;
			}

			if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterPK) &&
				MSceneData.Instance.GetInvenItemCount((uint)MGameDefines.MEItemConst.MatchSeasonEnterItemId) == 0)
			{
				mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
				mTutorial.Init(TutorialTalkChampTicketNeeded, TutorialTalkChampTicketNeeded,
				               mUIMainFunction.mFuncList.mQuestBtn);
				return true;
			}
			else if(!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstPKFormationEnd) &&
			             !MSceneData.Instance.TeamHasEnoughCardForPK())
			{
				mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
				mTutorial.Init(TutorialTalkFirstPKFormation, TutorialTalkFirstPKFormation,
				               mUIMainFunction.mFuncList.mFormationBtn);

				// The formation-start step is reported and marked done only once, so repeat clicks
				// do not resend it.
				if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstPKFormationStart))
				{
					NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstPKFormationStart);
					MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstPKFormationStart);
				}
				return true;
			}
			else if(!MSceneData.Instance.TeamHasCardForPK())
			{
				// 대전참여 불가
				mMigrator.ShowMsgByMsgID("BattleSeason_NoCardForPK");
				return true;
			}
			else
			{
				// 시즌 매칭 처리
				if (!mMigrator.IsSystemWait)
				{
					// The reply arrives in BattleSeasonInitAck.
					NetworkManager.Instance.BattleSeasonInitReq();
					mMigrator.SystemWait();
				}
            }
		}
		else if (winName == "BtnGVGBattle")
		{
			if (!mMigrator.IsSystemWait)
			{
				NetworkManager.Instance.EnterBattleArrayMainReq();
				mMigrator.SystemWait();
			}
		}

		// Every name falls through to the base handler, except the branches above that return true
		// early.
		return base.OnClicked(winName, param);
	}

    // 각종 Alarm update
    public override void UpdateNewAlarm()
    {
        base.UpdateNewAlarm();

        if (mUIBattleSeasonMain != null)
        {
            // 대전참여권
            uint nPKCount = MSceneData.Instance.GetInvenItemCount((uint)MGameDefines.MEItemConst.MatchSeasonEnterItemId);
            // The alarm shows the entry-ticket count, or 0 when no ticket is held.
            if (nPKCount > 0)
                mUIBattleSeasonMain.SetPKAlarm(nPKCount);
            else
                mUIBattleSeasonMain.SetPKAlarm(0);

            // A pending defence count takes priority. Only when it is zero can the unfinished
            // FirstEnterBA step at a qualifying team level show 1. Otherwise SetDefAlarm is not
            // called.
            if (MSceneData.Instance.mAccountBrief.PendingBADefCnt > 0)
            {
                mUIBattleSeasonMain.SetDefAlarm(MSceneData.Instance.mAccountBrief.PendingBADefCnt);
            }
            else if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterBA) &&
                     MSceneData.Instance.GetTeamLevel() >= MSceneData.Instance.mBAOpenLv)
            {
                mUIBattleSeasonMain.SetDefAlarm(1);
            }
        }
    }
	#endregion

	#region overridables
	protected override void OnAwake()
	{
		base.OnAwake();

		// The stub is built with this scene as its callback target and must be removed in
		// OnSceneDestroy.
		mNetStubBattleSeason = new GameBattleSeasonStub(this);
		NetworkManager.Instance.AddStub(mNetStubBattleSeason);
	}
	
	protected override void OnSceneDestroy()
	{
		base.OnSceneDestroy();
		
		NetworkManager.Instance.RemoveStub(mNetStubBattleSeason);
	}

	protected override void OnStart(string sBackgdSound)
	{
		// The sBackgdSound argument is ignored; "main_fight_tempo" is always passed.
		base.OnStart("main_fight_tempo");

        // UI 생성
		mUIBattleSeasonMain = new MGUIWindows.DlgBattleSeasonMain(mBaseInfoMgr.BarHeight, mUIMainFunction.Width);
		mUIBattleSeasonMain.SetCallback(this);

		// 튜토리얼 - 대전참여권
		if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterPK) &&
		    !MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterBA))
		{
			mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;

			if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstPKFormationEnd))
			{
				mTutorial.Init(TutorialTalkFirstEnterPK, TutorialTalkFirstEnterPK,
				               null);
			}
			else if(MSceneData.Instance.GetInvenItemCount((uint)MGameDefines.MEItemConst.MatchSeasonEnterItemId) > 0)
			{
				mTutorial.Init(0, 0, mUIBattleSeasonMain.mBtn1v1);
			}
		}
		// 성지정복전 튜토리얼
		else if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterBA) &&
		         MSceneData.Instance.GetTeamLevel() >= MSceneData.Instance.mBAOpenLv)
		{
			mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
			mTutorial.Init(0, 0, mUIBattleSeasonMain.mBtnGvG);
		}
		// 미션인벤가 꽉차면 인벤 슬롯 보유량 증가 알림창을 띄운다.
		else if (MSceneData.Instance.IsInvenItemFull((uint)MGameDefines.MEItemConst.MatchSeasonEnterItemId))
		{
			mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
			mTutorial.Init(TutorialTalkChampTicketMax,
			               TutorialTalkChampTicketMax);
		}

        // Called last, so the alarms are written into the dialog created above.
        UpdateNewAlarm();

	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();

        // The finished season is torn down: the menus slide in, and alarms are refreshed since
        // ticket and defence counts may have changed. Image resources are then purged.
        if (mSeasonInfo != null && mSeasonInfo.mbCompleted)
        {
            Destroy(mSeasonInfo);
            mSeasonInfo = null;

            mUIBattleSeasonMain.MoveIn();
            mUIMainFunction.MoveIn();

            UpdateNewAlarm();

            mMigrator.PurgeImgRes();
        }

		// An ended talk-102 tutorial is removed. An ended talk-91 tutorial is re-inited to point
		// at the 1v1 button and restarted. Any other ended tutorial stays in place.
		if (mTutorial != null && mTutorial.IsEnd())
		{
			// 튜토리얼 - 대전참여권
			if (mTutorial.nStartTalkId == TutorialTalkChampTicketMax)
			{
				Destroy(mTutorial);
				mTutorial = null;
			}
			// 튜토리얼 - 대전참여권
			else if (mTutorial.nStartTalkId == TutorialTalkFirstEnterPK)
			{
				mTutorial.Init(0, 0, mUIBattleSeasonMain.mBtn1v1);
				mTutorial.ReStart();
			}
		}
	}

	protected override bool OnDrawGUI()
	{
		// The menu is drawn before the base GUI, so base elements paint over it.
		GUI.depth = 8;

		if (mUIBattleSeasonMain != null)
			mUIBattleSeasonMain.OnDraw();

        base.OnDrawGUI();
		
		// The tutorial draws last and takes input here. The method returns true only while a
		// tutorial exists.
		if (mTutorial != null)
		{
			mTutorial.OnDrawGUI();
			mTutorial.OnInput();
			return true;
		}
		
		return false;
	}
	
	protected override void OnInput()
	{
		// The menu gets input before the base scene.
		if (mUIBattleSeasonMain != null)
			mUIBattleSeasonMain.OnInput();

        base.OnInput();
	}
	#endregion
}
