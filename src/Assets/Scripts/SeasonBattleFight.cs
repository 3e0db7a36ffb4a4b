/*
 * Replays a season battle that has already been decided, from the round list in
 * MSceneData.Instance.mSeasonBattleLog, then shows the result dialogs. Init takes the player's
 * attack card, formation and background, builds the enemy side and status widgets, and queues the
 * opening animations. OnUpdate runs a state machine held in mCurBattleProcess: while any card,
 * formation, background or start/end display is still animating it waits, otherwise it moves one
 * stage on. NextProcess picks the first stage of each new round and advances mnCurBattleRoundIdx.
 * OnDrawGUI draws the overlay widgets that OnUpdate and NextProcess create, and CleanUp undoes
 * global changes such as Time.timeScale and the camera shader.
 */
using UnityEngine;
using CSNetBase;
using MGameDefines;
using MGUIWindows;

/// <summary>
/// Scene component that plays back one season battle. It also takes press and release callbacks
/// from the process button, which change the playback speed.
/// </summary>
public class SeasonBattleFight : BaseSceneComponent, MGUIWindows.IProcessBtnPress
{
    /// <summary>
    /// Stages of the playback. Once every animation has finished, OnUpdate handles the current
    /// stage and either moves to another stage or calls NextProcess from Ready. None stops all
    /// stepping until the process is set again.
    /// </summary>
    public enum EBattleProcess
    {
        EBattleProcess_None,
        EBattleProcess_ReadyToStart,		//! ready to start battle.
        EBattleProcess_Start,				//! cards move in and start battle
        EBattleProcess_CardMoveIn,	//! cards move in and start battle
        EBattleProcess_Ready,				//! ready to attack
        EBattleProcess_Buff,				//! attack buff process
        EBattleProcess_AttackSpell,			//! attack spell process
        EBattleProcess_Attack,				//! attack process
        EBattleProcess_Damage,				//! damage process
        EBattleProcess_Dead,				//! monster dead process
        EBattleProcess_Result,				//! battle result
    };

    /// <summary>
    /// Set in OnUpdate on a click after the last result dialog has stopped moving; nothing in this
    /// class reads it, so whoever owns the component polls it to know the replay is over.
    /// </summary>
    public bool                                 mbCompleted = false;
    private BackgroundSprite                    mBackgroundSprite = null;
    /// <summary>
    /// Supplied by Init's caller rather than created here, so CleanUp restores its renderer, color
    /// and depth instead of destroying it.
    /// </summary>
    private BattleCard                          mMyAttackCard = null;
    private CardBattleFormation                 mCardFormation = null;

    /// <summary>
    /// Instantiated in Init from the "Cards/BattleCard" resource; it is the only object this class
    /// creates, and CleanUp destroys it.
    /// </summary>
    private GameObject                          mEnemyAttackCardObj = null;
    private BattleCard                          mEnemyAttackCard = null;
    /// <summary>
    /// Built in Init from the enemy card list of the battle log; CleanUp calls its CleanUp and
    /// drops it.
    /// </summary>
    private CardBattleFormation                 mEnemyFormation = null;
    /// <summary>
    /// Alive from Init until OnUpdate sees it is no longer alive; while it exists, OnUpdate does
    /// not advance the stage.
    /// </summary>
    protected BattleStartDisplay                mBattleStartDisplay = null;
    /// <summary>
    /// Created when the battle ends and cleared only on a click once it is no longer alive, so the
    /// result dialog waits for the player.
    /// </summary>
    protected BattleEndDisplay                  mBattleEndDisplay = null;
    protected BattleCardBrief                   mMyCardBrief = null;
    protected BattleCardBrief                   mEnemyCardBrief = null;
    protected MGUIWindows.CardBattleDamgeDisplay  mUIMyDamageDisplay = null;
    protected MGUIWindows.CardBattleDamgeDisplay  mUIEnemyDamageDisplay = null;
    protected OnKillEffectDisplay                mOnKillEffectDisplay = null;
    private MGUIWindows.DlgBattleFightCardStatus  mUIFightCardStatus = null;
    private CardBattleSkillBuffDisplay          mUIMyBuffDisplay = null;
    private CardBattleSkillBuffDisplay          mUIEnemyBuffDisplay = null;
    private BattleFightCardStatus               mFightCardStatus = null;

    private MGUIWindows.DlgSeasonFightProcessBtn  mUIProcessBtn = null;

    /// <summary>
    /// Stage OnUpdate handles next. It stays None when the log has no rounds or no enemy cards, and
    /// returns to None after the result dialog opens.
    /// </summary>
    private EBattleProcess                      mCurBattleProcess = EBattleProcess.EBattleProcess_None;
    /// <summary>
    /// Set when the left button goes down and cleared on the matching release, so a click counts
    /// only when both are seen here.
    /// </summary>
    private bool                                mbMouseDown = false;
    /// <summary>
    /// Index into BattleRounds of the round being shown. It is -1 until the first NextProcess call,
    /// which increments it before each round.
    /// </summary>
    private int                                 mnCurBattleRoundIdx = -1;

    /// <summary>
    /// Chosen by Init's caller. After the first result dialog, InProcess ends the replay and Final
    /// opens the second dialog.
    /// </summary>
    public SeasonBattleResultType               mResultType = SeasonBattleResultType.SeasonBattleResult_None;
    /// <summary>
    /// Passed unchanged to the second result dialog.
    /// </summary>
    private int                                 mRankUpdate = 0;

    private MGUIWindows.DlgBattleSeasonFightResult1   mUISeasonFightResult1 = null;
    private MGUIWindows.DlgBattleSeasonFightResult2   mUISeasonFightResult2 = null;

    /// <summary>
    /// Counts enemy cards whose HP reached zero in the Damage stage; five or more at the end of a
    /// won battle selects the perfect-win display.
    /// </summary>
    private int                                 mWinCount = 0;
    /// <summary>
    /// Increased at most once per replay, when a won battle ends with mWinCount at least 5;
    /// ShowResult1 passes it to the dialog.
    /// </summary>
    private int                                 mPerfectCount = 0;

    //! screen shake
    protected Vector3                           mCameraOriginalPos = Vector3.zero;
    /// <summary>
    /// True while OnUpdate is still offsetting the camera; when it turns false with some intensity
    /// left, the next update puts the camera back.
    /// </summary>
    protected bool                              mbShakeCamera = false;
    /// <summary>
    /// Subtracted from mShakeIntensity on every update during a shake. Starting at 50 with a decay
    /// of 6, the intensity goes 44, 38, …, 2, -4, so the shake lasts nine updates.
    /// </summary>
    protected float                             mShakeDecay = 0f;
    protected float                             mShakeIntensity = 0f;


    /// <summary>
    /// Scales a size by the ratio of screen width to 960. For example, with a screen 1280 wide a
    /// size of 30 becomes 30 * 1.333 = 40.
    /// </summary>
    protected override float GetScreenScale(float designSize)
    {
        float ratio = Screen.width / 960.0f;
        return designSize * ratio;
    }

