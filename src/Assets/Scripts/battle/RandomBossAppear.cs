/*
 * Plays the intro for a randomly appearing boss. Init reads the first battle entry of a game node
 * and builds three sprites from a blank prefab: the boss card art, a caption and the caption's
 * background. It starts their animations and a waiting sound, and fills a top bar with the boss's
 * HP, MP and time left. Callers poll IsPlaying until every animation ends, toggle visibility with
 * Show and draw the top bar through OnDrawGUI. CleanUp destroys the sprites and stops the sound;
 * it uses mSoundMgr, so it may only run after Init has stored one.
 */
using CSNetBase;
using MGameDefines;
using UnityEngine;

// 随机Boss出现提示
public class RandomBossAppear
{
    /// <summary>
    /// Stored by Init; CleanUp stops the waiting sound through it.
    /// </summary>
    private SoundMgr mSoundMgr;
    public GameObject mCardSpriteObj = null;
    public EffectSprite mCardSprite = null;
    /// <summary>
    /// Enemy leader card id; Init sets it only when the card lookup succeeds.
    /// </summary>
    public uint mCardId = 0;

    public GameObject mAppearTxtSpriteObj = null;
    public EffectSprite mAppearTxtSprite = null;

    public GameObject mAppearTxtBgSpriteObj = null;
    public EffectSprite mAppearTxtBgSprite = null;

    private MGUIWindows.DlgRandomBossSceneTop mUISceneTop = null;

    /// <summary>
    /// Gates OnDrawGUI; Show(false) hides the top bar as well as the sprites.
    /// </summary>
    private bool mbShow = true;

    /// <summary>
    /// Sizes are in a 960-pixel-wide design space scaled to the real screen; on a 1920-wide screen
    /// the card becomes 600 by 800.
    /// </summary>
    public Vector3 mCardSize
    {
        get
        {
            return new Vector3(GetScreenScale(300.0f), GetScreenScale(400.0f), 0.0f);
        }
    }

    public Vector3 mAppearTxtSize
    {
        get
        {
            return new Vector3(GetScreenScale(504.0f), GetScreenScale(137.0f), 0.0f);
        }
    }

    public Vector3 mAppearTxtBgSize
    {
        get
        {
            return new Vector3(GetScreenScale(919.0f), GetScreenScale(85.0f), 0.0f);
        }
    }

    /// <summary>
    /// Scales by the width ratio only, so heights follow width too: at Screen.width 480 the factor
    /// is 0.5 and 137 becomes 68.5.
    /// </summary>
    protected virtual float GetScreenScale(float designSize)
    {
        float fScaleX = Screen.width / 960.0f;
        return designSize * fScaleX;
    }

    /// <summary>
    /// Loads and instantiates the blank sprite prefab, then sizes and textures its EffectSprite; if
    /// the prefab or component is missing, the returned object or the ref sprite may be null.
    /// </summary>
    private GameObject CreateSprite(string sGroup, string sElement, Vector3 size, ref EffectSprite sprite)
    {
        GameObject obj = Object.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
        if (obj != null)
        {
            sprite = obj.GetComponent<EffectSprite>();
            if (sprite != null)
            {
                sprite.InitSprite(null, size);
                sprite.SetSpriteTexture(sGroup, sElement);
            }
        }

        return obj;
    }

    public void CleanUp()
    {
        if (mCardSpriteObj != null)
        {
            Object.Destroy(mCardSpriteObj);
            mCardSpriteObj = null;
            mCardSprite = null;
        }

        if (mAppearTxtSpriteObj != null)
        {
            Object.Destroy(mAppearTxtSpriteObj);
            mAppearTxtSpriteObj = null;
            mAppearTxtSprite = null;
        }

        if (mAppearTxtBgSpriteObj != null)
        {
            Object.Destroy(mAppearTxtBgSpriteObj);
            mAppearTxtBgSpriteObj = null;
            mAppearTxtBgSprite = null;
        }

        // Runs even when no sprites existed, so every Init, which calls CleanUp, stops any earlier
        // waiting sound.
        mSoundMgr.StopSound("boss_waiting_0");
    }

    public void OnDrawGUI()
    {
        if (!mbShow)
        {
            return;
        }

        if (mUISceneTop != null)
        {
            mUISceneTop.OnDraw();
        }
    }

