/*
 * Plays the card-upgrade animation. The main card glides and grows toward the screen centre, then
 * bobs, while material card and item sprites slide in, turn into effect particles and converge on
 * the centre, where a blast spawns. mNodeStatus advances from CardAnim to ShowResult to Done; a
 * tap during CardAnim skips to ShowResult, and a tap at Done sets mbCompleted. mMainCard has to be
 * set before OnStart, which records its start position, time and width.
 */
using System.Collections.Generic;
using UnityEngine;
using MGameDefines;
using MGUIWindows;

public class CardUpgradeEffect : BaseSceneComponent
{
    // Input parameters.
    public InventoryCard mMainCard = null;
    /// <summary>
    /// Each item gets its own sprite, whose slide-in animation is chosen by its 1-based position in
    /// this list.
    /// </summary>
    public List<ItemData> mMatItemDatas = null;
    public CSNetBase.CardInfo mMaterialCardInfo = null;
    /// <summary>
    /// A positive serial reloads the main card and shows the result text after the blast; otherwise
    /// the sequence goes straight to Done.
    /// </summary>
    public long mUpgradedCardSrl = 0;

    /// <summary>
    /// Set by a tap once mNodeStatus is Done.
    /// </summary>
    public bool mbCompleted = false;

    #region ENodeStatus
    private ENodeStatus mNodeStatus = ENodeStatus.ENodeStatus_CardAnim;
    private enum ENodeStatus
    {
        ENodeStatus_CardAnim = 0,
        ENodeStatus_ShowResult,
        ENodeStatus_Done,
    }
    #endregion

    #region EBaseCardAnimStatus
    /// <summary>
    /// Centering runs once; after it, FloatUp and FloatDown alternate around the screen's vertical
    /// middle.
    /// </summary>
    private enum EBaseCardAnimStatus
    {
        EBaseCardAnim_Centering = 0,
        EBaseCardAnim_FloatUp,
        EBaseCardAnim_FloatDown,
    }

    /// <summary>
    /// Bob amplitude and speed in screen units: at 10 per second, a 10-unit swing takes about one
    /// second each way.
    /// </summary>
    private float mFloatingRange = 10.0f;
    private float mFloatingSpeed = 10.0f;
    private EBaseCardAnimStatus mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_Centering;
    private Vector3 mScreenCenter = Vector3.zero;
    #endregion

    #region Center Base Card Animation
    /// <summary>
    /// Centering lasts one second; OnStart replaces mStartWidth with the sprite's actual width.
    /// </summary>
    private float mMainCardCenteringTime = 1.0f;
    private float mMainCardAnimStartTime = 0.0f;
    private Vector3 mMainCardPosStart = Vector3.zero;
    private float mStartWidth = 200.0f;
    #endregion

    #region EMaterialAnimStatus
    enum EMaterialAnimStatus
    {
        EMaterialAnim_None = 0,
        EMaterialAnim_MoveIn,
        EMaterialAnim_MoveToCenter,
    }
    /// <summary>
    /// None before the main card is centred and after the blast spawns; MoveIn while sprites slide
    /// in; MoveToCenter while effects converge.
    /// </summary>
    private EMaterialAnimStatus mMatAnimStatus = EMaterialAnimStatus.EMaterialAnim_None;
    #endregion

    #region Material Animation
    private List<GameObject> mMaterialItems = new List<GameObject>();
    private InventoryCard mMaterialCard = null;
    /// <summary>
    /// Effect objects that replace the materials, kept until the blast's particles stop.
    /// </summary>
    private List<GameObject> mMaterialEffectList = new List<GameObject>();
    #endregion

    #region Effect Node
    private CardEnhanceFontEffectDisplay mUIEffectResult;
    private GameObject mCenterEffectObj = null;
    #endregion