    /// <summary>
    /// Turns an inventory serial from the battle log into the card ID that BattleCard.SetCardID
    /// expects. It is virtual, so subclasses can look the ID up elsewhere.
    /// </summary>
    protected virtual uint GetCardID(long cardsrl)
    {
        return MSceneData.Instance.GetInvenCardId(cardsrl);
    }
    /// <summary>
    /// Records the camera's current position as the rest point and starts a shake at intensity 50
    /// with decay 6; OnUpdate applies the offsets. It does nothing when there is no main camera.
    /// </summary>
    protected void DoShakeCamera()
    {
        if (Camera.main != null)
        {
            mCameraOriginalPos = Camera.main.transform.position;
            mbShakeCamera = true;
            mShakeIntensity = 50f;
            mShakeDecay = 6f;
        }
    }
    /// <summary>
    /// Undoes what Init and the playback changed. OnSceneDestroy calls it. Cards and formations
    /// that came from the caller are restored and released, the enemy objects are destroyed or
    /// cleaned up, time runs at normal speed again, the grayscale replacement shader is removed and
    /// the battle music stops.
    /// </summary>
    public void CleanUp()
    {
        // The player's card belongs to the caller: it is made visible, untinted and given back its
        // depth, since the end of a lost battle may have changed these.
        if (mMyAttackCard != null)
        {
            mMyAttackCard.renderer.enabled = true;
            mMyAttackCard.SetColor(Color.white);
            mMyAttackCard.RestoreDepth();
            mMyAttackCard = null;
        }
        if (mEnemyAttackCard != null)
        {
            mEnemyAttackCard.renderer.enabled = true;
            mEnemyAttackCard.SetColor(Color.white);
            mEnemyAttackCard.RestoreDepth();
            mEnemyAttackCard = null;
        }
        mBackgroundSprite = null;

        // Destroys the enemy card object instantiated in Init; mEnemyAttackCard was a component on
        // it and has already been released above.
        GameObject.Destroy(mEnemyAttackCardObj);
        if (mEnemyFormation != null)
        {
            mEnemyFormation.CleanUp();
            mEnemyFormation = null;
        }
        // Only the depth and dead-card markers are reset on the player's formation, because the
        // caller still owns it.
        if (mCardFormation != null)
        {
            mCardFormation.RestoreDepth();
            mCardFormation.ClearDeadCard();
            mCardFormation = null;
        }

        mFightCardStatus.CleanUp();

        if (mBattleStartDisplay != null)
        {
            mBattleStartDisplay.CleanUp();
            mBattleStartDisplay = null;
        }

        mBattleEndDisplay = null;

        if (mMyCardBrief != null)
        {
            mMyCardBrief.CleanUp();
            mMyCardBrief = null;
        }

        if (mEnemyCardBrief != null)
        {
            mEnemyCardBrief.CleanUp();
            mEnemyCardBrief = null;
        }

        // Init sets the speed to 2 and the process button to 3; the speed is global, so it must be
        // set back to 1 before the scene goes away.
        Time.timeScale = 1.0f;

        //! restore from grayscale screen
        if (Camera.main != null)
        {
            Camera.main.ResetReplacementShader();
        }
        System.GC.Collect();

        mSoundMgr.StopSound("card_battle_bgsnd");
    }
    
    /// <summary>
    /// Opens the first result dialog. The remaining count is 3 minus wins minus losses of the
    /// season battle so far. For example, 1 win and 1 loss leave 1, so SetData shows progress; 2
    /// wins and 1 loss leave 0, so SetFinal also shows the consecutive bonus and earned score.
    /// </summary>
    private void ShowResult1()
    {
        // set win info
        mUISeasonFightResult1 = new MGUIWindows.DlgBattleSeasonFightResult1(mBaseInfoMgr.BarHeight);

        uint winCount = MSceneData.Instance.GetSeasonBattleWinCount();
        uint loseCount = MSceneData.Instance.GetSeasonBattleLoseCount();
        uint remainCount = 3u - winCount - loseCount;
        float curChain = MSceneData.Instance.mMatchSeason.mySeasonRecords.fCurChain;

        // A nonzero remainder means more matches are left in this season set, so no reward figures
        // are shown yet.
        if (remainCount > 0)
        {
            mUISeasonFightResult1.SetData(MSceneData.Instance.mSeasonBattleLog.bWon > 0,
                        mPerfectCount, curChain, winCount, loseCount, remainCount);
        }
        else
        {
            mUISeasonFightResult1.SetFinal(MSceneData.Instance.mSeasonBattleLog.bWon > 0,
                      mPerfectCount, curChain, winCount, loseCount, MSceneData.Instance.mMatchSeason.mBattleSeasonReward.consecutiveBonus,
                      MSceneData.Instance.mMatchSeason.mBattleSeasonReward.earnScore);
        }

        mUISeasonFightResult1.MoveIn();
    }

    /// <summary>
    /// Opens the second result dialog with the season reward and rank change. OnUpdate calls it
    /// only for a Final result, after the first dialog stops moving. It also clears the dead-card
    /// markers on both formations.
    /// </summary>
    private void ShowResult2()
    {
        // set win info
        mUISeasonFightResult2 = new MGUIWindows.DlgBattleSeasonFightResult2(mBaseInfoMgr.BarHeight);
        mUISeasonFightResult2.SetData(MSceneData.Instance.mMatchSeason.mBattleSeasonReward, mRankUpdate);
        
        mUISeasonFightResult2.MoveIn();

        mCardFormation.ClearDeadCard();

        mEnemyFormation.ClearDeadCard();
    }

    /// <summary>
    /// Shows the enemy card's HP and MP as they stand after the round.
    /// </summary>
    private void UpdateEnemyHPMP(BattleRound round)
    {
        mFightCardStatus.mEnemyStatus.SetHP(round.EnemyCard.HP, round.EnemyCard.MaxHP);
        mFightCardStatus.mEnemyStatus.SetMP(round.EnemyCard.MP, round.EnemyCard.MaxMP);
    }
    /// <summary>
    /// Shows the player card's HP and MP as they stand after the round.
    /// </summary>
    private void UpdateMyHPMP(BattleRound round)
    {
        mFightCardStatus.mPlayerStatus.SetHP(round.MyCard.HP, round.MyCard.MaxHP);
        mFightCardStatus.mPlayerStatus.SetMP(round.MyCard.MP, round.MyCard.MaxMP);
    }

    /// <summary>
    /// Rebuilds the enemy bars as they stood before the round by adding back that round's damage
    /// and MP spent. For example, HP 40 with HPDamage 25 starts the bar at 65, and the Attack stage
    /// then lowers it to 40.
    /// </summary>
    private void InitEnemyHPMP(BattleRound round)
    {
        mFightCardStatus.mEnemyStatus.SetHP(round.EnemyCard.HP + round.EnemyCard.HPDamage, round.EnemyCard.MaxHP);
        mFightCardStatus.mEnemyStatus.SetMP(round.EnemyCard.MP + round.EnemyCard.MPUsed, round.EnemyCard.MaxMP);
    }
    /// <summary>
    /// Same reconstruction as InitEnemyHPMP, for the player card; it is used when a card first
    /// appears in the round it fights.
    /// </summary>
    private void InitMyHPMP(BattleRound round)
    {
        mFightCardStatus.mPlayerStatus.SetHP(round.MyCard.HP + round.MyCard.HPDamage, round.MyCard.MaxHP);
        mFightCardStatus.mPlayerStatus.SetMP(round.MyCard.MP + round.MyCard.MPUsed, round.MyCard.MaxMP);
    }

    /// <summary>
    /// Shows a hit on the player card that has a special damage type. Block tints the label
    /// yellowish and plays a sound. Critical and Reflect tint it reddish, play a sound and shake
    /// the camera. MP tints it bluish, and other types stay white. A number appears only when
    /// damage is positive, but the label always appears.
    /// </summary>
    private void AddMyComplexDamgeDisplay(Vector3 basePos, uint nDamageType, int nDamage)
    {
        ENetDamageType damageType = (ENetDamageType)nDamageType;
        Color     cC = Color.white;

        if (damageType == ENetDamageType.ENetDamage_Block)
        {
            mSoundMgr.PlaySound("cardbattle_block");
            cC = new Color(1.0f, 1.0f, 0.6f, 1.0f);
        }
        else if (damageType == ENetDamageType.ENetDamage_Critical ||
                 damageType == ENetDamageType.ENetDamage_Reflect)
        {
            mSoundMgr.PlaySound("damage_critical", false);
            cC = new Color(1.0f, 0.6f, 0.6f, 1.0f);

            DoShakeCamera();
        }
        else if (damageType == ENetDamageType.ENetDamage_MP)
        {
            cC = new Color(0.6f, 0.6f, 1.0f, 1.0f);
        }
        if (nDamage > 0)
        {
            // Turns the card's screen position into GUI coordinates, whose y runs downward. For a
            // 1280x720 screen and a card at (600, 300): x = 600 - 64 = 536 and y = 720 - (300 +
            // 108) = 312.
            Vector3 uipos = new Vector3(basePos.x - 0.05f * Screen.width, Screen.height - (basePos.y + 0.15f * Screen.height), basePos.z);
            mUIMyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay("blood", uipos, nDamage.ToString());
        }

        // The label text comes from MLDB using the enum member's name as the key; it is drawn at
        // 40% of the screen height above the card.
        string s = MLDB.Instance.GetString(damageType.ToString());
        Vector3 spos = new Vector3(basePos.x, Screen.height * 0.4f, basePos.z);
        mUIMyBuffDisplay = new CardBattleSkillBuffDisplay(spos, s, cC);
    }