    public void Init(SoundMgr soundMgr, float VerticalMargin, GameNodeInfo bossNode)
    {
        mSoundMgr = soundMgr;
        // The sound manager is stored first because CleanUp needs it; calling Init again destroys
        // the previous sprites before new ones are made.
        CleanUp();

        // Only the first battle entry is used, so lBattleData must hold at least one entry.
        CardBase bossInfo = MLDB.Instance.GetCardBase(bossNode.lBattleData[0].nEnemyLeaderID);
        // An unknown boss card leaves no sprites, no top bar and no sound; IsPlaying then returns
        // false at once.
        if (bossInfo == null)
        {
            return;
        }

        mCardId = bossNode.lBattleData[0].nEnemyLeaderID;

        mCardSpriteObj = CreateSprite(bossInfo.BigGroup, bossInfo.BigElement, mCardSize, ref mCardSprite);
        // Each sprite starts fully transparent.
        mCardSprite.SetColor(Color.clear);
        // Centred horizontally and raised by half its own scaled height.
        mCardSpriteObj.transform.localPosition = new Vector3(Screen.width / 2, mCardSize.y / 2, -0.01f);
        mCardSprite.SetLocal();

        mAppearTxtSpriteObj = CreateSprite("GUI_MainMenu02", "bossappear_txt", mAppearTxtSize, ref mAppearTxtSprite);
        mAppearTxtSprite.SetColor(Color.clear);
        // The caption and its background share a position 100 design units below screen centre; z
        // values of -0.03 for the caption, -0.02 for the background and -0.01 for the card
        // separate their depths.
        mAppearTxtSpriteObj.transform.localPosition = new Vector3(Screen.width / 2, Screen.height / 2 - GetScreenScale(100.0f), -0.03f);
        mAppearTxtSprite.SetLocal();

        mAppearTxtBgSpriteObj = CreateSprite("GUI_MainMenu02", "bossappear_txt_bg", mAppearTxtBgSize, ref mAppearTxtBgSprite);
        mAppearTxtBgSprite.SetColor(Color.clear);
        mAppearTxtBgSpriteObj.transform.localPosition = new Vector3(Screen.width / 2, Screen.height / 2 - GetScreenScale(100.0f), -0.02f);
        mAppearTxtBgSprite.SetLocal();

        mCardSprite.PlaySpriteAnim("randombossappear");
        mAppearTxtSprite.PlaySpriteAnim("boss_txt_moveinleft");
        mAppearTxtBgSprite.PlaySpriteAnim("boss_txt_moveinright");

        mUISceneTop = new MGUIWindows.DlgRandomBossSceneTop(VerticalMargin);
        // A non-positive bInvite hides the invite-friend description.
        if (bossNode.lBattleData[0].bInvite <= 0)
        {
            mUISceneTop.HideInviteFriendDesc();
        }

        mUISceneTop.SetContent(bossNode.lBattleData[0].nHP, bossNode.lBattleData[0].nHPMax, bossNode.lBattleData[0].nMP,
                                bossNode.lBattleData[0].nMPMax, bossNode.lBattleData[0].nTimeLeft);

        mSoundMgr.PlaySound("boss_waiting_0", false);
    }

    /// <summary>
    /// True while any of the three sprites is still animating; null sprites are skipped, so after
    /// CleanUp it returns false.
    /// </summary>
    public bool IsPlaying()
    {
        if (mCardSprite != null)
        {
            if (mCardSprite.IsPlaying())
            {
                return true;
            }
        }

        if (mAppearTxtSprite != null)
        {
            if (mAppearTxtSprite.IsPlaying())
            {
                return true;
            }
        }

        if (mAppearTxtBgSprite != null)
        {
            if (mAppearTxtBgSprite.IsPlaying())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Also stores the flag so OnDrawGUI skips the top bar.
    /// </summary>
    public void Show(bool bShow)
    {
        mbShow = bShow;
        if (mCardSpriteObj != null)
        {
            mCardSpriteObj.renderer.enabled = bShow;
        }

        if (mAppearTxtSpriteObj != null)
        {
            mAppearTxtSpriteObj.renderer.enabled = bShow;
        }

        if (mAppearTxtBgSpriteObj != null)
        {
            mAppearTxtBgSpriteObj.renderer.enabled = bShow;
        }
    }
}
