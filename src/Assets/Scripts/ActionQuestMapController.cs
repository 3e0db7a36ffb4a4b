/*
 * Runs the action-map scene. On start it builds the map dialog and may attach one tutorial, chosen
 * from the account state. Button clicks from its dialogs become network requests for map entry and
 * the card collection, and the replies come back through a battle stub registered with the network
 * manager. Each request is blocked while the migrator's system-wait flag is set, and each reply
 * clears it with SystemDone. Dialogs live in nullable fields: a dialog is closed by setting its
 * field to null, because the draw and input passes only touch dialogs that are not null.
 */
using UnityEngine;
using MGUIElements;
using MGUIWindows;
using MGameDefines;
using CSNetBase;

public class ActionQuestMapController : MainFunctionScene, IActionBattleStub
{
    /// <summary>
    /// Created and registered in OnAwake and removed in OnSceneDestroy; while registered it passes
    /// the action-map replies to this object through IActionBattleStub.
    /// </summary>
    GameActionBattleStub mNetStubActionBattle;

    DlgCardActionMap mUIActionMap = null;
    DlgActionMapEnterPopup mUIMapEnterPopup = null;
    DlgActionCardCollection mUICardColletion = null;
	DlgCardDetailMax mUICardDetailMax = null;

    Tutorial1 mTutorial = null;

    /// <summary>
    /// Pausing drops the popup, collection and detail dialogs, but only hides the map dialog so
    /// that OnRestoreScene can show the same one again.
    /// </summary>
    public override void OnPauseHideScene()
    {
        if (null != mUIMapEnterPopup) { ///< 팝업 닫기
            mUIMapEnterPopup = null;
        }
        if (null != mUIActionMap) {
            mUIActionMap.Show(false);
        }
        if (null != mUICardColletion) {
            mUICardColletion = null;
        }
		if (null != mUICardDetailMax){
			mUICardDetailMax = null;
		}
        base.OnPauseHideScene();
    }

    public override void OnRestoreScene()
    {
        if (null != mUIActionMap) {
            mUIActionMap.Show(true);
        }
        base.OnRestoreScene();
    }

	protected override bool OnBtnAction()
	{
        return true;
	}
	
