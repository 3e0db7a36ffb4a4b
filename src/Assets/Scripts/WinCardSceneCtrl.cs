/*
 * Runs a duel scene in which the player completes drawn gestures to damage a queue of NPCs from
 * the scene context, while each NPC drains player HP during mutual attacks. mCurState drives the
 * flow: Init, Fight, a card flip effect, a server confirm, then a reward card whose click brings
 * in the next NPC; player death leads to FightFailed, and a timeout or an exhausted NPC list leads
 * to GameOver. OnUpdate steps the characters, mouse input and countdown. Network ack methods
 * resume the flow, with mMigrator.SystemWait and SystemDone bracketing each request. A tutorial
 * component, when attached, fixes the gestures and stops player damage and the timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MGUIElements;
using MGUIWindows;
using MGameDefines;
using CSNetBase;

public class WinCardSceneCtrl : BaseScene, IMigrationStub, IActionBattleStub {
    /// <summary>
    /// Both stubs are added to NetworkManager in OnAwake and removed in OnSceneDestroy, so acks
    /// reach this scene only while it exists.
    /// </summary>
    private GameMigrationStub mNetStubMigrate;
    private GameActionBattleStub mNetStubActionBattle;

    /// <summary>
    /// Non-null only while the tutorial component is attached; it is destroyed and nulled when the
    /// tutorial reports its end.
    /// </summary>
    private Tutorial1 mTutorial;
    /// <summary>
    /// Set to 4 when the tutorial ends. While it is nonzero the countdown is paused, and each later
    /// reward click lowers it; reaching zero forces mTimePast past the limit and ends the game.
    /// </summary>
    private uint mnTutorialCardCnt = 0;
    /// <summary>
    /// Armed when a tutorial fight starts, so the first completed gesture switches once to a fixed
    /// two-point gesture and advances the tutorial.
    /// </summary>
    private bool mbShowConnectTutorial = false;


    /// <summary>
    /// Order matters: OnUpdate compares the state as an int against MEScene_GameOver, so only
    /// states declared before it can be ended by the timer.
    /// </summary>
    public enum MESceneState {
        MEScene_Init,
        MEScene_Fight,
        MEScene_RotCardEffect,
        MEScene_ConfirmCard,
        MEScene_RewardCard,
        MEScene_FightFailed,
        MEScene_GameOver,
        MEScene_FinalReward
    };

    public MESceneState mCurState = MESceneState.MEScene_Init;
    protected DlgActionCardRewardList mUICardRewardList;
    private DlgCardDetailMax mUICardDetailMax;

    private WinCardFightStatus mWinCardFightStatus;
    private GameObject mBlankCardObj; //翻牌效果表现用的物件
    private EffectSprite mBlankCardSprite;
    private GameObject mCenterSpriteObj; //战斗提示画面用的物件
    private InventoryCard mRewardCard; //奖励的牌

    protected WinCardCharacter mPlayerChar, mNpcChar;
    protected IWinCardGesture mGesture;
    protected MWinCardGestureGen mCurGestureGen;
    protected MWinCardMapProp mMapProp;

    /// <summary>
    /// Index into the context's npcInfoList; moving past its end makes GetCurNpcProp switch the
    /// scene to GameOver.
    /// </summary>
    protected int mnCurNpcIdx;

    /// <summary>
    /// True from left button down to up, and drives OnMouseMove on the active gesture each fight
    /// frame.
    /// </summary>
    protected bool mbMousePressed;
    /// <summary>
    /// Seconds of fight time counted against mMapProp.TimeLimit; the ack and tutorial paths jump it
    /// to TimeLimit + 0.5 to force game over.
    /// </summary>
    protected float mTimePast;

    /// <summary>
    /// Collects the ID of each card confirmed by ActionMapConfirmCardAck.
    /// </summary>
    protected AcquireCard mAcquireCard = new AcquireCard();
    //function
    protected void GenNextGesture() {
        int nValue = UnityEngine.Random.Range(0, 1000);
        if (mMapProp.GestureGens.Count <= 0)
            return;
        uint accRates = 0;
        foreach (MWinCardGestureGen gestureGen in mMapProp.GestureGens) {
            accRates += gestureGen.AppearRate;
            if (accRates >= nValue) {
                mCurGestureGen = gestureGen;
                break;
            }
        }

        // Group 1 builds a single-point gesture and larger IDs a multi-point gesture built from
        // that ID; ID 0 leaves mGesture as it was.
        if (mCurGestureGen.GestureGroupId == 1) {
            mGesture = new WinCardGesture1Pt();
            mGesture.Init();
        }
        else if (mCurGestureGen.GestureGroupId > 1)  {
            mGesture = new WinCardGestureMultiPt(mCurGestureGen.GestureGroupId);
            mGesture.Init();
        }
    }
    /// <summary>
    /// Looks up the current NPC's properties. If the index is past the list or the NPC ID is
    /// missing from MLDB, it sets GameOver as a side effect and returns a default prop, which
    /// OnStart rejects by its ID check.
    /// </summary>
    protected MWinCardNpcProp GetCurNpcProp() {      
        if (mnCurNpcIdx < MSceneData.Instance.mWinCardContext.npcInfoList.Count
            && MLDB.Instance.mDictMWinCardNpcProp.ContainsKey(MSceneData.Instance.mWinCardContext.npcInfoList[mnCurNpcIdx].nNpcId)) {
            return MLDB.Instance.mDictMWinCardNpcProp[MSceneData.Instance.mWinCardContext.npcInfoList[mnCurNpcIdx].nNpcId];
        }
        else {
            mCurState = MESceneState.MEScene_GameOver;
            return new MWinCardNpcProp();
        }
    }

    protected uint GetCurNpcRewardCard() {
        // Returns 0 past the end of the list, and OnUpdate sends no confirm request for 0.
        if (mnCurNpcIdx < MSceneData.Instance.mWinCardContext.npcInfoList.Count) {
            return MSceneData.Instance.mWinCardContext.npcInfoList[mnCurNpcIdx].nDropCardId;
        }
        return 0;
    }

    /// <summary>
    /// Counts cards per rank into five slots at index rank − 1, skipping unknown cards and ranks
    /// above 5. For example, ranks 1, 1, 3 give [2, 0, 1, 0, 0].
    /// </summary>
    protected List<uint> GetCardCount(List<CardInfo> CardList) {
        List<uint> nCountList = new List<uint>();
        for (int i = 0; i < 5; i++)
            nCountList.Add(0);
        foreach (CardInfo cardInfo in CardList) {
            CardBase cardBase = MLDB.Instance.GetCardBase(cardInfo.nCardID);
            if (cardBase != null) {
                int rank = (int)cardBase.Rank - 1;
                if (rank < 5)
                    nCountList[rank] ++;
            }
        }
        return nCountList;
    }

    /// <summary>
    /// Spawns a 150×200 blank card at screen center, z −2, and plays its reward animation. OnUpdate
    /// waits in RotCardEffect until it stops playing, then destroys it.
    /// </summary>
    protected void SpawnRewardCardEffect() {
        Vector3 RefPixelSize = new Vector3(150, 200, 0);
        mBlankCardObj = Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
        if (mBlankCardObj != null) {
            mBlankCardSprite = mBlankCardObj.GetComponent<EffectSprite>();
            if (mBlankCardSprite != null) {
                mBlankCardSprite.InitSprite(null, RefPixelSize);
                mBlankCardSprite.SetColor(Color.white);
                mBlankCardSprite.SetSpriteTexture("Card_CardUI01", "blankcard");
                mBlankCardSprite.transform.localPosition = new Vector3(Screen.width / 2, Screen.height / 2, -2);
                mBlankCardSprite.SetLocal();
            }
        }
        // If the prefab or component is missing, nothing plays; with mBlankCardObj null, OnUpdate
        // skips the reward request and calls ReStartFight directly.
        if (mBlankCardSprite != null)
            mBlankCardSprite.PlaySpriteAnim("rewardscaleandenlarge");
    }

    /// <summary>
    /// Always destroys the previous banner first, so at most one exists. The image is chosen from
    /// mCurState, so callers set the state before calling; states without an image show nothing.
    /// </summary>
    protected void ShowCenterSprite(bool bShow) {
        if (mCenterSpriteObj != null) {
            GameObject.Destroy(mCenterSpriteObj);
            mCenterSpriteObj = null;
        }
        if (bShow) {
            string sGroup = string.Empty, sElement = string.Empty;
            if (mCurState == MESceneState.MEScene_Init) {
                sGroup = "GUI_MainMenu02";
                sElement = "wincard_start";
            }
            else if (mCurState == MESceneState.MEScene_RewardCard) {
                sGroup = "GUI_MainMenu02";
                sElement = "wincard_accquire";
            }
            else if (mCurState == MESceneState.MEScene_FightFailed) {
                sGroup = "GUI_MainMenu02";
                sElement = "wincard_lose";
            }
            else if (mCurState == MESceneState.MEScene_GameOver) {
                sGroup = "GUI_MainMenu02";
                sElement = "wincard_end";
            }
            else {
                return;
            }
            // The sprite takes the window resource's pixel size and spawns at screen center with z
            // −3.
            MImageDisplay img = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
            if (img != null) {
                Vector3 spawnPos = new Vector3(Screen.width / 2, Screen.height / 2, -3);
                mCenterSpriteObj = Instantiate(Resources.Load("Cards/BlankSprite"), spawnPos, Quaternion.identity) as GameObject;
                EffectSprite sprite = mCenterSpriteObj.GetComponent<EffectSprite>();
                sprite.InitSprite(null, new Vector3(img.pixelSize.x, img.pixelSize.y, 0));
                sprite.SetSpriteTexture(sGroup, sElement);
                sprite.PlaySpriteAnim("showbattleresult");
                mCenterSpriteObj.renderer.enabled = true;
            }
        }
    }

    protected void UpdateStatus() {
        // Pushes both characters' current and max HP into the status panel each fight frame.
        if (mWinCardFightStatus != null) {
            mWinCardFightStatus.mPlayerStatus.SetHP(mPlayerChar.CurHP, mPlayerChar.MaxHP);
            mWinCardFightStatus.mEnemyStatus.SetHP(mNpcChar.CurHP, mNpcChar.MaxHP);
        }
    }

    /// <summary>
    /// Both characters start attacking together, which UpdateCharacters needs before it applies NPC
    /// damage.
    /// </summary>
    protected void StartFight() {
        if (mPlayerChar != null)
            mPlayerChar.PlayAttackAnim();
        if (mNpcChar != null)
            mNpcChar.PlayAttackAnim();
        mCurState = MESceneState.MEScene_Fight;
        mSoundMgr.PlaySound("neigong_start");
        ShowCenterSprite(false);
        // In the tutorial, the first gesture is a fixed one-point gesture instead of a random
        // pick, and the tutorial advances one step.
        if (mTutorial != null) {
            mGesture = new WinCardGesture1Pt();
            mGesture.Init();
            mTutorial.NextStep();
            mbShowConnectTutorial = true;
        }
        else {
            GenNextGesture();
        }
    }

    /// <summary>
    /// Called once the dead NPC's animation ends. The gesture is dropped so no further input
    /// reaches it during the flip.
    /// </summary>
    protected void StartRotCardEffect() {
        SpawnRewardCardEffect();
        mPlayerChar.RestoreAnim();
        if (mGesture != null) {
            mGesture.CleanUp();
            mGesture = null;
        }
        mCurState = MESceneState.MEScene_RotCardEffect;
        mSoundMgr.PlaySound("neigong_result");
    }
    /// <summary>
    /// Moves to the next NPC, both after a reward and after a loss, so a lost NPC is not fought
    /// again. The NPC object is reused, while the player is rebuilt with full map HP.
    /// </summary>
    protected void ReStartFight() {
        if (mRewardCard != null) {
            mRewardCard.CleanUp();
            mRewardCard = null;
        }
        ShowCenterSprite(false);
        if (mNpcChar != null && mPlayerChar != null) {
            mNpcChar.CleanUp();
            mnCurNpcIdx++;
            // Past the last NPC this returns a default prop and sets GameOver; Init still runs
            // with the default values.
            MWinCardNpcProp npcProp = GetCurNpcProp();
            mNpcChar.Init(npcProp.ID, npcProp.HP, npcProp.attackAnim,
                          mSoundMgr);
            mNpcChar.MoveIn();

            mPlayerChar.CleanUp();
            mPlayerChar = new WinCardCharacter();
            mPlayerChar.Init(0, mMapProp.HP, mMapProp.attackAnim,
                             mSoundMgr);
            mPlayerChar.MoveIn();
            UpdateStatus();
        }
        // Keeps the GameOver set by GetCurNpcProp, so the banner below shows the end image instead
        // of the start image.
        if (mCurState != MESceneState.MEScene_GameOver)
            mCurState = MESceneState.MEScene_Init;
        ShowCenterSprite(true);
    }
    /// <summary>
    /// Player died; the NPC stops its attack animation and the next click calls ReStartFight.
    /// </summary>
    protected void StartFightFailed() {
        if (mNpcChar != null)
            mNpcChar.RestoreAnim();
        if (mGesture != null) {
            mGesture.CleanUp();
            mGesture = null;
        }
        mCurState = MESceneState.MEScene_FightFailed;
        ShowCenterSprite(true);
        mSoundMgr.PlaySound("neigong_result");
    }

    /// <summary>
    /// Reached by the timer. Setting GameOver stops the timeout check in OnUpdate from firing
    /// again.
    /// </summary>
    protected void StartGameOver() {
        if (mNpcChar != null)
            mNpcChar.RestoreAnim();
        if (mGesture != null) {
            mGesture.CleanUp();
            mGesture = null;
        }
        mCurState = MESceneState.MEScene_GameOver;
        ShowCenterSprite(true);
        mSoundMgr.PlaySound("neigong_result");
    }
    /// <summary>
    /// Requests the won cards only if no request is already pending, then tears down the fight.
    /// FinalReward ends click handling, and ActionMapWinCardsAck later shows the list.
    /// </summary>
    protected void StopGameOver() {
        ShowCenterSprite(false);
        if (!mMigrator.IsSystemWait) {
            NetworkManager.Instance.ActionMapWinCardsReq();
            mMigrator.SystemWait();
        }
        CleanUp();
        mCurState = MESceneState.MEScene_FinalReward;
    }

    /// <summary>
    /// Per frame while both characters exist. The NPC hurts the player only while both attack; the
    /// NPC's death is checked only outside that case, and a finished death animation of either side
    /// changes the state and returns early.
    /// </summary>
    protected void UpdateCharacters() {
        if (mPlayerChar != null && mNpcChar != null) {
            mPlayerChar.Update();
            mNpcChar.Update();
            if (mCurState == MESceneState.MEScene_Fight) {
                if (mPlayerChar.mCurState == WinCardCharacter.MECharacterState.MECharacter_Attack &&
                    mNpcChar.mCurState == WinCardCharacter.MECharacterState.MECharacter_Attack) {
                    MWinCardNpcProp npcProp = GetCurNpcProp();
                    // Damage scales with frame time; for example DPS 30 with a 0.02 s frame takes
                    // 0.6 HP.
                    float nDmg = npcProp.DPS * Time.deltaTime;
                    //新手引导中的第2战中，不让主角扣血
                    if(mTutorial == null)
                        mPlayerChar.TakeDamage(nDmg);
                }
                else if (mNpcChar.mCurState == WinCardCharacter.MECharacterState.MECharacter_Dead && !mNpcChar.IsPlaying())
                {
                    StartRotCardEffect();
                    return;
                }
                if (mPlayerChar.mCurState == WinCardCharacter.MECharacterState.MECharacter_Dead && !mPlayerChar.IsPlaying())
                {
                    StartFightFailed();
                    return;
                }

                if (mGesture != null) {
                    mGesture.Update();
                    if (mbMousePressed)
                        mGesture.OnMouseMove();
                    if (mGesture.IsCompleted()) {
                        // A completed gesture deals its generator's fixed damage, and the NPC
                        // plays a dodge unless this hit killed it.
                        float nDmg = mCurGestureGen.Damage;
                        mSoundMgr.PlaySound("neigong_attk");
                        mPlayerChar.PlayNGAttack();
                        mNpcChar.TakeDamage(nDmg);
                        // The killing hit drops the gesture; the NPC death animation then triggers
                        // StartRotCardEffect on a later frame.
                        if (mNpcChar.mCurState == WinCardCharacter.MECharacterState.MECharacter_Dead) {
                            if (mGesture != null) {
                                mGesture.CleanUp();
                                mGesture = null;
                            }
                        }
                        else {
                            mGesture.CleanUp();
                            // In the tutorial, only the first completion swaps in a fixed
                            // two-point gesture; later completions draw random gestures.
                            if (mTutorial != null &&mbShowConnectTutorial) {
                                mbShowConnectTutorial = false;
                                mGesture = new WinCardGestureMultiPt(2);
                                mGesture.Init();
                                mTutorial.NextStep();
                            }
                            else
                                GenNextGesture();
                            mNpcChar.PlayNGDodge();
                        }
                    }
                }
                UpdateStatus();
            }
        }
    }

    /// <summary>
    /// Releases the status panel, both characters, the flip card, the reward card and the banner.
    /// It is called from StopGameOver and OnSceneDestroy.
    /// </summary>
    protected void CleanUp() {
        if (mWinCardFightStatus != null) {
            mWinCardFightStatus.CleanUp();
            mWinCardFightStatus = null;
        }
        if (mPlayerChar != null)
            mPlayerChar.CleanUp();
        if (mNpcChar != null)
            mNpcChar.CleanUp();
        if (mBlankCardObj != null) {
            GameObject.Destroy(mBlankCardObj);
            mBlankCardObj = null;
            mBlankCardSprite = null;
        }
        if (mRewardCard != null) {
            mRewardCard.CleanUp();
            mRewardCard = null;
        }
        ShowCenterSprite(false);
    }

    //overriden
    public override bool OnClicked(string winName, long param) {
        // Confirm button of the reward list: marks the first action tutorial done and requests a
        // return to main once; BackMainAck performs the move.
        if (winName == "btnCardRewardConfirm") {
            if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstActionEnded)) {
                MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstActionEnded);
            }
            if (!mMigrator.IsSystemWait) {
                NetworkManager.Instance.BackMainReq();
                mMigrator.SystemWait();
            }
        }
        // 点的是麒麟战奖卡牌图标
        else if (winName == "CardMedium") {
            // param is a card serial key in the inventory; the detail view hides the base info GUI
            // and takes over drawing in OnDrawGUI.
            if (MSceneData.Instance.mDictCardInventory.ContainsKey(param)) {
                mUICardDetailMax = new DlgCardDetailMax(param, MSceneData.Instance.mDictCardInventory);
                mUICardDetailMax.SetCallback(this);
                mBaseInfoMgr.mbShowGUI = false;
            }
        }
            // 点的是卡牌详细信息view
        else if (winName == "CardDetailMax") {
            // Closing the detail view restores the base info GUI.
            mUICardDetailMax = null;
            mBaseInfoMgr.mbShowGUI = true;
        }

        return base.OnClicked(winName, param);
    }

    public void GameInitAck(int nResult, AccountInfo accountInfo, CardInventory cardInven, ItemInventory itemInven, TimeBaseItemInventory timeBaseItemInven, DaliyRewardList daliyReward, AccountBrief accountBrief, AccountRecords myRecords, GameStartNoti notis) { }
    public void UsermapDataAck(int nResult, UserMapInfo mapData) { }
    public void ActionmapDataAck(int nResult, ActionMapList mapInfo) { }
    public void SocialRankAck(int nResult, AccountRecords myRecords, AccountRecordAckData rankPage) { }
    public void SocialFriendAck(int nResult, AccountRecords myRecords, FriendDataPack friendList, AccountRecordAckData friendReqList) { }
    public void SocialMailAck(int nResult, MailPack mailPack) { }
    /// <summary>
    /// Releases the pending wait first, then migrates to the action quest map on success or shows
    /// the error.
    /// </summary>
    public void BackMainAck(int nResult, AccountBrief accountBrief) {
        mMigrator.SystemDone();
        if (nResult == (int)ENetAckResult.Result_Success) {
            MSceneData.Instance.mAccountBrief = accountBrief;
            mMigrator.MigrateTo(MSceneIDs.ActionQuestMap);
        }
        else {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }
    public void FriendShopAck(int nResult, FriendPtItemList friendShop) { }

    public void DailyEventAck(int nResult, DaliyEventInfo eventInfo) { }
    public void AccomplishmentAck(int nResult, AccomplishmentPack dataPack) { }

    public void TakeRandomBossNodeAck(int nResult, CardChapterInfo chapterInfo, GameNodeInfo nodeInfo) { }
    public void TakeRandomBossBattleAck(int nResult, GameNodeDetail curNodeDetail) { }

    public void ActionMapEnterAck(int nResult, WinCardContext wincardContext) { }

    /// <summary>
    /// On success with a known card, shows it at double scale at screen center, records its ID and
    /// enters RewardCard. An unknown card skips straight to the next fight.
    /// </summary>
    public void ActionMapConfirmCardAck(int nResult, uint nCardId, uint nTimePast) {
        mMigrator.SystemDone();
        if (nResult == (int)ENetAckResult.Result_Success) {
            CardBase cardModel = MLDB.Instance.GetCardBase(nCardId);
            if (cardModel != null) {
                mRewardCard = new InventoryCard();
                mRewardCard.ResetData(cardModel);
                mRewardCard.SetPos(new Vector3(Screen.width / 2, Screen.height / 2, -2));
                mRewardCard.mSprite.SetScale(new Vector2(2, 2));

                mAcquireCard.CardList.Add(cardModel.ID);

                mCurState = MESceneState.MEScene_RewardCard;
                ShowCenterSprite(true);
            }
            else {
                ReStartFight();
            }
        }
        else if (nResult == (int)ENetAckResult.Result_ActionMap_TimeOver) {
            //动作游戏中的限时是把新手引导战斗排除的(在MSceneData的构造函数中)，所以这时候的界面，肯定不是新手引导战斗中
            mTimePast = mMapProp.TimeLimit + 0.5f;
        }
        else {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }        
    }

    public void ActionMapWinCardsAck(int nResult, CardInventory gainCards, ActionMapList mapInfo) {
        mMigrator.SystemDone();
        if (nResult == (int)ENetAckResult.Result_Success) {
            // Adds only serials not yet in the inventory, so a repeated card leaves the existing
            // entry untouched.
            foreach (CardInfo cardInfo in  gainCards.CardList) {
                if (!MSceneData.Instance.mDictCardInventory.ContainsKey(cardInfo.nCardSrl))
                    MSceneData.Instance.mDictCardInventory.Add(cardInfo.nCardSrl, cardInfo);
            }
            MSceneData.Instance.mActionMapList = mapInfo;
            // The per-rank counts feed the list's statistics panel; its confirm button returns
            // through OnClicked.
            List<uint> nCountList = GetCardCount(gainCards.CardList);
            mUICardRewardList = new DlgActionCardRewardList(0, 0);
            mUICardRewardList.ResetItems(gainCards.CardList);
            mUICardRewardList.mCardGainStatics.SetGainCardCount(nCountList);
            mUICardRewardList.SetCallback(this);
            mUICardRewardList.MoveIn();
        }
        else {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void ActionCardCollectAck(int nResult, CardCollection collection) { }

    //	inherited
    //UI element
    protected override void InitBackground() {
        if (mMapProp != null && mMapProp.sBgGroup != null && mMapProp.sBgElement != null) {
            InitBackground(mMapProp.sBgGroup, mMapProp.sBgElement);
        }
        else {
            InitBackground("Card_Background", "main_bg1");
        }
    }
    //	implemented
    //overriden
    protected override void OnAwake() {
        base.OnAwake();
        mNetStubActionBattle = new GameActionBattleStub(this);
        NetworkManager.Instance.AddStub(mNetStubActionBattle);
        mNetStubMigrate = new GameMigrationStub(this);
        NetworkManager.Instance.AddStub(mNetStubMigrate);
        mBaseInfoMgr.mbShowGUI = false;
    }

    protected override void OnSceneDestroy() {
        base.OnSceneDestroy();
        CleanUp();
        NetworkManager.Instance.RemoveStub(mNetStubActionBattle);
        NetworkManager.Instance.RemoveStub(mNetStubMigrate);
    }
    /// <summary>
    /// Always plays the fight music and ignores the argument. A missing map returns before any
    /// character exists.
    /// </summary>
    protected override void OnStart(string sBackgdSound) {
        base.OnStart("main_fight_tempo");
        if (MLDB.Instance.mDictMWinCardMapProp.ContainsKey(MSceneData.Instance.mWinCardContext.nMapId)) {
            mMapProp = MLDB.Instance.mDictMWinCardMapProp[MSceneData.Instance.mWinCardContext.nMapId];
        }
        else {
            return;
        }
        mWinCardFightStatus = new WinCardFightStatus();
        mWinCardFightStatus.SetScreenPos(new Vector3(0, 0, 1));
        mPlayerChar = new WinCardCharacter();
        mPlayerChar.Init(0, mMapProp.HP, mMapProp.attackAnim,
                         mSoundMgr);
        mPlayerChar.MoveIn();

        mNpcChar = new WinCardCharacter();
        MWinCardNpcProp npcProp = GetCurNpcProp();
        // An NPC ID of 0 or below, such as the default prop returned for a missing NPC, stops
        // setup before the banner and the tutorial.
        if (npcProp.ID > 0) {
            mNpcChar.Init(npcProp.ID, npcProp.HP, npcProp.attackAnim,
                             mSoundMgr);
            mNpcChar.MoveIn();
        }
        else {
            return;
        }
        ShowCenterSprite(true);

        // The tutorial is attached only while the first action tutorial step is in progress.
        if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstActionEnded)) {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init((uint)METutorialTalkId.METutorialTalk_Action0, (uint)METutorialTalkId.METutorialTalk_Action1);
        }
    }

    protected override void OnUpdate() {
        UpdateCharacters();


        // While the tutorial blocks input, the frame also skips card logic, the countdown and the
        // timeout check.
        if (mTutorial != null && !mTutorial.CanInput())
            return;
        //input
        if (Input.GetMouseButtonDown(0)) {
            mbMousePressed = true;
            if (mGesture != null) {
                mGesture.OnMousePressed();
            }
        }
        // A release advances whichever waiting state is current: start, retry, next NPC or final
        // rewards.
        if (Input.GetMouseButtonUp(0)) {
            if (mCurState == MESceneState.MEScene_Init) {
                StartFight();
            }
            else if (mCurState == MESceneState.MEScene_FightFailed) {
                ReStartFight();
            }
            else if (mCurState == MESceneState.MEScene_RewardCard) {
                if (mRewardCard != null) {
                    if (mTutorial != null) {
                        // The click that ends the tutorial does not restart. The following clicks
                        // count mnTutorialCardCnt down 4→3→2→1→0, each calling ReStartFight; at 0
                        // the time is forced past the limit.
                        if (mTutorial.IsEnd()) {
                            Destroy(mTutorial);
                            mTutorial = null;

                            //教程结束，将倒计时时间也干掉
                            mnTutorialCardCnt = 4;
                        }
                        else {
                            mTutorial.NextStep();
                        }
                    }
                    else {
                        if (mnTutorialCardCnt > 0) {
                            mnTutorialCardCnt --;
                            if (mnTutorialCardCnt == 0)
                                mTimePast = mMapProp.TimeLimit + 0.5f;
                        }
                            
                        ReStartFight();
                    }
                }
            }
            else if (mCurState == MESceneState.MEScene_GameOver) {
                StopGameOver();
            }
            mbMousePressed = false;
            if (mGesture != null) {
                mGesture.OnMouseRelease();
            }
        }
        //logic
        if (mCurState == MESceneState.MEScene_RotCardEffect) {
            if (mBlankCardObj != null) {
                if (!mBlankCardSprite.IsPlaying()) {
                    mBlankCardSprite.CleanUp();
                    Destroy(mBlankCardObj);
                    mBlankCardObj = null;
                    mBlankCardSprite = null;
                    uint nCardId = GetCurNpcRewardCard();
                    if (!mMigrator.IsSystemWait && nCardId > 0) {
                        NetworkManager.Instance.ActionMapConfirmCardReq(nCardId);
                        mMigrator.SystemWait();
                        mCurState = MESceneState.MEScene_ConfirmCard;
                    }
                }
            }
            else
                ReStartFight();
        }
        // The countdown runs only during Fight, outside the tutorial and its post-tutorial card
        // count.
        if (mCurState == MESceneState.MEScene_Fight) {
            //倒计时
            if (mTutorial == null && mnTutorialCardCnt == 0)
                mTimePast += Time.deltaTime;
        }

        //一定要保证,戦闘シーンが中断中は何の処理も行わない(时间限制的时候是战斗结束以后由用户点一下退出的)
        if ((uint)mTimePast >= mMapProp.TimeLimit && (int)mCurState < (int)MESceneState.MEScene_GameOver) {
            StartGameOver();
        }
        else {
            if (mWinCardFightStatus != null) {
                // Seconds left, for example 60 − 12 = 48.
                uint nTimeLeft = mMapProp.TimeLimit - (uint)mTimePast;
                mWinCardFightStatus.SetTimeText(nTimeLeft);
            }
        }
    }

    protected override bool OnDrawGUI() {
        // The detail view draws and takes input alone, and returns before the reward list,
        // tutorial or base GUI.
        if (mUICardDetailMax != null) {
            mUICardDetailMax.OnDraw();
            mUICardDetailMax.OnInput();
            return true;
        }
        if (mUICardRewardList != null) {
            mUICardRewardList.OnDraw();
        }

        // The tutorial draws over the reward list, and returning here skips the base GUI.
        if (mTutorial != null) {
            mTutorial.OnDrawGUI();
            mTutorial.OnInput();
            return true;
        }

        return base.OnDrawGUI();
    }

    protected override void OnInput() {
        // Only the reward list receives input here; the detail view and tutorial take input inside
        // OnDrawGUI.
        if (mUICardRewardList !=  null) {
            mUICardRewardList.OnInput();
        }
    }
}
