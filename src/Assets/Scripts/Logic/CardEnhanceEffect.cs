/*
 * Plays the card-enhancement animation and its result: the main card glides to the screen center
 * and bobs, material cards slide in from alternating sides, become particle effects that converge
 * on the center and end in a blast, then experience and level text effects play, and a result
 * dialog slides in if the level rose. OnUpdate advances the stage field mNodeStatus, while
 * UpdateMainCard and UpdateMaterialCards run their own sub-states; the material sequence hands
 * control back by setting CardAnimEnd. A mouse-button release skips the current stage and, once
 * Done, sets mbCompleted for the owner to poll. mMainCard must be set before OnStart reads its
 * position and width.
 */
using UnityEngine;
using System.Collections.Generic;
using MGUIElements;
using MGUIWindows;
using MGameDefines;
using CSNetBase;

public class CardEnhanceEffect : BaseSceneComponent
{
    public InventoryCard mMainCard;
    public List<MGameDefines.CardBase> mMatCardDatas;
    public CardInfo mOldCardInfo;
    public CardInfo mNewCardInfo;
    /// <summary>
    /// Set only when the mouse is released in the Done stage; the owner polls it to learn that the
    /// sequence is over.
    /// </summary>
    public bool mbCompleted;

    private enum ENodeStatus
    {
        ENodeStatus_CardAnim = 0,
        ENodeStatus_CardAnimEnd,
        ENodeStatus_ShowResult,
        ENodeStatus_ShowResultEnd,
        ENodeStatus_ShowLevelUp,
        ENodeStatus_Done,
    }
    /// <summary>
    /// Starts at its default value, CardAnim, so the sequence opens with the card animation;
    /// OnUpdate and UpdateMaterialCards move it forward, and a mouse release can jump it ahead.
    /// </summary>
    ENodeStatus mNodeStatus;

    Vector3 mScreenCenter;
    #region MainCard
    private enum EBaseCardAnimStatus
    {
        EBaseCardAnim_None = 0,
        EBaseCardAnim_Centering,
        EBaseCardAnim_FloatUp,
        EBaseCardAnim_FloatDown,
    }
    /// <summary>
    /// Starts at Centering, so the first UpdateMainCard frame begins moving the main card toward
    /// the center from the start values captured in OnStart.
    /// </summary>
    EBaseCardAnimStatus mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_Centering;
    /// <summary>
    /// Half the vertical bob distance around the screen center, scaled from a 480-pixel-wide design
    /// and read from Screen.width when the component is created; at 960 pixels wide it is 20
    /// pixels. mFloatingSpeed uses the same scale, in pixels per second.
    /// </summary>
    float mFloatingRange = 10.0f * Screen.width / 480;
    float mFloatingSpeed = 10.0f * Screen.width / 480;
    float mMainCardAnimStartTime = 0;
    float mMainCardCenteringTime = 1.0f;
    Vector3 mMainCardPosStart;
    /// <summary>
    /// Fallback start width; OnStart replaces it with the main card sprite's width when a main card
    /// is set.
    /// </summary>
    float mStartWidth = 200.0f * Screen.width / 480;
    #endregion

    #region MaterialCards
    List<InventoryCard> mMatCardList = new List<InventoryCard>();
    private enum EMatCardAnimStatus
    {
        EMatCardAnim_None = 0,
        EMatCardAnim_MoveIn,
        EMatCardAnim_MoveToCenter,
        EMatCardAnim_EndFlash,
    }
    EMatCardAnimStatus mMatAnimStatus;
    List<GameObject> mCardEffectList = new List<GameObject>();
    #endregion

    DlgCardEnhanceEffectResult mUICardEnhanceEffectResult;
    DlgCardEnhanceExpEffect mUIEnhanceExpEffect;
    CardEnhanceFontEffectDisplay mUIEffectResult;

    GameObject mCenterEffectObj;