    /// <summary>
    /// Mirror of AddMyComplexDamgeDisplay for the enemy card. It writes the enemy display fields,
    /// so the player's pending numbers are left alone.
    /// </summary>
    private void AddEnemyComplexDamgeDisplay(Vector3 basePos, uint nDamageType, int nDamage)
    {
        ENetDamageType damageType = (ENetDamageType)nDamageType;
        Color     cC = Color.white;

        if (damageType == ENetDamageType.ENetDamage_Block)
        {
            mSoundMgr.PlaySound("cardbattle_block");
            cC = new Color(1.0f, 1.0f, 0.6f, 1.0f);
        }
        else if (damageType == ENetDamageType.ENetDamage_Critical ||
                 damageType == ENetDamageType.ENetDamage_Reflect)
        {
            mSoundMgr.PlaySound("damage_critical", false);
            cC = new Color(1.0f, 0.6f, 0.6f, 1.0f);

            DoShakeCamera();
        }
        else if (damageType == ENetDamageType.ENetDamage_MP)
        {
            cC = new Color(0.6f, 0.6f, 1.0f, 1.0f);
        }
        if (nDamage > 0)
        {
            Vector3 uipos = new Vector3(basePos.x - 0.05f * Screen.width, Screen.height - (basePos.y + 0.15f * Screen.height), basePos.z);
            mUIEnemyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay("blood", uipos, nDamage.ToString());
        }

        string s = MLDB.Instance.GetString(damageType.ToString());
        Vector3 spos = new Vector3(basePos.x, Screen.height * 0.4f, basePos.z);
        mUIEnemyBuffDisplay = new CardBattleSkillBuffDisplay(spos, s, cC);
    }

    /// <summary>
    /// Gets the element of both cards in a round: the player's from the inventory by serial, the
    /// enemy's from MLDB by card ID. If either lookup returns null, both ref values keep what the
    /// caller passed in, which is ECardElement_None at every call here.
    /// </summary>
    private void GetCardEleFactor(BattleRound curRound, ref MGameDefines.MECardElement myEle, ref MGameDefines.MECardElement rivalEle)
    {
        MGameDefines.CardBase myBase = MSceneData.Instance.GetInvenCardBase(curRound.MyCard.CardSrl);
        MGameDefines.CardBase enemyBase = MLDB.Instance.GetCardBase(curRound.EnemyCard.ID);
        if (myBase != null && enemyBase != null)
        {
            myEle = myBase.Element;
            rivalEle = enemyBase.Element;
        }
    }

    /// <summary>
    /// Shows the player's stat panel with the element matchup and the card's base attack, defence,
    /// agility and wisdom. If the inventory has no info for the serial, the numbers are left as
    /// they were.
    /// </summary>
    private void InitMyCardBrief(long cardsrl, MGameDefines.MECardElement myEle, MGameDefines.MECardElement rivalEle)
    {
        mMyCardBrief.Show(true);
        mMyCardBrief.SetElement(myEle, rivalEle);

        CardInfo cur = MSceneData.Instance.GetInvenCardInfo(cardsrl);
        if (cur != null)
        {
            mMyCardBrief.InitNumbers(cur.nAtk, cur.nDef, cur.nAgi, cur.nWis);
        }

    }

    /// <summary>
    /// Shows the enemy's stat panel from the NPC card info. Callers pass the elements swapped, so
    /// the enemy's own element comes first.
    /// </summary>
    private void InitEnemyCardBrief(NpcCardInfo cardinfo, MGameDefines.MECardElement myEle, MGameDefines.MECardElement rivalEle)
    {
        mEnemyCardBrief.Show(true);
        mEnemyCardBrief.SetElement(myEle, rivalEle);
        mEnemyCardBrief.InitNumbers(cardinfo.Atk, cardinfo.Def, cardinfo.Agi, cardinfo.Wis);
    }

    /// <summary>
    /// Pushes the current stats of both cards for this round into the panels, so buffs and debuffs
    /// applied in the round show up.
    /// </summary>
    private void UpdateCardBrief(BattleRound curRound)
    {
        mMyCardBrief.SetNumbers(curRound.MyCard.CurAtk, curRound.MyCard.CurDef, curRound.MyCard.CurAgi, curRound.MyCard.CurWis);
        mEnemyCardBrief.SetNumbers(curRound.EnemyCard.CurAtk, curRound.EnemyCard.CurDef, curRound.EnemyCard.CurAgi, curRound.EnemyCard.CurWis);
    }

    /// <summary>
    /// True for any nonzero damage type except Slip and AllKill. NextProcess uses it to play an
    /// attack even when HPDamage is 0, for example a blocked hit.
    /// </summary>
    protected bool IsActiveDamage(uint nDamageType)
    {
        if (nDamageType > 0 && nDamageType != (uint)ENetDamageType.ENetDamage_Slip && nDamageType != (uint)ENetDamageType.ENetDamage_AllKill)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when this round's damage to the player card is at least its maximum HP and the card
    /// started the round at full HP. In round 0 full HP is assumed; otherwise the previous round's
    /// HP is checked. For example, MaxHP 100 and HPDamage 120 give true if the previous round left
    /// HP 100, and false if it left 80.
    /// </summary>
    protected bool IsMyOneKill()
    {
        BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx];
        if (curRound.MyCard.HPDamage >= curRound.MyCard.MaxHP)
        {
            if (mnCurBattleRoundIdx < 1)  //! first one
            {
                return true;
            }

            BattleRound preRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx - 1];
            if (preRound.MyCard.HP >= preRound.MyCard.MaxHP)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Enemy-side counterpart of IsMyOneKill; it uses the same full-HP test on the previous round's
    /// enemy card.
    /// </summary>
    protected bool IsEnemyOneKill()
    {
        BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx];
        if (curRound.EnemyCard.HPDamage >= curRound.EnemyCard.MaxHP)
        {
            if (mnCurBattleRoundIdx < 1)  //! first one
            {
                return true;
            }

            BattleRound preRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx - 1];
            if (preRound.EnemyCard.HP >= preRound.EnemyCard.MaxHP)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Must be called before the first update, because OnUpdate uses the cards, formations and
    /// status objects without null checks. It sets the playback speed to 2, builds the enemy side
    /// and widgets, and stores the caller's objects. When the log has at least one round and one
    /// enemy card, it brings in round 0's cards and waits in ReadyToStart for a click.
    /// </summary>
    public void Init(BackgroundSprite background, BattleCard myCard, CardBattleFormation cardFormation, SeasonBattleResultType retType, int rankUpdate)
    {
        Time.timeScale = 2.0f;

        mResultType = retType;
        mRankUpdate = rankUpdate;
        mBackgroundSprite = background;
        mMyAttackCard = myCard;
        mCardFormation = cardFormation;

        Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, 0.5f);
        // Spawned at the screen centre and then hidden and made clear until a round gives it a
        // card ID.
        mEnemyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard"), pos, Quaternion.identity) as GameObject;

        if (mEnemyAttackCardObj != null)
        {
            mEnemyAttackCard = mEnemyAttackCardObj.GetComponent<BattleCard>();
            if (mEnemyAttackCard != null)
            {
                mEnemyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Right, mSoundMgr);
                mEnemyAttackCard.SetColor(Color.clear);
                mEnemyAttackCard.renderer.enabled = false;
            }
        }

        //! enemy cards
        mEnemyFormation = new CardBattleFormation(new DefaultCardInfoPool());
        mEnemyFormation.InitFromID(MSceneData.Instance.mSeasonBattleLog.enemyInfo.EnemyCards);
        mEnemyFormation.SetBattleStatics(MSceneData.Instance.mSeasonBattleLog.enemyInfo);

        // Places the enemy formation at the top right, 30 pixels from the right edge. For example,
        // a 960-wide screen and a formation of size (300, 120) give x = 960 - 150 - 30 = 780 and y
        // = 60 + 5 = 65.
        Vector3 pos2 = new Vector3(Screen.width - mEnemyFormation.Size.x / 2.0f - 30.0f, mEnemyFormation.Size.y / 2.0f + 5.0f, -0.5f);
        mEnemyFormation.SetPos(pos2);

