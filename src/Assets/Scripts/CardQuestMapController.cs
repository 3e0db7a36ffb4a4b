/*
 * Drives the card quest map scene, owning the map dialog, a dungeon list, a chapter list and an
 * optional tutorial overlay. Clicking a map icon checks the team level and asks the map to move
 * that icon into place. OnMapMoveDone, given the destination and map id, then builds the dungeon
 * list. Picking a dungeon zooms the map and sends a chapter-info request; its ack stores the data
 * and builds the chapter list. Picking a chapter sends a node-list request whose ack migrates to
 * the battle scene. Each request is bracketed by SystemWait and SystemDone, and acks arrive
 * through the stub registered in OnAwake.
 */
using System;
using CSNetBase;
using MGUIElements;
using MGUIWindows;
using UnityEngine;
using DWORD = System.UInt32;
using BYTE = System.Byte;
using WORD = System.UInt16;
using LONG = System.Int32;

/// <summary>
/// 关卡地图控制
/// </summary>
public class CardQuestMapController : MainFunctionScene, IDlgCardQuestMap, ICardStub
{
    /// <summary>
    /// Network stub built with this controller as its ICardStub target; created in OnAwake and
    /// removed in OnSceneDestroy.
    /// </summary>
    private GameCardStub mNetStubCard;

    private DlgCardQuestMap mUIQuestMap;
    /// <summary>
    /// Non-null only while a dungeon list is open; clearing it closes the list, since drawing and
    /// input skip null dialogs.
    /// </summary>
    private DlgCardDungeonList mUIDungeonList;
    /// <summary>
    /// Non-null only while a chapter list is open; it is cleared the same way as the dungeon list.
    /// </summary>
    private DlgCardChapterList mUIChapterList;
    /// <summary>
    /// Set only when OnStart found an unfinished tutorial step; while set it draws on top and takes
    /// input in OnDrawGUI.
    /// </summary>
    private Tutorial1 mTutorial;

    /// <summary>
    /// Drops both lists so they are rebuilt on return, and hides the map; OnRestoreScene only shows
    /// the map again.
    /// </summary>
    public override void OnPauseHideScene()
    {
        if (mUIDungeonList != null)
        {
            mUIDungeonList = null;
        }

        if (mUIChapterList != null)
        {
            mUIChapterList = null;
        }

        if (mUIQuestMap != null)
        {
            mUIQuestMap.Show(false);
        }

        base.OnPauseHideScene();
    }

    public override void OnRestoreScene()
    {
        if (mUIQuestMap != null)
        {
            mUIQuestMap.Show(true);
        }

        base.OnRestoreScene();
    }

    /// <summary>
    /// Builds the dungeon list for mapid at the icon's destination, closing any chapter list first.
    /// Its height limit is the screen below the bar minus 40, and pos.y centres it in that area:
    /// with Screen.height 640, BarHeight 80 and a list 400 high, y = 80 + (560 - 400) / 2 = 160.
    /// </summary>
    public void OnMapMoveDone(Vector3 destPos,uint mapid)
    {
        if (mUIChapterList != null)
        {
            mUIChapterList = null;
        }

        mUIDungeonList = new DlgCardDungeonList(mapid,Screen.height - mBaseInfoMgr.BarHeight - 40.0f);
        Vector3 pos = destPos;
        pos.y = mBaseInfoMgr.BarHeight + ((Screen.height - mBaseInfoMgr.BarHeight) - mUIDungeonList.Height) / 2.0f;
        mUIDungeonList.SetScreenPos(pos);
        mUIDungeonList.SetCallback(this);

        // Lets the tutorial advance so it points at the new list.
        if (mTutorial != null)
        {
            mTutorial.NextStep(mUIDungeonList, null, false);
        }
    }

    /// <summary>
    /// Builds the chapter list at destPos with the same height limit and vertical centring as the
    /// dungeon list, but does nothing while a system wait is active. CardDungeonChapterInfoAck
    /// calls it when the map is in the Scaled status.
    /// </summary>
    public void OnMapScaleUpDone(Vector3 destPos)
    {
        if (mMigrator.IsSystemWait == false)
        {
            mUIChapterList = new DlgCardChapterList(Screen.height - mBaseInfoMgr.BarHeight - 40.0f);
            Vector3 pos = destPos;
            pos.y = mBaseInfoMgr.BarHeight + ((Screen.height - mBaseInfoMgr.BarHeight) - mUIChapterList.Height) / 2.0f;
            mUIChapterList.SetScreenPos(pos);
            mUIChapterList.SetCallback(this);

            if (mTutorial != null)
            {
                mTutorial.NextStep(mUIChapterList, null, false);
            }
        }
    }