    /// <summary>
    /// Converts a size designed for a 960-wide screen, e.g. 150 on a 1920-wide screen gives 300.
    /// </summary>
    protected override float GetScreenScale(float designSize)
    {
        float scale = Screen.width / 960.0f;
        return designSize * scale;
    }

    // Update functions
    #region ProcessBaseCardCentering

    private void UpdateMainCard()
    {
        if (mAnimStatus == EBaseCardAnimStatus.EBaseCardAnim_Centering)
        {
            // Interpolates linearly over mMainCardCenteringTime: position goes from start to
            // centre, and width from mStartWidth to 240, with scale width/150. Halfway from width
            // 200 gives 220 and a scale of about 1.47; the final snap to 1.6 equals 240/150.
            float diffTime = Time.time - mMainCardAnimStartTime;
            // Ends when time is up or when a tap has already switched to ShowResult. The status
            // then leaves Centering for good, so MaterialCardsMoveIn runs only once.
            if (diffTime >= mMainCardCenteringTime || mNodeStatus == ENodeStatus.ENodeStatus_ShowResult)
            {
                // Centered now.
                mMainCard.mSprite.SetScale(new Vector2(1.6f, 1.6f));
                mMainCard.SetPos(new Vector3(mScreenCenter.x, mScreenCenter.y, -1.0f));
                mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_FloatUp;

                MaterialCardsMoveIn();
            }
            else
            {
                // Step forward.
                Vector3 curPos = mMainCardPosStart + (mScreenCenter - mMainCardPosStart) * diffTime / mMainCardCenteringTime;
                float curWidth = mStartWidth + (240 - mStartWidth) * diffTime / mMainCardCenteringTime;
                curPos.z = -1.0f;
                mMainCard.mSprite.SetScale(new Vector2(curWidth / 150.0f, curWidth / 150.0f));
                mMainCard.SetPos(curPos);
            }
        }
        else if (mAnimStatus == EBaseCardAnimStatus.EBaseCardAnim_FloatUp)
        {
            // The card turns once it is mFloatingRange above Screen.height / 2, and the down
            // branch turns once it is that far below.
            Vector3 pos = mMainCard.GetPosition();
            pos.y += Time.deltaTime * mFloatingSpeed;
            mMainCard.SetPos(pos);
            if (pos.y - Screen.height / 2 >= mFloatingRange)
            {
                mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_FloatDown;
            }
        }
        else if (mAnimStatus == EBaseCardAnimStatus.EBaseCardAnim_FloatDown)
        {
            Vector3 pos = mMainCard.GetPosition();
            pos.y -= Time.deltaTime * mFloatingSpeed;
            mMainCard.SetPos(pos);
            if (Screen.height / 2 - pos.y >= mFloatingRange)
            {
                mAnimStatus = EBaseCardAnimStatus.EBaseCardAnim_FloatUp;
            }
        }
    }
    #endregion

    #region ProcessMaterialCards
    private void MaterialCardsMoveIn()
    {
        // Material inventory card
        if (mMaterialCardInfo != null)
        {
            // A material card is made only when both its info and its card-base row exist; it
            // starts at x -200 and plays the left slide-in.
            CardBase cInfo = MLDB.Instance.GetCardBase(mMaterialCardInfo.nCardID);

            if (cInfo != null)
            {
                mMaterialCard = new InventoryCard();
                mMaterialCard.ResetData(cInfo);
                mMaterialCard.SetPos(new Vector3(-200, 0, -2.0f));
                mMaterialCard.mSprite.PlaySpriteAnim("compositecardmoveinleft2");
            }
        }

        // Material item
        if (mMatItemDatas != null)
        {
            // Items start off-screen at Screen.width + 200 and play compositecardmoveinright1, 2
            // and so on by position, sized 150×160 in 960-wide design units.
            int i = 1;
            foreach (ItemData data in mMatItemDatas)
            {
                GameObject obj = Instantiate(Resources.Load("Cards/BlankSprite"), Vector3.zero, Quaternion.identity) as GameObject;
                EffectSprite matSprite = obj.GetComponent<EffectSprite>();

                matSprite.InitSprite(null, new Vector3(GetScreenScale(150), GetScreenScale(160), 0.0f));
                matSprite.SetPos(new Vector3(Screen.width + 200, 0, -2.0f));
                matSprite.SetSpriteTexture(data.IconGroup, data.IconElement);
                matSprite.PlaySpriteAnim("compositecardmoveinright" + i.ToString());

                mMaterialItems.Add(obj);

                ++i;
            }
        }

        // The status switches to MoveIn even with no materials, so the next update finds nothing
        // playing and moves on at once.
        mMatAnimStatus = EMaterialAnimStatus.EMaterialAnim_MoveIn;
    }