    /// <summary>
    /// Scales a size from a 960-pixel-wide design to the current screen width; on a 1920-wide
    /// screen, 240 becomes 480.
    /// </summary>
    protected override float GetScreenScale(float designSize)
    {
        float scale = Screen.width / 960.0f;
        return designSize * scale;
    }
    void UpdateMainCard()
    {
        if(mAnimStatus == EBaseCardAnimStatus.EBaseCardAnim_Centering)
        {
            float fElapse = Time.time - mMainCardAnimStartTime;
            // Past the centering time, or once the result stage has begun, the card snaps to its
            // final pose instead of interpolating.
            if(fElapse < mMainCardCenteringTime && mNodeStatus != ENodeStatus.ENodeStatus_ShowResult)
            {
                // Linear interpolation from the start position to the center; half way through the
                // one-second centering time the card is half way there. z is pinned to -1, the
                // same depth as mScreenCenter.
                Vector3 CurPos = mMainCardPosStart + (mScreenCenter - mMainCardPosStart)*fElapse/mMainCardCenteringTime;
                CurPos.z = -1;
                // The width grows linearly from the start width to the scaled 240, and the scale
                // divides by the scaled 150, so at the end the factor is 240/150 = 1.6, matching
                // the snapped scale below.
                float width = mStartWidth + (GetScreenScale(240) - mStartWidth)*fElapse / mMainCardCenteringTime;
                mMainCard.mSprite.SetScale(new Vector2(width/ GetScreenScale(150), width/ GetScreenScale(150)));
                mMainCard.SetPos(CurPos);
            }
            else
            {
                mMainCard.mSprite.SetScale(new Vector2(1.6f, 1.6f));
                mMainCard.SetPos(new Vector3(mScreenCenter.x, mScreenCenter.y, -1));
                mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_FloatUp;
                // Material cards are launched only from the first stage, so after a skip the snap
                // does not spawn them.
                if (mNodeStatus == ENodeStatus.ENodeStatus_CardAnim)
                    MaterialCardsMoveIn();
            }
        }
        else if(mAnimStatus == EBaseCardAnimStatus.EBaseCardAnim_FloatUp)
        {
            Vector3 pos = mMainCard.GetPosition();
            // The card bobs between the center plus and minus mFloatingRange; the bounds use
            // Screen.height / 2, an integer division that equals mScreenCenter.y.
            pos.y += Time.deltaTime * mFloatingSpeed;
            mMainCard.SetPos(pos);
            if (pos.y - Screen.height / 2 >= mFloatingRange)
                mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_FloatDown;
        }
        else if (mAnimStatus == EBaseCardAnimStatus.EBaseCardAnim_FloatDown)
        {
            Vector3 pos = mMainCard.GetPosition();
            pos.y -= Time.deltaTime * mFloatingSpeed;
            mMainCard.SetPos(pos);
            if (Screen.height / 2 - pos.y >= mFloatingRange)
                mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_FloatUp;
        }
    }
    /// <summary>
    /// Puts the card back at its original x while keeping the current y, and stops the floating, so
    /// the result dialog, whose widths are measured from that start position, sits beside the card.
    /// </summary>
    void UpdateMainCardShowLevelUp()
    {
        Vector3 pos = mMainCard.GetPosition();
        pos.x = mMainCardPosStart.x;
        mMainCard.SetPos(pos);
        mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_None;
    }
    /// <summary>
    /// Builds one card per material, alternating sides: even indexes start off-screen left, odd
    /// ones off-screen right, and the left and right counters number the slide-in animations, so
    /// five materials play left1, right1, left2, right2, left3. The check after each card stops the
    /// loop after 13 cards.
    /// </summary>
    void MaterialCardsMoveIn()
    {
        int nCnt = 0;
        if(mMatCardDatas != null)
        {
            int left = 1; 
            int right = 1;
            foreach (MGameDefines.CardBase Base in mMatCardDatas)
            {
                InventoryCard Card = new InventoryCard();
                Card.ResetData(Base);
                if (nCnt % 2 == 0)
                {
                    Card.SetPos(new Vector3(GetScreenScale(-200), 0, 0));
                    Card.mSprite.PlaySpriteAnim("compositecardmoveinleft" + left);
                    mMatCardList.Add(Card);
                    ++left;
                }
                else
                {
                    Card.SetPos(new Vector3(Screen.width + GetScreenScale(200), 0, 0));
                    Card.mSprite.PlaySpriteAnim("compositecardmoveinright" + right);
                    mMatCardList.Add(Card);
                    ++right;
                }
                ++nCnt;

                if (nCnt > 12)
                    break;
            }
        }
        // Set even when there are no materials; the empty list then counts as all arrived and
        // UpdateMaterialCards goes straight on to the blast.
        mMatAnimStatus = EMatCardAnimStatus.EMatCardAnim_MoveIn;
    }
    /// <summary>
    /// Waits for every slide-in sprite animation to stop, replaces each card by a particle effect
    /// at its spot, moves the effects toward the center, spawns a blast once all have arrived, and
    /// after the blast's particle system stops, clears everything and sets CardAnimEnd.
    /// </summary>
    void UpdateMaterialCards()
    {
        if(mMatAnimStatus == EMatCardAnimStatus.EMatCardAnim_MoveIn)
        {
            bool IsAllIn = true;
            foreach (InventoryCard Card in mMatCardList)
            {
                if(Card.mSprite.IsPlaying())
                {
                    IsAllIn = false;
                    break;
                }
            }
            if(IsAllIn)
            {
                mMatAnimStatus = EMatCardAnimStatus.EMatCardAnim_MoveToCenter;
                mSoundMgr.PlaySound("cardlvup_upgradestar", false);
                foreach (InventoryCard Card in mMatCardList)
                {
                    Vector3 tempCard = Card.GetPosition();
                    tempCard.z = -3;
                    GameObject effect = Instantiate(Resources.Load("Effect/CardEnhanceEffect"), tempCard, Quaternion.identity) as GameObject;
                    Card.CleanUp();
                    mCardEffectList.Add(effect);
                }

                CleanUpMatCards();
            }
        }
        else if(mMatAnimStatus == EMatCardAnimStatus.EMatCardAnim_MoveToCenter)
        {
            int count = 0;
            for (int i = 0; i < mCardEffectList.Count; ++i )
            {
                Vector3 pos = mCardEffectList[i].transform.position;
                // An effect within 10 units of the center counts as arrived and stays put; the
                // others travel at 160 units per second in x and y only, since the step's z is
                // zeroed.
                if ((mScreenCenter - pos).magnitude <= 10)
                {
                    ++count;
                    continue;
                }

                Vector3 dir = (mScreenCenter - pos).normalized * 160.0f * Time.deltaTime;
                dir.z = 0;
                mCardEffectList[i].transform.position += dir;
            }

            // With an empty effect list both count and Count are 0, so the blast fires on the
            // first frame of this state.
            if(count == mCardEffectList.Count)
            {
                Vector3 flashPos = mScreenCenter;
                flashPos.z = -3;
                mCenterEffectObj = Instantiate(Resources.Load("Effect/CardEnhanceBlast"), flashPos, Quaternion.identity) as GameObject;
                mSoundMgr.PlaySound("cardlvup_level", false);
                mMatAnimStatus = EMatCardAnimStatus.EMatCardAnim_EndFlash;
            }
        }
        else if(mMatAnimStatus == EMatCardAnimStatus.EMatCardAnim_EndFlash)
        {
            // Waits until the blast's particle system has stopped before destroying it together
            // with the converged effects.
            if(mCenterEffectObj != null
                && mCenterEffectObj.GetComponent<ParticleSystem>() != null
                && mCenterEffectObj.GetComponent<ParticleSystem>().isPlaying == false)
            {
                Destroy(mCenterEffectObj);
                mCenterEffectObj = null;
                for (int i = 0; i < mCardEffectList.Count; ++i )
                {
                    Destroy(mCardEffectList[i]);
                }
                mCardEffectList.Clear();
                mMatAnimStatus = EMatCardAnimStatus.EMatCardAnim_None;
                // OnUpdate checks the stage right after this call in the same frame, so
                // StartLevelupState runs at once.
                mNodeStatus = ENodeStatus.ENodeStatus_CardAnimEnd;
            }
        }
    }