        //! fight card status
        mFightCardStatus = new BattleFightCardStatus();
        // The status bar starts just below the base info bar.
        mFightCardStatus.SetScreenPos(new Vector3(0f, mBaseInfoMgr.BarHeight, 1f));

        //! card numbers
        mMyCardBrief = new BattleCardBrief();
        // The player's stat panel sits above the player's formation, 3% of the screen width in
        // from the left edge; the enemy panel mirrors it on the right.
        mMyCardBrief.SetPos(new Vector3(mMyCardBrief.mRect.width / 2 + 0.03f * Screen.width, mMyCardBrief.mRect.height / 2 + mCardFormation.Size.y + 0.005f * Screen.width, -2f));
        mMyCardBrief.mSprite.SetLocal();

        mEnemyCardBrief = new BattleCardBrief();
        mEnemyCardBrief.SetPos(new Vector3(Screen.width - mEnemyCardBrief.mRect.width / 2 - 0.03f * Screen.width, mEnemyCardBrief.mRect.height / 2 + mEnemyFormation.Size.y + 0.005f * Screen.width, -2f));
        mEnemyCardBrief.mSprite.SetLocal();

        // GUI
        mUIProcessBtn = new MGUIWindows.DlgSeasonFightProcessBtn(mBaseInfoMgr.BarHeight + mFightCardStatus.mRect.height);
        mUIProcessBtn.SetCallback(this);
        mUIProcessBtn.SetFast(this);

        //! battle data
        mnCurBattleRoundIdx = -1;
        // With no rounds or no enemy cards, the process stays None and OnUpdate never steps; only
        // the sounds below play.
        if (MSceneData.Instance.mSeasonBattleLog.enemyInfo.EnemyCards.Count > 0 &&
            MSceneData.Instance.mSeasonBattleLog.BattleRounds.Count > 0)
        {
            BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[0];
            // Round 0's enemy is shown right away, so the Start stage usually finds the same ID
            // and skips showing it a second time.
            mEnemyAttackCard.SetCardID(curRound.EnemyCard.ID);
            mEnemyAttackCard.renderer.enabled = true;
            mEnemyFormation.InitFirstCard((int)curRound.EnemyCard.Idx);

            // Start banner; OnUpdate calls its Start on the first click and holds all stepping
            // until it is no longer alive.
            mBattleStartDisplay = new BattleStartDisplay(new Vector3(Screen.width / 2, Screen.height / 2, 0), "GUI_CardBattle", "txt_begin");

            mMyAttackCard.PlaySpriteAnim("moveinleft");
            mEnemyAttackCard.PlaySpriteAnim("moveinright");
            mCardFormation.PlayMoveInLeft();
            mEnemyFormation.PlayMoveInRight();
            mFightCardStatus.mPlayerStatus.MoveIn();
            InitMyHPMP(curRound);
            mFightCardStatus.mEnemyStatus.MoveIn();
            InitEnemyHPMP(curRound);

            mUIFightCardStatus = new MGUIWindows.DlgBattleFightCardStatus();
            mUIFightCardStatus.SetPlayer(curRound.MyCard.CardSrl);
            NpcCardInfo enemyInfo = MSceneData.Instance.GetSeasonBattleEnemyNpcInfo(curRound.EnemyCard.Idx);
            mUIFightCardStatus.SetEnemy(enemyInfo);

            // Both elements start as None so that a failed lookup in GetCardEleFactor shows no
            // matchup.
            MGameDefines.MECardElement myEle = MGameDefines.MECardElement.ECardElement_None;
            MGameDefines.MECardElement rivalEle = MGameDefines.MECardElement.ECardElement_None;
            GetCardEleFactor(curRound, ref myEle, ref rivalEle);

            mMyCardBrief.Show(true);
            InitMyCardBrief(curRound.MyCard.CardSrl, myEle, rivalEle);
            mMyCardBrief.mSprite.PlaySpriteAnim("moveinleft");

            mEnemyCardBrief.Show(true);
            // The elements are swapped for the enemy panel so that it sees the matchup from its
            // own side.
            InitEnemyCardBrief(enemyInfo, rivalEle, myEle);
            mEnemyCardBrief.mSprite.PlaySpriteAnim("moveinright");

            mCurBattleProcess = EBattleProcess.EBattleProcess_ReadyToStart;
        }