    private void UpdateMaterialCards()
    {
        if (mMatAnimStatus == EMaterialAnimStatus.EMaterialAnim_MoveIn)
        {
            // Move-in is complete only when no item sprite and no material-card sprite is still
            // playing.
            bool bMoveInCompleted = true;
            foreach (GameObject obj in mMaterialItems)
            {
                if (obj.GetComponent<EffectSprite>().IsPlaying() == true)
                {
                    bMoveInCompleted = false;
                    break;
                }
            }
            if (mMaterialCard != null && mMaterialCard.mSprite.IsPlaying() == true)
            {
                bMoveInCompleted = false;
            }

            if (bMoveInCompleted == true)
            {
                mMatAnimStatus = EMaterialAnimStatus.EMaterialAnim_MoveToCenter;
                mSoundMgr.PlaySound("cardlvup_upgradestar", false);

                // material item effect start moving
                foreach (GameObject obj in mMaterialItems)
                {
                    Vector3 pos = obj.transform.position;
                    pos.z = -3.0f;
                    // Each item sprite is replaced by an enhance effect at its position, moved to
                    // z -3 so it sits in front of the main card at -1.
                    GameObject effObj = Instantiate(Resources.Load("Effect/CardEnhanceEffect"), pos, Quaternion.identity) as GameObject;
                    Destroy(obj);
                    mMaterialEffectList.Add(effObj);
                }
                mMaterialItems.Clear();

                // material status effect start moving
                if (mMaterialCard != null)
                {
                    Vector3 matPos = mMaterialCard.GetPosition();
                    matPos.z = -3.0f;
                    GameObject matObj = Instantiate(Resources.Load("Effect/CardEnhanceEffect"), matPos, Quaternion.identity) as GameObject;
                    mMaterialCard.CleanUp();
                    mMaterialEffectList.Add(matObj);
                }
            }
        }

        if (mMatAnimStatus == EMaterialAnimStatus.EMaterialAnim_MoveToCenter)
        {
            int readyObjNum = 0;

            // Effects move toward the centre at 80 units per second with z held; within 10 units
            // they count as arrived and stop. One starting 400 units away takes about 5 seconds.
            for (int i = 0; i < mMaterialEffectList.Count; ++i)
            {
                Vector3 objPos = mMaterialEffectList[i].transform.position;
                if ((mScreenCenter - objPos).magnitude <= 10.0f)
                {
                    ++readyObjNum;
                }
                else
                {
                    Vector3 moveVec = (mScreenCenter - objPos).normalized * 80.0f * Time.deltaTime;
                    moveVec.z = 0;
                    mMaterialEffectList[i].transform.position += moveVec;
                }
            }

            // When every effect has arrived, which is true at once for an empty list, the blast
            // spawns at z -3.1 and the material phase ends.
            if (readyObjNum == mMaterialEffectList.Count)
            {
                // Create effect object
                Vector3 pos = mScreenCenter;
                pos.z = -3.1f;
                mCenterEffectObj = Instantiate(Resources.Load("Effect/CardEnhanceBlast"), pos, Quaternion.identity) as GameObject;
                mSoundMgr.PlaySound("cardlvup_level", false);
                mMatAnimStatus = EMaterialAnimStatus.EMaterialAnim_None;

                // Reloading from the upgraded serial makes the main card show its new data under
                // the result text.
                if (mUpgradedCardSrl > 0)
                {
                    mMainCard.ResetData(mUpgradedCardSrl);

                    mUIEffectResult = new CardEnhanceFontEffectDisplay(mScreenCenter, "GUI_MainMenu01", "card_upgrade");
                    mNodeStatus = ENodeStatus.ENodeStatus_ShowResult;
                }
                else
                {
                    mNodeStatus = ENodeStatus.ENodeStatus_Done;
                }
            }
        }
    }
    #endregion