    /// <summary>
    /// 显示dungeon列表
    /// </summary>
    private void ShowDungeonList(uint mapid)
    {
        // Ignored while a dungeon list is already open. Otherwise the icon is sent to a point
        // horizontally centred in the width left of the main function panel minus 80, and 0.382 of
        // the way down the area under the bar.
        if (mUIDungeonList == null)
        {
            Vector3 destScreenPos = new Vector3((Screen.width - mUIMainFunction.Width - 80.0f) / 2.0f, mBaseInfoMgr.BarHeight + 0.382f * (Screen.height - mBaseInfoMgr.BarHeight), 0.0f);
            mUIQuestMap.MoveMapIconToScreenPos(mapid, destScreenPos, 512.0f);
        }
    }
    
    /// <summary>
    /// Opens the dungeon list for the first map whose status is Current, falling back to the first
    /// attackable map; a map id of 0 means none was found and nothing opens.
    /// </summary>
    private void ShowCurrentDungeon()
    {
        uint mapid = 0;
        foreach (CardMapInfo item in MSceneData.Instance.mUserMapInfo.MapList)
        {
            if (item.nMapStatus == (uint)ENetCardDungeonStatus.ENetCardDungeon_Current)
            {
                mapid = item.nMapId;
                break;
            }
        }

        if (mapid == 0)
        {
            foreach (CardMapInfo item in MSceneData.Instance.mUserMapInfo.MapList)
            {
                if (item.nMapStatus == (uint)ENetCardDungeonStatus.ENetCardDungeon_Can_Attack)
                {
                    mapid = item.nMapId;
                    break;
                }
            }
        }

        if (mapid > 0)
        {
            ShowDungeonList(mapid);
        }
    }

    /// <summary>
    /// Reports the quest button as handled and does nothing else.
    /// </summary>
    protected override bool OnBtnQuest()
    {
        return true;
    }


    /// <summary>
    /// Routes clicks by window name. Branches that return true early skip base.OnClicked and its
    /// click sound; the rest fall through to it, so a name the base class also handles may trigger
    /// both.
    /// </summary>
    public override bool OnClicked(string winName, long param)
    {
        if (winName == "QuestMapIcon")
        {
            // The icon passes its map id as param; 0 gets the invalid-enter-time message instead.
            UInt32 mapid = (uint)param;

            if (mapid > 0)
            {
                CardMapInfo mapinfo = null;
                foreach (var item in MSceneData.Instance.mUserMapInfo.MapList)
                {
                    if (item.nMapId == mapid)
                    {
                        mapinfo = item;
                        break;
                    }
                }

                // A map above the team's level shows a formatted message with the required level
                // instead of opening. An id not found in MapList falls through to
                // Event.current.Use and the base handler.
                if (mapinfo != null)
                {
                    if (MSceneData.Instance.GetTeamLevel() < mapinfo.EnterLv)
                    {
                        string msg = MLDB.Instance.GetString("QuestMap_InvalidEnterLv");
                        msg = string.Format(msg, mapinfo.EnterLv);
                        mMigrator.ShowMsg(msg);
                    }
                    else
                    {
                        ShowDungeonList(mapid);
                    }

                    mSoundMgr.PlaySound("btn_click", false);
                    return true;
                }
            }
            else
            {
                mMigrator.ShowMsgByMsgID("QuestMap_InvalidEnterTime");
                return true;
            }
            
            Event.current.Use();
        }
        else if (winName == "CardDungeonItem")
        {
            // Choosing a dungeon zooms the map into the open list's map, slides the main function
            // panel out and closes the list before requesting its chapters.
            if (mUIQuestMap != null && mUIDungeonList != null)
            {
                mUIQuestMap.ZoomInMap(mUIDungeonList.MapID);
                mUIMainFunction.MoveOut();

                mUIDungeonList = null;
            }
            // The wait flag keeps a second click from sending another request before the ack
            // arrives.
            if (mMigrator.IsSystemWait == false)
            {
                NetworkManager.Instance.CardDungeonChapterInfoReq((uint)param);
                mMigrator.SystemWait();
            }
            mSoundMgr.PlaySound("btn_click", false);
            Event.current.Use();
        }
        else if (winName == "CardChapterItem")
        {
            // A team without a card usable for the quest gets a message and no request.
            if (!MSceneData.Instance.TeamHasCardForQuest())
            {
                mMigrator.ShowMsgByMsgID("CardQuestMap_NoCardForFight");
            }
            else if (mMigrator.IsSystemWait == false)
            {
                NetworkManager.Instance.ChapterGameNodeListReq((uint)param);
                mMigrator.SystemWait();
            }
            
            mSoundMgr.PlaySound("btn_click", false);
            Event.current.Use();
        }
        else if (winName == "CardQuestMap")
        {
            // A click on the map itself closes any open dungeon list.
            if (mUIDungeonList != null)
            {
                mSoundMgr.PlaySound("btn_click", false);
                mUIDungeonList = null;
            }

            // param carries the map's status. Any non-Normal status zooms back out, brings the
            // main function panel back and fades the chapter list, which OnInput drops once
            // FadeOut is set; in Normal status the chapter list is simply dropped.
            DlgCardQuestMap.ECardQuestMapStatus eStatus = (DlgCardQuestMap.ECardQuestMapStatus)(int)param;
            if (eStatus != DlgCardQuestMap.ECardQuestMapStatus.ECardQuestMap_Normal)
            {
                mUIQuestMap.ZoomBackMap();
                mUIMainFunction.MoveIn();
                if (mUIChapterList != null)
                {
                    mUIChapterList.StartFadeOut();
                }

                mSoundMgr.PlaySound("btn_click", false);
            }
            else
            {
                mUIChapterList = null;
            }

            Event.current.Use();
        }

        if (base.OnClicked(winName, param))
        {
            mSoundMgr.PlaySound("btn_click", false);
            return true;
        }

        return false;
    }