    public override bool OnClicked(string winName, long param)
    {
        // Clicks on the map background make no sound; every other window name plays the click
        // sound.
        if (winName != "CardActionMap")
			mSoundMgr.PlaySound("btn_click");

        if (winName == "JuniorEnterBtn") {
            // The wait check stops a second click from sending another entry request before the
            // reply arrives. The tutorial is destroyed even when no request was sent.
            if (false == mMigrator.IsSystemWait) {
                NetworkManager.Instance.ActionMapEnterReq((uint)param,0);
                mMigrator.SystemWait();
            }
            if (null != mTutorial) { Destroy(mTutorial); mTutorial = null; }
        }
        else if (winName == "SeniorEnterBtn") {
            // Same as the junior path, except the second argument to ActionMapEnterReq is 1
            // instead of 0.
            if (false == mMigrator.IsSystemWait) {
                NetworkManager.Instance.ActionMapEnterReq((uint)param,1);
                mMigrator.SystemWait();
            }
            if (null != mTutorial) { Destroy(mTutorial); mTutorial = null; }
        }
        else if (winName == "CardCollectBtn") {
            if (false == mMigrator.IsSystemWait) {
                NetworkManager.Instance.ActionCardCollectReq((uint)param);
                mMigrator.SystemWait();
            }
        }
        else if (winName == "actionmap_icon") {
            // Here param carries the index of the clicked map; the new popup replaces any popup
            // that was already open.
            uint nMapIdx = (uint)param;

            mUIMapEnterPopup = new DlgActionMapEnterPopup(nMapIdx, mBaseInfoMgr.BarHeight);
            mUIMapEnterPopup.SetCallback(this);
    
            // tutorial end process
            if (MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstActionEnded)) {
                if (null != mTutorial) {
                    mTutorial.NextStep(mUIMapEnterPopup.mJuniorItem, null);
                }
            }
        }
        else if (winName == "ActionCardCollection") {
            // Closing the collection undoes ActionCardCollectAck: the map is shown again and the
            // main function bar slides back in.
            if (null != mUIActionMap) {
                mUIActionMap.Show(true);
            }
            mUIMainFunction.MoveIn();
            mUICardColletion = null;
        }
		else if (winName == "CardMedium")
		{
			// The detail view opens only for a card the collection reports as collected. The base
			// info GUI stays hidden until the CardDetailMax click turns it back on.
			if (mUICardColletion != null && mUICardColletion.IsCollected((uint)param))
			{
				mUICardDetailMax = new DlgCardDetailMax ((uint)param);
				mUICardDetailMax.SetCallback (this);
                mUICardDetailMax.mCard.ShowStar(false);

                mBaseInfoMgr.mbShowGUI = false;
			}
		}
        else if (winName == "CardDetailMax")
        {
            mUICardDetailMax = null;

            mBaseInfoMgr.mbShowGUI = true;
        }
        else if (winName == "CardActionMap") { ///< main background
            if (null != mUIMapEnterPopup) { ///< 팝업 닫기
                mUIMapEnterPopup = null;
            }
        }
        return base.OnClicked(winName, param);
    }

	//////// ACTION MAP

    ///< 액션 선택후 입장합니다.
    public void ActionMapEnterAck(int nResult, CSNetBase.WinCardContext wincardContext)
    {
        mMigrator.SystemDone();

        // On result 0 the win-card context is stored in scene data before migrating, so the next
        // scene can read it. Results 14 and 15 open the item-use message box for item ID 2 with
        // count 1, and any other result shows the network error box.
        if (0 == nResult) {
            mUIMapEnterPopup = null;
            MSceneData.Instance.mWinCardContext = wincardContext;
            mMigrator.MigrateTo(MGameDefines.MSceneIDs.WinCardScene);
        } else if (15 == nResult || 14 == nResult) {
            CSNetBase.ItemBase ticketItem = new CSNetBase.ItemBase();
            ticketItem.nItemID = 2;
            ticketItem.nItemCount = 1;
            mBaseInfoMgr.ShowItemUseMsgbox(ticketItem, true);
        } else {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }
    
    ///< 액션 전용 1장의 카드를 선택한다.
    public void ActionMapConfirmCardAck(int nResult, uint nCardId, uint nTimePast) {}

    ///< 전투이후의 카드오픈
    public void ActionMapWinCardsAck(int nResult, CSNetBase.CardInventory gainCards, CSNetBase.ActionMapList mapInfo) {}

    ///< 카드 도감 정보
    public void ActionCardCollectAck(int nResult, CSNetBase.CardCollection collection)
    {
        mMigrator.SystemDone();

        // On success the map is hidden and the main function bar moves out, leaving the screen to
        // the collection dialog.
        if (0 == nResult) {
            mUIMapEnterPopup = null;
            mUIActionMap.Show(false);
            mUIMainFunction.MoveOut();

            mUICardColletion = new DlgActionCardCollection(mBaseInfoMgr.BarHeight);
            mUICardColletion.ResetItems(collection.CollectStatus);
            mUICardColletion.SetCallback(this);
            mUICardColletion.MoveIn();
        } else {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    ///< 아이템 획득시 호출합니다. 아이템 갱신
    public void OnItemAdded()
    {
        // Does nothing unless the enter popup is open.
        if (null != mUIMapEnterPopup) { 
            mUIMapEnterPopup.UpdateContent();
        }
    }
	//////// ACTION MAP


    protected override void OnAwake() {
        base.OnAwake();
        // 전투중 네트워크
        mNetStubActionBattle = new GameActionBattleStub(this);
        NetworkManager.Instance.AddStub(mNetStubActionBattle);
    }
    
    protected override void OnSceneDestroy() {
        // Removing the stub stops further replies from reaching this scene once it is destroyed.
        NetworkManager.Instance.RemoveStub(mNetStubActionBattle);
    }

    protected override void OnStart(string sBackgdSound) {
		// The background sound passed in is ignored; this scene always plays "main_fight_tempo".
		base.OnStart("main_fight_tempo");

        // action map start
        mUIActionMap = new DlgCardActionMap();
        mUIActionMap.SetCallback(this);

        // 첫 퀘스트시 Junior 강조
        if (MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstActionEnded)) {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init((uint)METutorialTalkId.METutorialTalk_StartAction, (uint)METutorialTalkId.METutorialTalk_StartAction, mUIActionMap.GetTutorialMapIcon(), null);
            mUIMainFunction.mFuncList.DisableAll();
        }
        // 카드전 이후 quest icon highlight
        else if (MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation)) {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init((uint)METutorialTalkId.METutorialTalk_EndAction, (uint)METutorialTalkId.METutorialTalk_EndAction, mUIMainFunction.mFuncList.mQuestBtn, null);
            // Every function button is disabled, then only the quest button is enabled again, so
            // it is the only one the player can press.
            mUIMainFunction.mFuncList.DisableAll();
            mUIMainFunction.mFuncList.mQuestBtn.Enable(true);
        }
        // 보유한 연계카드가 있을시 연계카드 튜토리얼
        else if (MSceneData.Instance.mAccountBrief.ActionMapEvent.Count > 0) {
            // The talk text is a format string, filled with the name of the replacement card from
            // the first action-map event. If that card lookup returns null, no tutorial is
            // started.
            string sText = MLDB.Instance.GetString("TalkNode_CardDropEventNotice");

			MGameDefines.CardBase cardData = MLDB.Instance.GetCardBase(MSceneData.Instance.mAccountBrief.ActionMapEvent[0].nReplaceCardId);
            if (null != cardData) {
                sText = string.Format(sText, cardData.Name);
                MLDB.Instance.SetTalkNodeContent((uint)METutorialTalkId.METutorialTalk_EventStart, sText);

                mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
                mTutorial.Init((uint)METutorialTalkId.METutorialTalk_EventStart, (uint)METutorialTalkId.METutorialTalk_EventStart, null, null);
            }
        }
        // 아이템보유가 max일시 세일상점 튜토리얼.
        else if (MSceneData.Instance.IsInvenItemFull(1) || MSceneData.Instance.IsInvenItemFull(2)) {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init((uint)METutorialTalkId.METutorialTalk_ActionItemFull, (uint)METutorialTalkId.METutorialTalk_ActionItemFull, null, null);
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // 튜토리얼에서의 버튼처리를 대신해줘야함.
        // 카드전 과 충전알림x
        if (null != mTutorial) {
            // Only tutorials that started with talk ID 103 or 101 are destroyed here once they
            // end; the map-entry clicks in OnClicked also destroy the tutorial.
            if (103 == mTutorial.nStartTalkId ||  ///< 연계 튜토리얼
                101 == mTutorial.nStartTalkId) {
                if (true == mTutorial.IsEnd()) {
                    Destroy(mTutorial);
                    mTutorial = null;
                }
            }
        }
    }

	protected override  bool OnDrawGUI() 
	{
        // While the detail dialog is open, it draws on top of the map, takes input and returns
        // true, which skips the collection, the base GUI, the popup and the tutorial. Otherwise
        // the tutorial draws last, takes its own input and returns true.
        if (null != mUIActionMap) {
            mUIActionMap.OnDraw();
        }
        if (null != mUICardDetailMax){
            mUICardDetailMax.OnDraw();
            mUICardDetailMax.OnInput();
            return true;
        }

        if (null != mUICardColletion) {
            mUICardColletion.OnDraw();
        }

        base.OnDrawGUI();

        if (null != mUIMapEnterPopup) {
            mUIMapEnterPopup.OnDraw();
        }

        if (null != mTutorial) {
            mTutorial.OnDrawGUI();
            mTutorial.OnInput();
            return true;
        }
        return false;
	}

	protected override void OnInput()
	{
        // The popup and the collection get input before the base class does, and the map gets it
        // last.
        if (null != mUIMapEnterPopup) {
            mUIMapEnterPopup.OnInput();
        }
        if (null != mUICardColletion) {
            mUICardColletion.OnInput();
        }

        base.OnInput();

        if (null != mUIActionMap) {
            // A click inside the main function area is not passed on to the map, so a tap on the
            // menu does not also hit a map icon beneath it.
            if ((null != mUIMainFunction) && mUIMainFunction.Contains(UnityEngine.Event.current.mousePosition)) {
                return;
            }
            mUIActionMap.OnInput();
        }
    }
}