    /// <summary>
    /// Used when a tap skips the card animation: resetting the sub-state halts UpdateMaterialCards,
    /// and the material cards and their effects are removed. The blast is destroyed here only if it
    /// has stopped playing; one still playing stays until OnSceneDestroy.
    /// </summary>
    void CleanCardAnimation()
    {
        mMatAnimStatus = EMatCardAnimStatus.EMatCardAnim_None;
        if (mCenterEffectObj != null
                && mCenterEffectObj.GetComponent<ParticleSystem>() != null
                && mCenterEffectObj.GetComponent<ParticleSystem>().isPlaying == false)
        {
            Destroy(mCenterEffectObj);
            mCenterEffectObj = null;
        }
            

        foreach (InventoryCard Card in mMatCardList)
        {
            Card.CleanUp();
        }
        CleanUpMatCards();

        for (int i = 0; i < mCardEffectList.Count; ++i)
        {
            Destroy(mCardEffectList[i]);
        }
        mCardEffectList.Clear();
    }

    /// <summary>
    /// Levels come from each CardInfo's total experience through the card's growth type; a rise
    /// picks the level-up text and anything else the experience text, both effects are created and
    /// a looping sound starts. Without both CardInfo values the result stage is skipped and the
    /// sequence goes straight to Done.
    /// </summary>
    void StartLevelupState()
    {
        
        if(mOldCardInfo != null && mNewCardInfo != null)
        {
            CardBase Base = MLDB.Instance.GetCardBase(mNewCardInfo.nCardID);
            uint oldlv = MLDB.Instance.GetCardLv((uint)Base.GrownType, mOldCardInfo.nExpAll);
            uint newlv = MLDB.Instance.GetCardLv((uint)Base.GrownType, mNewCardInfo.nExpAll);
            string playFont = string.Empty;
            if (oldlv < newlv)
                playFont = "card_levelup";
            else
                playFont = "card_expup";
            mUIEffectResult = new CardEnhanceFontEffectDisplay(mMainCard.GetPosition(),
                "GUI_MainMenu01", playFont);
            mUIEnhanceExpEffect = new DlgCardEnhanceExpEffect();
            mUIEnhanceExpEffect.ResetDatas(mOldCardInfo, mNewCardInfo);

            mSoundMgr.PlaySound("card_upgrade", true);
            mNodeStatus = ENodeStatus.ENodeStatus_ShowResult;
        }else
        {
            mNodeStatus = ENodeStatus.ENodeStatus_Done;
        }
    }