    protected override void OnAwake()
    {
        base.OnAwake();

        // The sounds in this class play through mSoundMgr, taken from the same object.
        mSoundMgr = gameObject.GetComponent<SoundMgr>();
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Move the center of the main card to the screen center.
        mScreenCenter = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        // Main base card animation
        if (mMainCard != null)
        {
            // Records where and when centering starts and the sprite's current width; without a
            // main card these keep their defaults.
            mMainCardPosStart = mMainCard.GetPosition();
            mMainCardAnimStartTime = Time.time;
            mStartWidth = mMainCard.mSprite.Size.width;
        }
    }

    /// <summary>
    /// Destroys whatever the animation still owns if the scene ends before the blast finishes.
    /// </summary>
    protected override void OnSceneDestroy()
    {
        base.OnSceneDestroy();

        for (int i = 0; i < mMaterialItems.Count; ++i)
        {
            Destroy(mMaterialItems[i]);
        }
        mMaterialItems.Clear();
        if (mMaterialCard != null)
        {
            mMaterialCard.CleanUp();
        }

        for (int i = 0; i < mMaterialEffectList.Count; ++i)
        {
            Destroy(mMaterialEffectList[i]);
        }
        mMaterialEffectList.Clear();

        if (mCenterEffectObj != null)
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

        // ShowResult ends once the result text is no longer alive.
        if (mNodeStatus == ENodeStatus.ENodeStatus_ShowResult && mUIEffectResult != null && !mUIEffectResult.IsAlive())
        {
            mNodeStatus = ENodeStatus.ENodeStatus_Done;
        }

        // When the blast's particle system stops playing, it is destroyed together with the
        // converged effects.
        if (mCenterEffectObj != null && mCenterEffectObj.GetComponent<ParticleSystem>() != null)
        {
            if (mCenterEffectObj.GetComponent<ParticleSystem>().isPlaying == false)
            {
                Destroy(mCenterEffectObj);
                mCenterEffectObj = null;

                for (int i = 0; i < mMaterialEffectList.Count; ++i)
                {
                    Destroy(mMaterialEffectList[i]);
                }
                mMaterialEffectList.Clear();
            }
        }

        // Processing Input.
        if (Input.GetMouseButtonUp(0))
        {
            // A tap during the animation skips ahead. ShowResult makes UpdateMainCard snap on the
            // next frame, and the main card is reloaded if its serial is still in the inventory.
            if (mNodeStatus == ENodeStatus.ENodeStatus_CardAnim)
            {
                mNodeStatus = ENodeStatus.ENodeStatus_ShowResult;

                if (mMainCard != null && MSceneData.Instance.mDictCardInventory.ContainsKey(mMainCard.CardSRL) == true)
                {
                    mMainCard.ResetData(mMainCard.CardSRL);
                }

                return;
            }
            else if (mNodeStatus == ENodeStatus.ENodeStatus_Done)
            {
                // A tap at Done completes the effect.
                mbCompleted = true;
                return;
            }
        }
    }

    protected override bool OnDrawGUI()
    {
        if (mUIEffectResult != null)
        {
            mUIEffectResult.OnDraw();
        }

        return base.OnDrawGUI();
    }
}