    /// <summary>
    /// SystemDone runs first so the wait ends on success and failure alike. On success the chapter
    /// data goes into the shared scene data and, if the map is already Scaled, the chapter list is
    /// built at the icon's destination.
    /// </summary>
    public void CardDungeonChapterInfoAck(int nResult, CardDungeonChapterInfo dungeonChapterInfo)
    {
        mMigrator.SystemDone();
        if ((ENetAckResult)nResult == ENetAckResult.ENetAckResult_OK)
        {
            MSceneData.Instance.mCurrentCardDungeon = dungeonChapterInfo;
            if (mUIQuestMap != null && mUIQuestMap.CurStatus == DlgCardQuestMap.ECardQuestMapStatus.ECardQuestMap_Scaled)
            {
                OnMapScaleUpDone(mUIQuestMap.GetDestIconPos());
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }


    /// <summary>
    /// On success stores the node list and the time it arrived, closes the quest map tutorial step
    /// if a tutorial is running, then migrates to the battle scene; failures show the network error
    /// box.
    /// </summary>
    public void ChapterGameNodeListAck(int nResult, GameNodeList gameNodeList)
    {
        mMigrator.SystemDone();

        if ((ENetAckResult)nResult == ENetAckResult.ENetAckResult_OK)
        {
            MSceneData.Instance.mGameNodes = gameNodeList;
            MSceneData.Instance.mRandomBossRecvTime = System.DateTime.Now;

            // Uses the UnityEngine.Object bool conversion, which is false for null or destroyed
            // components.
            if (mTutorial)
            {
                MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_QuestMap);
                mTutorial.NextStep(null,null,false);
            }

            mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardBattleScene);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void NextChapterAck(int nResult, CardDungeonChapterInfo dungeonChapterInfo, GameNodeList gameNodeList)
    {
    }

    public void GameNodeCompleteAck(int nResult, uint nCurChapterId, uint nCurNodeIdx)
    {

    }
    
    public void GameNodeStartAck(int nResult, GameNodeDetail nextNodeDetail)
    {

    }

    public void RandomBossInviteAck(int nResult, IDList lInvitee)
    {

    }

    /// <summary>
    /// The stub must be registered before this scene sends any request so the acks can reach it.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        mNetStubCard = new GameCardStub(this);
        NetworkManager.Instance.AddStub(mNetStubCard);
    }

    protected override void OnSceneDestroy()
    {
        base.OnSceneDestroy();
        NetworkManager.Instance.RemoveStub(mNetStubCard);
        // Hides the floating button that OnStart shows on this platform while a tutorial runs.
        if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
        {
            UCGameSdk.showFloatButton(0, 30, false);
        }
    }

    /// <summary>
    /// Ignores sBackgdSound and always starts the fixed track. The tutorial chain checks steps in
    /// order and acts on the first unfinished one, which may disable the function list, attach a
    /// Tutorial1 focused on a map icon or a main function button, or both.
    /// </summary>
    protected override void OnStart(string sBackgdSound)
    {
        base.OnStart("main_fight_tempo");

        mUIQuestMap = new DlgCardQuestMap();
        mUIQuestMap.SetCallback(this);
        mUIQuestMap.mICardQuestMapCallback = this;

        if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_QuestMap))
        {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;

            if (mUIQuestMap.mDefaultFocusIcon != null)
            {
                mTutorial.Init(0, 0, mUIQuestMap.mDefaultFocusIcon, null, false);
            }

            mUIMainFunction.mFuncList.DisableAll();
        }
        else if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstActionStarted))
        {
            mUIMainFunction.mFuncList.DisableAll();
        }
        else if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstActionEnded))
        {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init(0, 0, mUIMainFunction.mFuncList.mActionBtn, null, false);
        }
        else if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstFormation))
        {
            mUIMainFunction.mFuncList.DisableAll();

            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;

            if (mUIQuestMap.mDefaultFocusIcon != null)
            {
                mTutorial.Init(0, 0, mUIQuestMap.mDefaultFocusIcon, null, false);
            }
        }
        else if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded) && MSceneData.Instance.mDictCardInventory.Count >= 3)
        {
            // This step needs at least three cards in inventory; its Started step is reported to
            // the server and marked done locally as the tutorial begins.
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init((uint)MGameDefines.METutorialTalkId.METutorialTalk_CardEnhance0, (uint)MGameDefines.METutorialTalkId.METutorialTalk_CardEnhance0, mUIMainFunction.mFuncList.mFormationBtn, null, false);

            NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstCardEnhanceStarted);
            MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstCardEnhanceStarted);
        }
        else if (MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd))
        {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init(0, 0, mUIMainFunction.mFuncList.mFormationBtn, null, false);
        }
        else if (MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstRecvPKEnterItemEnd))
        {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init(0, 0, mUIMainFunction.mFuncList.mPKBtn, null, false);

            // This step is reported and marked done as soon as its tutorial starts.
            NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstRecvPKEnterItemEnd);
            MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstRecvPKEnterItemEnd);
        }

        // Scene init requests apply only when no tutorial is running; each is reset to None before
        // acting so it is used once. QuestMapNextDungeon reads its map id from mSceneInitParam1.
        if(mTutorial == null)
        {
            if (MSceneData.Instance.mSceneInitParam == MESceneInitFlag.MESceneSubInitFlag_QuestMapCurQuest)
            {
                MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
                ShowCurrentDungeon();
            }
            else if (MSceneData.Instance.mSceneInitParam == MESceneInitFlag.MESceneSubInitFlag_QuestMapNextDungeon)
            {
                MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
                ShowDungeonList(MSceneData.Instance.mSceneInitParam1);
            }
        }
        else
        {
            if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
            {
                UCGameSdk.showFloatButton(0, 30, true);
            }
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Draws the map, then the dungeon and chapter lists over it, then the base UI, with the
    /// tutorial last on top. Returns true only when a tutorial is present, after it has also
    /// processed input.
    /// </summary>
    protected override bool OnDrawGUI()
    {
        if (mUIQuestMap != null)
        {
            mUIQuestMap.OnDraw();
        }

        if (mUIDungeonList != null)
        {
            mUIDungeonList.OnDraw();
        }

        if (mUIChapterList != null)
        {
            mUIChapterList.OnDraw();
        }

        base.OnDrawGUI();

        if (mTutorial != null)
        {
            mTutorial.OnDrawGUI();
            mTutorial.OnInput();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Input goes to the topmost open layer first and stops there when the pointer is over it;
    /// nothing is handled while the map animates. The null rechecks are needed because a list's
    /// OnInput can reach OnClicked, which may clear the field.
    /// </summary>
    protected override void OnInput()
    {
        if (mUIQuestMap != null && mUIQuestMap.IsAnimating())
        {
            return;
        }

        if (mUIChapterList != null)
        {
            mUIChapterList.OnInput();
            if (mUIChapterList != null && mUIChapterList.Contains(Event.current.mousePosition))
            {
                return;
            }
            else
            {
                // A chapter list flagged FadeOut is dropped once the pointer is outside it.
                if (mUIChapterList != null && mUIChapterList.FadeOut)
                {
                    mUIChapterList = null;
                }
            }
        }

        if (mUIDungeonList != null)
        {
            mUIDungeonList.OnInput();
            if (mUIDungeonList != null && mUIDungeonList.Contains(Event.current.mousePosition))
            {
                return;
            }
        }

        base.OnInput();

        if (mUIQuestMap != null)
        {
            // The map gets input only when the pointer is outside the main function panel.
            if (mUIMainFunction != null && mUIMainFunction.Contains(Event.current.mousePosition))
            {
                return;
            }

            mUIQuestMap.OnInput();
        }
    }
}