    /// <summary>
    /// Reports finished only when the experience dialog and the text effect both exist and have
    /// ended; if either is missing it keeps reporting playing.
    /// </summary>
    bool IsLevelupPlaying()
    {
        if(mUIEnhanceExpEffect != null && mUIEnhanceExpEffect.IsPlaying() == false
            && mUIEffectResult != null && mUIEffectResult.IsAlive() == false)
        {
            return false;
        }

        return true;
    }

    void CleanUpMatCards()
    {
        for (int i = 0; i < mMatCardList.Count; ++i )
        {
            mMatCardList[i].CleanUp();
        }
        mMatCardList.Clear();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        mSoundMgr = gameObject.GetComponent<SoundMgr>();
    }

    protected override void OnStart()
    {
        base.OnStart();

        mScreenCenter = new Vector3(Screen.width / 2, Screen.height / 2, -1);
        if (mMainCard != null)
        {
            mMainCardPosStart = mMainCard.GetPosition();
            mMainCardAnimStartTime = Time.time;
            mStartWidth = mMainCard.mSprite.Size.width;
        }
    }

    /// <summary>
    /// Stops the looping upgrade sound and destroys any material cards, converged effects and blast
    /// that remain, whether or not they are still playing.
    /// </summary>
    protected override void OnSceneDestroy()
    {
        base.OnSceneDestroy();
        mSoundMgr.StopSound("card_upgrade");
        CleanUpMatCards();
        for (int i = 0; i < mCardEffectList.Count; ++i )
        {
            Destroy(mCardEffectList[i]);
        }
        mCardEffectList.Clear();

        if(mCenterEffectObj != null)
        {
            Destroy(mCenterEffectObj);
            mCenterEffectObj = null;
        }
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();

        UpdateMainCard();
        UpdateMaterialCards();

        // StartLevelupState moves the stage on to ShowResult or Done, so it is called only once.
        if (mNodeStatus == ENodeStatus.ENodeStatus_CardAnimEnd)
        {
            StartLevelupState();
        }
        else if(mNodeStatus == ENodeStatus.ENodeStatus_ShowResult)
        {
            if(IsLevelupPlaying() == false)
            {
                mSoundMgr.StopSound("card_upgrade");
                // Reloads the main card's display from the inventory once the effects end, if the
                // card is still present under its serial.
                if (mMainCard != null && MSceneData.Instance.mDictCardInventory.ContainsKey(mMainCard.CardSRL))
                    mMainCard.ResetData(mMainCard.CardSRL);
                mNodeStatus = ENodeStatus.ENodeStatus_ShowResultEnd;
            }
        }
        else if(mNodeStatus == ENodeStatus.ENodeStatus_ShowResultEnd)
        {
            mNodeStatus = ENodeStatus.ENodeStatus_Done;

            // Recomputes the old and new levels; only a level rise opens the result dialog,
            // otherwise the stage stays Done.
            if (mOldCardInfo != null && mNewCardInfo != null)
            {
                CardBase Base = MLDB.Instance.GetCardBase(mNewCardInfo.nCardID);
                uint oldlv = MLDB.Instance.GetCardLv((uint)Base.GrownType, mOldCardInfo.nExpAll);
                uint newlv = MLDB.Instance.GetCardLv((uint)Base.GrownType, mNewCardInfo.nExpAll);
                if(oldlv < newlv)
                {
                    // Both widths are measured at the card's right edge at its start position: on
                    // a 960-wide screen with the card starting at x 200 and 160 wide, leftPart is
                    // 280 and rightPart is 680.
                    float rightPart = Screen.width - mMainCardPosStart.x - mMainCard.Width / 2.0f;
                    float leftPart = mMainCardPosStart.x + mMainCard.Width / 2.0f;
                    mUICardEnhanceEffectResult = new DlgCardEnhanceEffectResult(leftPart, rightPart);
                    mUICardEnhanceEffectResult.ResetDatas(mOldCardInfo, mNewCardInfo);
                    mUICardEnhanceEffectResult.MoveIn();
                    UpdateMainCardShowLevelUp();
                    mNodeStatus = ENodeStatus.ENodeStatus_ShowLevelUp;
                }
            }
        }
        else if(mNodeStatus == ENodeStatus.ENodeStatus_ShowLevelUp)
        {
            // ShowLevelUp lasts a single frame; the result dialog keeps drawing during Done until
            // the owner ends the sequence.
            mNodeStatus = ENodeStatus.ENodeStatus_Done;
        }

        // Input is read after the stage updates, so a release acts on the stage this frame ended
        // in. During the card animation it skips to the result stage; during the result stage it
        // ends the experience animation, stops the sound and refreshes the card as the natural end
        // does; in Done it sets mbCompleted.
        if(Input.GetMouseButtonUp(0))
        {
            if(mNodeStatus == ENodeStatus.ENodeStatus_CardAnim)
            {
                mNodeStatus = ENodeStatus.ENodeStatus_CardAnimEnd;
                CleanCardAnimation();
            }else if(mNodeStatus == ENodeStatus.ENodeStatus_ShowResult)
            {
                if(mUIEnhanceExpEffect != null)
                {
                    mUIEnhanceExpEffect.EndAnim();
                }
                mSoundMgr.StopSound("card_upgrade");
                if (mMainCard != null && MSceneData.Instance.mDictCardInventory.ContainsKey(mMainCard.CardSRL))
                    mMainCard.ResetData(mMainCard.CardSRL);
                mNodeStatus = ENodeStatus.ENodeStatus_ShowResultEnd;
            }else if(mNodeStatus == ENodeStatus.ENodeStatus_Done)
            {
                if (mUIEnhanceExpEffect != null)
                {
                    mUIEnhanceExpEffect.EndAnim();
                }
                mSoundMgr.StopSound("card_upgrade");
                mbCompleted = true;
            }
        }
    }

    /// <summary>
    /// The text effect follows the main card's current x each frame, so it moves along when
    /// UpdateMainCardShowLevelUp shifts the card.
    /// </summary>
    protected override bool OnDrawGUI()
    {
        if (mUICardEnhanceEffectResult != null)
            mUICardEnhanceEffectResult.OnDraw();

        if (mUIEnhanceExpEffect != null)
            mUIEnhanceExpEffect.OnDraw();

        if (mUIEffectResult != null)
        {
            if (mMainCard != null)
            {
                Vector3 pos = mUIEffectResult.mPosition;
                pos.x = mMainCard.GetPosition().x;
                mUIEffectResult.mPosition = pos;
            }
            mUIEffectResult.OnDraw();
        }
            
        return base.OnDrawGUI();
    }
}