        mSoundMgr.PlaySound("card_battle_bgsnd", true);
        mSoundMgr.PlaySound("battlestart", false);
    }
        
    /// <summary>
    /// Starts the next round when the stage is Ready, and does nothing otherwise. The checks run in
    /// this order: player buff, player debuff, player skill, then the same three for the enemy,
    /// then a plain attack. The first match sets the stage and returns, so each round shows a
    /// single action. If nothing applies, the stage becomes None.
    /// </summary>
    private void NextProcess()
    {
        if (mCurBattleProcess == EBattleProcess.EBattleProcess_Ready)
        {
            mnCurBattleRoundIdx++;
            // Running past the last round stops the playback by setting None instead of reading
            // outside the list.
            if (mnCurBattleRoundIdx < 0 || mnCurBattleRoundIdx >= MSceneData.Instance.mSeasonBattleLog.BattleRounds.Count)
            {
                mCurBattleProcess = EBattleProcess.EBattleProcess_None;
                return;
            }

            BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx];

            // SetCardID reports whether the card could be shown. On failure an error is logged and
            // only the enemy's actions are checked.
            if (mMyAttackCard.SetCardID(GetCardID(curRound.MyCard.CardSrl)))
            {
                if (curRound.MyCard.AddBuff > 0)
                {
                    // curBuff keeps its default values when the lookup fails; the default
                    // "attackbuff" animation is then played and its BuffType decides the next
                    // stage below.
                    CardBuff curBuff = new CardBuff();
                    string ef = "attackbuff";
                    if (MLDB.Instance.GetCardBuff(curRound.MyCard.AddBuff, ref curBuff))
                    {
                        Vector3 battlepos = mMyAttackCard.transform.position;
                        battlepos.y = Screen.height * 0.55f;
                        mUIMyBuffDisplay = new CardBattleSkillBuffDisplay(battlepos, curBuff.BuffDesc, new Color(1.0f, 1.0f, 0.6f, 1.0f));
                        // A union buff animates the linked card in the formation. Point and factor
                        // buffs change HP and MP, so the bars are refreshed right away.
                        if ((uint)ENetBuffType.ENetBuffUnion == curBuff.BuffType)
                        {
                            mCardFormation.PlayUnionCardAnim(curRound.MyCard.CardSrl);
                        }
                        else if ((uint)ENetBuffType.ENetBuffAddPoint == curBuff.BuffType ||
                                 (uint)ENetBuffType.ENetBuffAddFactor == curBuff.BuffType)
                        {
                            UpdateMyHPMP(curRound);
                        }
                        ef = curBuff.BuffEffect;
                    }
                    mMyAttackCard.PlaySpriteAnim(ef);
                    mFightCardStatus.mPlayerStatus.SetMP(curRound.MyCard.MP, curRound.MyCard.MaxMP);
                    // A release-type buff skips the attack and goes straight to Damage, where
                    // deaths in this round are checked.
                    if ((uint)ENetBuffType.ENetRelease == curBuff.BuffType)
                    {
                        mCurBattleProcess = EBattleProcess.EBattleProcess_Damage;
                    }
                    else
                    {
                        mCurBattleProcess = EBattleProcess.EBattleProcess_Buff;
                    }
                    return;
                }
                else if (curRound.MyCard.AddDebuff > 0)
                {
                    CardBuff curBuff = new CardBuff();
                    string df = "attackdebuff";
                    if (MLDB.Instance.GetCardBuff(curRound.MyCard.AddDebuff, ref curBuff))
                    {
                        Vector3 spos = mMyAttackCard.transform.position;
                        df = curBuff.BuffEffect;
                        spos.y = Screen.height * 0.55f;
                        mUIMyBuffDisplay = new CardBattleSkillBuffDisplay(spos, curBuff.BuffDesc, new Color(1.0f, 0.6f, 0.6f, 1.0f));
                    }
                    mMyAttackCard.PlaySpriteAnim(df);
                    // A debuff that causes slip damage goes to Attack, so the damage numbers and
                    // bar changes are shown. Otherwise the enemy plays its debuff reaction and the
                    // round ends after the Buff stage.
                    if (curRound.MyCard.HPDamage > 0 && curRound.MyCard.DamageType == (uint)ENetDamageType.ENetDamage_Slip)
                    {
                        mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
                    }
                    else
                    {
                        mEnemyAttackCard.PlaySpriteAnim("enemyadddebuff");
                        mCurBattleProcess = EBattleProcess.EBattleProcess_Buff;
                    }
                    mFightCardStatus.mPlayerStatus.SetMP(curRound.MyCard.MP, curRound.MyCard.MaxMP);
                    return;
                }
                else if (curRound.MyCard.UseSkill > 0)
                {
                    CardSkill curSkill = MLDB.Instance.GetCardSkill(curRound.MyCard.UseSkill);
                    if (curSkill.attackEffect != null)
                    {
                        mMyAttackCard.PlaySpriteAnim(curSkill.spellEffect);
                    }

                    mEnemyAttackCard.PlaySpriteAnim("dodgespell");
                    mBackgroundSprite.PlayAnimation("backgroundspell");

                    //! display skill
                    if (curSkill.SkillName != null)
                    {
                        Vector3 spos = mMyAttackCard.transform.position;
                        spos.y = Screen.height * 0.55f;
                        mUIMyBuffDisplay = new CardBattleSkillBuffDisplay(spos, curSkill.SkillName, Color.white);
                    }

                    mCurBattleProcess = EBattleProcess.EBattleProcess_AttackSpell;
                    mFightCardStatus.mPlayerStatus.SetMP(curRound.MyCard.MP, curRound.MyCard.MaxMP);
                    return;
                }
            }
            else
            {
                Debug.LogError("invalid card in battle log!");
            }

            // Reached only when the player card took no buff, debuff or skill action this round,
            // or its card ID could not be set.
            if (mEnemyAttackCard.SetCardID(curRound.EnemyCard.ID))
            {
                if (curRound.EnemyCard.AddBuff > 0)
                {
                    CardBuff curBuff = new CardBuff();
                    string ef = "attackbuff";
                    if (MLDB.Instance.GetCardBuff(curRound.EnemyCard.AddBuff, ref curBuff))
                    {
                        Vector3 battlepos = mEnemyAttackCard.transform.position;
                        battlepos.y = Screen.height * 0.55f;
                        mUIEnemyBuffDisplay = new CardBattleSkillBuffDisplay(battlepos, curBuff.BuffDesc, new Color(1.0f, 1.0f, 0.6f, 1.0f));
                        if ((uint)ENetBuffType.ENetBuffUnion == curBuff.BuffType)
                        {
                            mEnemyFormation.PlayUnionCardAnim(curRound.EnemyCard.Idx);
                        }
                        else if ((uint)ENetBuffType.ENetBuffAddPoint == curBuff.BuffType ||
                                 (uint)ENetBuffType.ENetBuffAddFactor == curBuff.BuffType)
                        {
                            UpdateEnemyHPMP(curRound);
                        }
                        ef = curBuff.BuffEffect;
                    }

                    mEnemyAttackCard.PlaySpriteAnim(ef);
                    mCurBattleProcess = EBattleProcess.EBattleProcess_Buff;
                    mFightCardStatus.mEnemyStatus.SetMP(curRound.EnemyCard.MP, curRound.EnemyCard.MaxMP);
                    return;
                }
                else if (curRound.EnemyCard.AddDebuff > 0)
                {
                    CardBuff curBuff = new CardBuff();
                    string ef = "attackdebuff";
                    if (MLDB.Instance.GetCardBuff(curRound.EnemyCard.AddDebuff, ref curBuff))
                    {
                        Vector3 spos = mEnemyAttackCard.transform.position;
                        ef = curBuff.BuffEffect;
                        spos.y = Screen.height * 0.55f;
                        mUIEnemyBuffDisplay = new CardBattleSkillBuffDisplay(spos, curBuff.BuffDesc, new Color(1.0f, 0.6f, 0.6f, 1.0f));
                    }
                    mEnemyAttackCard.PlaySpriteAnim(ef);
                    if (curRound.EnemyCard.HPDamage > 0 && curRound.EnemyCard.DamageType == (uint)ENetDamageType.ENetDamage_Slip)
                    {
                        mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
                    }
                    else
                    {
                        mMyAttackCard.PlaySpriteAnim("myadddebuff");
                        mCurBattleProcess = EBattleProcess.EBattleProcess_Buff;
                    }
                    mFightCardStatus.mEnemyStatus.SetMP(curRound.EnemyCard.MP, curRound.EnemyCard.MaxMP);
                    return;
                }
                else if (curRound.EnemyCard.UseSkill > 0)
                {
                    CardSkill curSkill = MLDB.Instance.GetCardSkill(curRound.EnemyCard.UseSkill);
                    if (curSkill.spellEffect != null)
                    {
                        mEnemyAttackCard.PlaySpriteAnim(curSkill.spellEffect);
                    }

                    mMyAttackCard.PlaySpriteAnim("dodgespell");
                    mBackgroundSprite.PlayAnimation("backgroundspell");

                    //! display skill
                    if (curSkill.SkillName != null)
                    {
                        Vector3 spos = mEnemyAttackCard.transform.position;
                        spos.y = Screen.height * 0.55f;
                        mUIEnemyBuffDisplay = new CardBattleSkillBuffDisplay(spos, curSkill.SkillName, Color.white);
                    }

                    mCurBattleProcess = EBattleProcess.EBattleProcess_AttackSpell;
                    mFightCardStatus.mEnemyStatus.SetMP(curRound.EnemyCard.MP, curRound.EnemyCard.MaxMP);
                    return;
                }
            }
            else
            {
                Debug.LogError("invalid card in battle log!");
            }

            // No buff, debuff or skill fired. If the enemy took damage the player attacks,
            // otherwise if the player took damage the enemy attacks. The skill's effect names
            // replace the default animations when it has an attack effect.
            if (mCurBattleProcess == EBattleProcess.EBattleProcess_Ready)
            {
                UpdateCardBrief(curRound);

                mFightCardStatus.mPlayerStatus.SetMP(curRound.MyCard.MP, curRound.MyCard.MaxMP);
                mFightCardStatus.mEnemyStatus.SetMP(curRound.EnemyCard.MP, curRound.EnemyCard.MaxMP);

                if (curRound.EnemyCard.HPDamage > 0 || IsActiveDamage(curRound.EnemyCard.DamageType))
                {
                    CardSkill curSkill = MLDB.Instance.GetCardSkill(curRound.MyCard.UseSkill);
                    string e = "attack";
                    string d = "enemydodgeattack";
                    if (curSkill.attackEffect != null)
                    {
                        e = curSkill.attackEffect;
                        d = curSkill.dodgeEffectR;
                    }
                    mMyAttackCard.PlaySpriteAnim(e);
                    mEnemyAttackCard.PlaySpriteAnim(d);
                    mBackgroundSprite.PlayAnimation("backgroundattack");
                    mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
                }
                else if (curRound.MyCard.HPDamage > 0 || IsActiveDamage(curRound.MyCard.DamageType))
                {
                    CardSkill curSkill = MLDB.Instance.GetCardSkill(curRound.EnemyCard.UseSkill);
                    string e = "enemyattack";
                    string d = "dodgeattack";
                    if (curSkill.attackEffect != null)
                    {
                        e = curSkill.attackEffectR;
                        d = curSkill.dodgeEffect;
                    }
                    mEnemyAttackCard.PlaySpriteAnim(e);
                    mMyAttackCard.PlaySpriteAnim(d);
                    mBackgroundSprite.PlayAnimation("backgroundattack");
                    mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
                }
            }

            // A round with no action and no damage ends the playback here, because no stage is set
            // that would lead back to NextProcess.
            if (mCurBattleProcess == EBattleProcess.EBattleProcess_Ready)
            {
                mCurBattleProcess = EBattleProcess.EBattleProcess_None;
                return;
            }
        }

        return;
    }
    /// <summary>
    /// Accepts every click and does nothing further with it.
    /// </summary>
    public override bool OnClicked(string winName, long param)
    {
        return true;
    }
    #region IProcessBtnPress implements
    /// <summary>
    /// Holding the process button speeds playback from 2 to 3, unless the process is None.
    /// </summary>
    public void OnProcessBtnPressed()
    {
        if (mCurBattleProcess != EBattleProcess.EBattleProcess_None)
        {
            Time.timeScale = 3.0f;
        }
    }

    /// <summary>
    /// Releasing the button always brings the speed back to 2.
    /// </summary>
    public void OnProcessBtnReleased()
    {
        Time.timeScale = 2.0f;
    }
    #endregion

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    /// <summary>
    /// Runs the base teardown first, then restores everything this component changed.
    /// </summary>
    protected override void OnSceneDestroy()
    {
        base.OnSceneDestroy();
        CleanUp();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }
    /// <summary>
    /// Runs once per frame. It applies the camera shake, updates the stat panels and drops finished
    /// displays. It then handles a completed click, which starts the battle or dismisses the end
    /// and result displays. Finally, if nothing is animating, it advances the current stage one
    /// step.
    /// </summary>
    protected override void OnUpdate()
    {
        // Each update moves the camera to a random offset within a circle of radius
        // mShakeIntensity around the rest point, then lowers the intensity by mShakeDecay.
        if (mShakeIntensity > 0)
        {
            if (mbShakeCamera == true)
            {
                Vector2 shakeXY = Random.insideUnitCircle * mShakeIntensity;
                Vector3 shakePos = new Vector3(shakeXY.x, shakeXY.y, 0f);
                Camera.main.transform.position = mCameraOriginalPos + shakePos;

                mShakeIntensity -= mShakeDecay;
                // When the shake runs out, intensity is left at 0.01 rather than 0, so the next
                // update takes the branch below and puts the camera back at the rest point.
                if (mShakeIntensity <= 0f)
                {
                    mbShakeCamera = false;
                    mShakeIntensity = 0.01f;
                }
            }
            else  //! quit quickly
            {
                mShakeIntensity = 0f;
                Camera.main.transform.position = mCameraOriginalPos;
            }
        }

        if (mMyCardBrief != null)
        {
            mMyCardBrief.Update();
        }
        if (mEnemyCardBrief != null)
        {
            mEnemyCardBrief.Update();
        }
        if (mOnKillEffectDisplay != null && !mOnKillEffectDisplay.IsAlive())
        {
            mOnKillEffectDisplay = null;
        }
        if (mBattleStartDisplay != null && !mBattleStartDisplay.IsAlive())
        {
            mBattleStartDisplay = null;
        }

        if (Input.GetMouseButtonDown(0))
        {
            mbMouseDown = true;
        }
        // A click counts only if its button-down was also seen, so a release left over from the
        // previous scene is ignored.
        if (mbMouseDown && Input.GetMouseButtonUp(0))
        {
            mbMouseDown = false;
            // The first click starts the banner and moves to Start. The Start stage runs only
            // after the banner is no longer alive.
            if (mCurBattleProcess == EBattleProcess.EBattleProcess_ReadyToStart)
            {
                if (mBattleStartDisplay != null)
                {
                    mBattleStartDisplay.Start();
                    mSoundMgr.PlaySound("neigong_start");
                }
                mCurBattleProcess = EBattleProcess.EBattleProcess_Start;
            }
            if (mBattleEndDisplay != null && !mBattleEndDisplay.IsAlive())
            {
                mBattleEndDisplay = null;
            }
            // The second dialog is checked before the first. This way, the same click that opens
            // the second dialog through ShowResult2 cannot also complete the replay while that
            // dialog is still moving in.
            if (mUISeasonFightResult2 != null && !mUISeasonFightResult2.IsMoving())
            {
                mbCompleted = true;
            }
            if (mUISeasonFightResult1 != null && !mUISeasonFightResult1.IsMoving())
            {
                if (mResultType == SeasonBattleResultType.SeasonBattleResult_InProcess)
                {
                    mbCompleted = true;
                }
                else if (mResultType == SeasonBattleResultType.SeasonBattleResult_Final)
                {
                    mUISeasonFightResult1.MoveOut();
                    ShowResult2();
                }
            }
        }

        // Waits while anything is animating or while a start or end display exists. The end
        // display is removed only by a click, so the result stage waits for the player.
        if (mMyAttackCard.IsPlaying() || mEnemyAttackCard.IsPlaying() || mBackgroundSprite.IsPlaying() ||
            mCardFormation.IsPlayingAnim() || mEnemyFormation.IsPlayingAnim() ||
            mBattleEndDisplay != null || mBattleStartDisplay != null)
        {
            return;
        }

        if (mCurBattleProcess == EBattleProcess.EBattleProcess_None)
        {
            return;
        }

        // Shows round 0's enemy if it differs from the card already on screen, enlarges the
        // leading card in each formation, and moves to CardMoveIn.
        if (mCurBattleProcess == EBattleProcess.EBattleProcess_Start)
        {
            if (mBattleStartDisplay != null)
            {
                mBattleStartDisplay.Start();
            }

            if (MSceneData.Instance.mSeasonBattleLog.BattleRounds.Count > 0)
            {
                BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[0];
                if (mEnemyAttackCard.mnCardID != curRound.EnemyCard.ID &&
                    mEnemyAttackCard.SetCardID(curRound.EnemyCard.ID))
                {
                    mEnemyAttackCard.PlaySpriteAnim("moveinright");
                    mFightCardStatus.mEnemyStatus.MoveIn();
                    InitEnemyHPMP(curRound);

                    NpcCardInfo enemyInfo = MSceneData.Instance.GetSeasonBattleEnemyNpcInfo(curRound.EnemyCard.Idx);
                    mUIFightCardStatus.SetEnemy(enemyInfo);

                    MGameDefines.MECardElement myEle = MGameDefines.MECardElement.ECardElement_None;
                    MGameDefines.MECardElement rivalEle = MGameDefines.MECardElement.ECardElement_None;
                    GetCardEleFactor(curRound, ref myEle, ref rivalEle);

                    mEnemyCardBrief.Show(true);
                    InitEnemyCardBrief(enemyInfo, rivalEle, myEle);
                    mEnemyCardBrief.mSprite.PlaySpriteAnim("moveinright");

                    // The player's panel plays the element effect for the new matchup without
                    // being rebuilt.
                    mMyCardBrief.SetElementEffect(myEle, rivalEle);
                }

                mEnemyFormation.PlayScaleUpAnim(curRound.EnemyCard.Idx);
                mCardFormation.PlayScaleUpAnim(MSceneData.Instance.GetLeadPKCardID());
                mCurBattleProcess = EBattleProcess.EBattleProcess_CardMoveIn;
            }
            else
            {
                mCurBattleProcess = EBattleProcess.EBattleProcess_None;
            }
        }
        else if (mCurBattleProcess == EBattleProcess.EBattleProcess_CardMoveIn)
        {
            mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
            NextProcess();
        }
        else if (mCurBattleProcess == EBattleProcess.EBattleProcess_Buff)
        {
            mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
            BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx];
            UpdateCardBrief(curRound);
            NextProcess();
        }
        else if (mCurBattleProcess == EBattleProcess.EBattleProcess_AttackSpell)
        {
            BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx];
            UpdateCardBrief(curRound);

            if (curRound.MyCard.UseSkill > 0)
            {
                CardSkill curSkill = MLDB.Instance.GetCardSkill(curRound.MyCard.UseSkill);
                if (curSkill.attackEffect != null)
                {
                    mMyAttackCard.PlaySpriteAnim(curSkill.attackEffect);
                    mEnemyAttackCard.PlaySpriteAnim(curSkill.dodgeEffectR);
                }

                mBackgroundSprite.PlayAnimation("backgroundattack");
                mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
            }
            else if (curRound.EnemyCard.UseSkill > 0)
            {
                CardSkill curSkill = MLDB.Instance.GetCardSkill(curRound.EnemyCard.UseSkill);
                if (curSkill.attackEffect != null)
                {
                    mEnemyAttackCard.PlaySpriteAnim(curSkill.attackEffectR);
                    mMyAttackCard.PlaySpriteAnim(curSkill.dodgeEffect);
                }

                mBackgroundSprite.PlayAnimation("backgroundattack");
                mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
            }
        }
        else if (mCurBattleProcess == EBattleProcess.EBattleProcess_Attack)
        {
            BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx];

            // When the other card's damage type is MPSlip, the healing is shown as MP recovery;
            // otherwise it is shown as HP recovery. The number is drawn in gray in both cases.
            if (curRound.MyCard.HPRecover > 0)
            {
                if (curRound.EnemyCard.DamageType == (uint)ENetDamageType.ENetDamage_MPSlip)
                {
                    mMyAttackCard.PlaySpriteAnim("mp_recover");
                }
                else
                {
                    mMyAttackCard.PlaySpriteAnim("hp_recover");
                }
                Vector3 uipos = mMyAttackCard.transform.position;
                uipos.x -= 0.05f * Screen.width;
                uipos.y = Screen.height - (uipos.y + 0.15f * Screen.height);

                mUIMyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay("bloodgray", uipos, curRound.MyCard.HPRecover.ToString());
            }
            if (curRound.EnemyCard.HPRecover > 0)
            {
                if (curRound.MyCard.DamageType == (uint)ENetDamageType.ENetDamage_MPSlip)
                {
                    mEnemyAttackCard.PlaySpriteAnim("mp_recover");
                }
                else
                {
                    mEnemyAttackCard.PlaySpriteAnim("hp_recover");
                }
                Vector3 uipos = mEnemyAttackCard.transform.position;
                uipos.x -= 0.05f * Screen.width;
                uipos.y = Screen.height - (uipos.y + 0.15f * Screen.height);

                mUIEnemyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay("bloodgray", uipos, curRound.EnemyCard.HPRecover.ToString());
            }

            UpdateMyHPMP(curRound);
            UpdateEnemyHPMP(curRound);

            mCardFormation.ClearUnionCard();
            mEnemyFormation.ClearUnionCard();

            // A nonzero damage type means the card was hit even if no HP was lost; HPDamage 0
            // plays the no-damage reaction.
            if (curRound.MyCard.DamageType > 0)
            {
                if (curRound.MyCard.HPDamage == 0)
                {
                    mMyAttackCard.PlaySpriteAnim("carddamage_none");
                }
                else
                {
                    mMyAttackCard.PlaySpriteAnim("carddamage");
                }

                bool alreadyDisplay = false;
                // A one-hit kill shows the kill effect instead of the coloured damage-type label.
                // Its number is then drawn as a plain hit.
                if (IsMyOneKill())
                {
                    mOnKillEffectDisplay = new OnKillEffectDisplay(
                        new Vector3(mMyAttackCard.transform.position.x, Screen.height / 2, 0)
                        );
                    mSoundMgr.PlaySound("damage_critical", false);

                    alreadyDisplay = true;
                }

                int CardHpDamage = (int)curRound.MyCard.HPDamage;

                // Types above ENetDamage_Damage get the coloured label. Plain hits get only a
                // number, drawn red when the enemy used a skill and gray otherwise.
                if (!alreadyDisplay && curRound.MyCard.DamageType > (uint)ENetDamageType.ENetDamage_Damage)
                {
                    AddMyComplexDamgeDisplay(mMyAttackCard.transform.position, curRound.MyCard.DamageType, CardHpDamage);
                }
                else
                {
                    Vector3 uipos = mMyAttackCard.transform.position;
                    uipos.x -= 0.05f * Screen.width;
                    uipos.y = Screen.height - (uipos.y + 0.15f * Screen.height);
                    if (curRound.EnemyCard.UseSkill > 0)
                    {
                        mUIMyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay("blood", uipos, CardHpDamage.ToString());
                    }
                    else
                    {
                        mUIMyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay("bloodgray", uipos, CardHpDamage.ToString());
                    }
                }

                mCurBattleProcess = EBattleProcess.EBattleProcess_Damage;
            }
            if (curRound.EnemyCard.DamageType > 0)
            {
                if (curRound.EnemyCard.HPDamage == 0)
                {
                    mEnemyAttackCard.PlaySpriteAnim("carddamage_none");
                }
                else
                {
                    mEnemyAttackCard.PlaySpriteAnim("carddamage");
                }

                bool alreadyDisplay = false;
                if (IsEnemyOneKill())
                {
                    mOnKillEffectDisplay = new OnKillEffectDisplay(
                        new Vector3(mEnemyAttackCard.transform.position.x, Screen.height / 2, 0)
                        );
                    mSoundMgr.PlaySound("damage_critical", false);

                    alreadyDisplay = true;
                }

                int CardHpDamage = (int)curRound.EnemyCard.HPDamage;
                // Same choice as for the player card: the kill effect comes first, then the
                // coloured type label, and otherwise a red or gray number depending on whether the
                // player used a skill.
                if (!alreadyDisplay && curRound.EnemyCard.DamageType > (uint)ENetDamageType.ENetDamage_Damage)
                {
                    AddEnemyComplexDamgeDisplay(mEnemyAttackCard.transform.position, curRound.EnemyCard.DamageType, CardHpDamage);
                }
                else
                {
                    Vector3 uipos = mEnemyAttackCard.transform.position;
                    uipos.x -= 0.05f * Screen.width;
                    uipos.y = Screen.height - (uipos.y + 0.15f * Screen.height);

                    if (curRound.MyCard.UseSkill > 0)
                    {
                        mUIEnemyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay("blood", uipos, CardHpDamage.ToString());
                    }
                    else
                    {
                        mUIEnemyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay("bloodgray", uipos, CardHpDamage.ToString());
                    }
                }

                mCurBattleProcess = EBattleProcess.EBattleProcess_Damage;
            }

            //! after all, if not show any effect.
            if (mCurBattleProcess == EBattleProcess.EBattleProcess_Attack)
            {
                mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
                NextProcess();
            }
        }
        else if (mCurBattleProcess == EBattleProcess.EBattleProcess_Damage)
        {
            BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx];

            if (curRound.MyCard.HP == 0)
            {
                mMyAttackCard.PlaySpriteAnim("carddead");
                mBackgroundSprite.PlayAnimation("backgroundresult");

                // When the log's next round still shows this card, its formation slot is left
                // untouched, because it stays on the field.
                bool nextRoundMyDead = false;
                if (mnCurBattleRoundIdx + 1 < MSceneData.Instance.mSeasonBattleLog.BattleRounds.Count)
                {
                    BattleRound nextRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx + 1];
                    if (nextRound.MyCard.CardSrl == curRound.MyCard.CardSrl)
                    {
                        nextRoundMyDead = true;
                    }
                }

                if (!nextRoundMyDead)
                {
                    mCardFormation.SetDeadCard(curRound.MyCard.CardSrl);
                    mEnemyFormation.SetWinCard(curRound.EnemyCard.Idx);

                    mMyCardBrief.Show(false);
                }

                mCurBattleProcess = EBattleProcess.EBattleProcess_Dead;
            }
            if (curRound.EnemyCard.HP == 0)
            {
                mEnemyAttackCard.PlaySpriteAnim("carddead");
                mBackgroundSprite.PlayAnimation("backgroundresult");

                bool nextRoundEnemyDead = false;
                if (mnCurBattleRoundIdx + 1 < MSceneData.Instance.mSeasonBattleLog.BattleRounds.Count)
                {
                    BattleRound nextRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx + 1];
                    if (nextRound.EnemyCard.Idx == curRound.EnemyCard.Idx)
                    {
                        nextRoundEnemyDead = true;
                    }
                }

                if (!nextRoundEnemyDead)
                {
                    mCardFormation.SetWinCard(curRound.MyCard.CardSrl);
                    mEnemyFormation.SetDeadCard(curRound.EnemyCard.Idx);

                    mEnemyCardBrief.Show(false);
                }

                // Counted once per round in which an enemy card ends at HP 0, including rounds
                // where the same card appears again.
                mWinCount++;
                mCurBattleProcess = EBattleProcess.EBattleProcess_Dead;
            }

            //! after all, if not show any effect.
            if (mCurBattleProcess == EBattleProcess.EBattleProcess_Damage)
            {
                mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
                NextProcess();
            }
        }
        else if (mCurBattleProcess == EBattleProcess.EBattleProcess_Dead)
        {
            if (mnCurBattleRoundIdx + 1 < MSceneData.Instance.mSeasonBattleLog.BattleRounds.Count)
            {
                BattleRound nextRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx + 1];
                BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[mnCurBattleRoundIdx];

                MGameDefines.MECardElement myEle = MGameDefines.MECardElement.ECardElement_None;
                MGameDefines.MECardElement rivalEle = MGameDefines.MECardElement.ECardElement_None;
                GetCardEleFactor(nextRound, ref myEle, ref rivalEle);

                // SetCardID must succeed for the new card to move in. If it fails, the old card
                // stays and, unless the enemy changes, play goes straight on.
                if (nextRound.MyCard.CardSrl != curRound.MyCard.CardSrl &&
                    mMyAttackCard.SetCardID(GetCardID(nextRound.MyCard.CardSrl)))
                {
                    mMyAttackCard.PlaySpriteAnim("moveinleft");
                    mCardFormation.PlayScaleUpAnim(nextRound.MyCard.CardSrl);
                    mFightCardStatus.mPlayerStatus.MoveIn();
                    InitMyHPMP(nextRound);

                    mUIFightCardStatus.SetPlayer(nextRound.MyCard.CardSrl);
                    mMyCardBrief.Show(true);
                    InitMyCardBrief(nextRound.MyCard.CardSrl, myEle, rivalEle);
                    mMyCardBrief.mSprite.PlaySpriteAnim("moveinleft");

                    mCurBattleProcess = EBattleProcess.EBattleProcess_CardMoveIn;
                }

                if (nextRound.EnemyCard.Idx != curRound.EnemyCard.Idx &&
                    mEnemyAttackCard.SetCardID(nextRound.EnemyCard.ID))
                {
                    mEnemyAttackCard.PlaySpriteAnim("moveinright");
                    mEnemyFormation.PlayScaleUpAnim(nextRound.EnemyCard.Idx);
                    mFightCardStatus.mEnemyStatus.MoveIn();
                    InitEnemyHPMP(nextRound);

                    NpcCardInfo enemyInfo = MSceneData.Instance.GetSeasonBattleEnemyNpcInfo(nextRound.EnemyCard.Idx);
                    mUIFightCardStatus.SetEnemy(enemyInfo);

                    mEnemyCardBrief.Show(true);
                    InitEnemyCardBrief(enemyInfo, rivalEle, myEle);
                    mEnemyCardBrief.mSprite.PlaySpriteAnim("moveinright");

                    mCurBattleProcess = EBattleProcess.EBattleProcess_CardMoveIn;
                }

                // Neither card changed, so the dead card is shown again in the next round with no
                // move-in.
                if (mCurBattleProcess == EBattleProcess.EBattleProcess_Dead)
                {
                    mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
                    NextProcess();
                }
            }
            else
            {
                // Last round reached: hides the panels, chooses the win, perfect-win or lose
                // display from bWon, and on a loss turns the screen gray.
                mMyCardBrief.Show(false);
                mEnemyCardBrief.Show(false);

                if (MSceneData.Instance.mSeasonBattleLog.bWon > 0)
                {
                    // Five or more enemy deaths in a won battle select the perfect-win text and
                    // add one to the perfect count for the result dialog.
                    if(mWinCount >= 5)
                    {
                        mPerfectCount++;
                        mBattleEndDisplay = new BattleEndDisplay(new Vector3(Screen.width / 2, Screen.height / 2, 0),
                                                                 "GUI_CardBattle", "txt_perfect_win");
                    }
                    else
                    {
                        mBattleEndDisplay = new BattleEndDisplay(new Vector3(Screen.width / 2, Screen.height / 2, 0),
                                                                 "GUI_CardBattle", "txt_win");
                    }
                    mSoundMgr.PlaySound("battlewin");            
                }
                else
                {
                    mBattleEndDisplay = new BattleEndDisplay(new Vector3(Screen.width / 2, Screen.height / 2, 0),
                                                             "GUI_CardBattle", "txt_lose");
                    mSoundMgr.PlaySound("battlelose");

                    //! grayscale screen
                    Shader grayShader = Shader.Find("Custom/Grayscale");
                    Camera.main.SetReplacementShader(grayShader, "RenderType");

                    //! flip all the sub sprite into the grayscale replacement shader
                    mMyAttackCard.FlipDepth();
                    mEnemyAttackCard.FlipDepth();
                    mCardFormation.FlipDepth();
                    mEnemyFormation.FlipDepth();
                    mFightCardStatus.FlipDepth();
                }

                // Resets the attack cards to round 0's enemy and the player's lead card, shows
                // both players' names, and tints the loser's card translucent red.
                if (MSceneData.Instance.mSeasonBattleLog.BattleRounds.Count > 0)
                {
                    BattleRound curRound = MSceneData.Instance.mSeasonBattleLog.BattleRounds[0];

                    mEnemyAttackCard.SetCardID(curRound.EnemyCard.ID);

                    mMyAttackCard.SetCardID(MSceneData.Instance.GetLeadPKCardID());

                    mUIFightCardStatus.SetPlayerName(MSceneData.Instance.mAccountData.sCharName);
                    uint rivalASN = MSceneData.Instance.mSeasonBattleLog.nRivalASN;
                    mUIFightCardStatus.SetEnemyName(MSceneData.Instance.GetSeasonBattleRivalName(rivalASN));

                    mMyCardBrief.Show(false);
                    mEnemyCardBrief.Show(false);
                    if (MSceneData.Instance.mSeasonBattleLog.bWon > 0)
                    {
                        mMyAttackCard.SetColor(Color.white);
                        mEnemyAttackCard.SetColor(new Color(1f, .1f, .1f, 0.8f));
                    }
                    else
                    {
                        mEnemyAttackCard.SetColor(Color.white);
                        mMyAttackCard.SetColor(new Color(1f, .1f, .1f, 0.8f));
                    }
                }

                mCurBattleProcess = EBattleProcess.EBattleProcess_Result;
            }
        }
        else if (mCurBattleProcess == EBattleProcess.EBattleProcess_Result)
        {
            mUIProcessBtn = null;
            Time.timeScale = 1.0f;

            mbMouseDown = false;
            ShowResult1();
            mBattleStartDisplay = null;
            mCurBattleProcess = EBattleProcess.EBattleProcess_None;
        }
    }

    /// <summary>
    /// Draws the GUI overlays each frame. Damage and label displays are dropped here once they are
    /// no longer alive; the kill effect and start banner are dropped in OnUpdate instead. The
    /// result dialogs are drawn last, so they appear above the battle widgets.
    /// </summary>
    protected override bool OnDrawGUI()
    {
        if (mUIFightCardStatus != null)
        {
            mUIFightCardStatus.OnDraw();
        }
        if (mUIMyDamageDisplay != null)
        {
            mUIMyDamageDisplay.OnDraw();
            if (!mUIMyDamageDisplay.IsAlive())
            {
                mUIMyDamageDisplay = null;
            }
        }
        if (mUIEnemyDamageDisplay != null)
        {
            mUIEnemyDamageDisplay.OnDraw();
            if (!mUIEnemyDamageDisplay.IsAlive())
            {
                mUIEnemyDamageDisplay = null;
            }
        }
        if (mUIMyBuffDisplay != null)
        {
            mUIMyBuffDisplay.OnDraw();
            if (!mUIMyBuffDisplay.IsAlive())
            {
                mUIMyBuffDisplay = null;
            }
        }
        if (mUIEnemyBuffDisplay != null)
        {
            mUIEnemyBuffDisplay.OnDraw();
            if (!mUIEnemyBuffDisplay.IsAlive())
            {
                mUIEnemyBuffDisplay = null;
            }
        }
        if (mOnKillEffectDisplay != null)
        {
            mOnKillEffectDisplay.OnDraw();
        }
        if (mBattleStartDisplay != null)
        {
            mBattleStartDisplay.OnDraw();
        }
        if (mBattleEndDisplay != null)
        {
            mBattleEndDisplay.OnDraw();
        }
        if (mUIProcessBtn != null)
        {
            mUIProcessBtn.OnDraw();
        }

        if(mUISeasonFightResult1 != null)
        {
            mUISeasonFightResult1.OnDraw();
        }
        if (mUISeasonFightResult2 != null)
        {
            mUISeasonFightResult2.OnDraw();
        }


        return base.OnDrawGUI();
    }
    /// <summary>
    /// Passes input to the process button while it exists; after the result stage removes it, only
    /// the base input runs.
    /// </summary>
    protected override void OnInput()
    {
        if (mUIProcessBtn != null)
        {
            mUIProcessBtn.OnInput();
        }
        base.OnInput();
    }
}
