/*
 * Plays short keyframed pop-up animations of one GUI image centred on a point, drawn with
 * immediate-mode GUI calls. Each subclass constructor looks up an image resource, rescales its
 * pixel size to the screen width and fills two keyframe lists. One is the main track; the other is
 * an effect track drawn as a second copy of the image on top. Every OnDraw call advances one
 * shared clock by Time.deltaTime, interpolates scale and alpha on both tracks against that clock,
 * and draws each copy centred on mPosition. IsAlive reports when the clock has passed the last
 * main keyframe, and BattleStartDisplay also needs Start before its animation runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MGUIElements;

//any effect that based on a single image that expended from center 
public class ImageFontEffectDisplay
{
    /// <summary>
    /// One animation key: at this many seconds on the clock, the image is drawn at scale times its
    /// pixel size with the given alpha. Keys in a list must be in ascending time order, because
    /// OnDraw only ever steps forward through them.
    /// </summary>
    public struct stKeyFrame
    {
        public stKeyFrame(float t, float s, float a)
        {
            time = t;
            scale = s;
            alpha = a;
        }

        public float time;
        public float scale;
        public float alpha;
    }

    public Vector3 mPosition;
    protected MImageDisplay mImgRes;
    /// <summary>
    /// Seconds accumulated by OnDraw, shared by both tracks, so effect keyframe times are measured
    /// on the same clock as the main ones.
    /// </summary>
    protected float mTimePast;
    /// <summary>
    /// Index of the main keyframe segment being played; it only increments and never goes beyond
    /// mListFrame.Count - 1.
    /// </summary>
    protected int mnCurIdx;
    protected int mnCurEffectIdx;
    protected List<stKeyFrame> mListFrame = new List<stKeyFrame>();
    protected List<stKeyFrame> mListFrameEffect = new List<stKeyFrame>();

    /// <summary>
    /// Converts a size authored for a 960-pixel-wide screen to the current width; e.g. 64 on a
    /// 1920-pixel screen gives 64 * 2 = 128.
    /// </summary>
    protected virtual float GetScreenScale(float designSize)
    {
        float scale = Screen.width / (float)(960);
        return designSize * scale;
    }

    /// <summary>
    /// False when no keyframes were added, as when a constructor's image lookup failed, or once the
    /// clock is past the last main key time. OnDraw still draws the last keyframe after that.
    /// </summary>
    public bool IsAlive()
    {
        if (mListFrame.Count < 1)
            return false;

        if (mTimePast > mListFrame[mListFrame.Count - 1].time)
            return false;
        else
            return true;
    }

    protected void DrawImage(Vector2 pos, float scale, float alpha)
    {
        if (mImgRes == null)
            return;

        // Only the alpha of the GUI tint is replaced; the old colour is restored afterwards so
        // later GUI drawing is not faded.
        Color clOld = GUI.color;
        Color clNew = GUI.color;
        clNew.a = alpha;
        GUI.color = clNew;

        GUI.DrawTextureWithTexCoords(new Rect(pos.x, pos.y, mImgRes.pixelSize.x * scale, mImgRes.pixelSize.y * scale), mImgRes.mTexture, mImgRes.texCoords);

        GUI.color = clOld;
    }

    public virtual void OnDraw()
    {
        if (mImgRes == null)
            return;

        // mnCurIdx never exceeds Count - 1, so this only returns when the main list is empty.
        if (mnCurIdx >= mListFrame.Count)
            return;

        // The clock advances before interpolation, so the first call already draws at
        // Time.deltaTime rather than at zero.
        mTimePast += Time.deltaTime;

        stKeyFrame curFrame = mListFrame[mnCurIdx];
        stKeyFrame nextFrame = curFrame;
        float curAlpha = curFrame.alpha;
        float curScale = curFrame.scale;

        if (mnCurIdx + 1 < mListFrame.Count)
        {
            nextFrame = mListFrame[mnCurIdx + 1];

            // Linear interpolation by the fraction of the segment elapsed; for
            // CardEnhanceFontEffectDisplay at 0.15 s, scale = 2.0 + (1.3 - 2.0) * 0.15 / 0.3 =
            // 1.65.
            curAlpha = curFrame.alpha + (nextFrame.alpha - curFrame.alpha) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);

            curScale = curFrame.scale + (nextFrame.scale - curFrame.scale) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);

            // Moves to the next segment once its start time is reached; at the last key there is
            // no next key and its values are used unchanged.
            if (mTimePast >= mListFrame[mnCurIdx + 1].time)
                mnCurIdx++;
        }

        Vector2 pos = Vector2.zero;
        // Subtracting half the scaled size from the centre keeps the image centred on mPosition as
        // it grows or shrinks.
        pos.x = mPosition.x - mImgRes.pixelSize.x * curScale / 2;
        pos.y = mPosition.y - mImgRes.pixelSize.y * curScale / 2;

        DrawImage(pos, curScale, curAlpha);

        if (mnCurEffectIdx >= mListFrameEffect.Count)
            return;

        // The overlay is not drawn until the clock reaches the first effect key; in
        // CardEnhanceFontEffectDisplay that is 0.3 s, when the main image has shrunk to 1.3.
        if (mTimePast < mListFrameEffect[0].time)
            return;


        curFrame = mListFrameEffect[mnCurEffectIdx];
        nextFrame = curFrame;
        float curAlphaEff = curFrame.alpha;
        float curScaleEff = curFrame.scale;
        if (mnCurEffectIdx + 1 < mListFrameEffect.Count)
        {
            nextFrame = mListFrameEffect[mnCurEffectIdx + 1];

            curAlphaEff = curFrame.alpha + (nextFrame.alpha - curFrame.alpha) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);

            curScaleEff = curFrame.scale + (nextFrame.scale - curFrame.scale) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);

            if (mTimePast >= mListFrameEffect[mnCurEffectIdx + 1].time)
                mnCurEffectIdx++;
        }


        // Adding half the size difference to the main image's top-left recentres the overlay. With
        // pixel width 100, main scale 1.3 and effect scale 1.8, x = mPosition.x - 65 + 100 * (1.3
        // - 1.8) / 2 = mPosition.x - 90, which equals mPosition.x - 100 * 1.8 / 2.
        pos.x = pos.x + mImgRes.pixelSize.x * (curScale - curScaleEff) / 2;
        pos.y = pos.y + mImgRes.pixelSize.y * (curScale - curScaleEff) / 2;
        DrawImage(pos, curScaleEff, curAlphaEff);
    }
}

public class CardEnhanceFontEffectDisplay : ImageFontEffectDisplay
{
    /// <summary>
    /// A failed lookup returns with empty keyframe lists, so IsAlive is false and OnDraw draws
    /// nothing. The main track drops from scale 2 to 1.3 in 0.3 s and holds to 1.0 s. From 0.3 s an
    /// overlay grows from 1.3 to 1.8 while fading from alpha 0.5 to 0.
    /// </summary>
    public CardEnhanceFontEffectDisplay(Vector3 pos, string sGroup, string sElement)
    {
        mPosition = pos;
        mImgRes = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (mImgRes == null)
            return;

        // The resource's pixel size is overwritten, so DrawImage and the centring math work in
        // screen-scaled pixels.
        mImgRes.pixelSize.x = GetScreenScale(mImgRes.pixelSize.x);
        mImgRes.pixelSize.y = GetScreenScale(mImgRes.pixelSize.y);

        mListFrame.Add(new stKeyFrame(0.0f, 2.0f, 1.0f));
        mListFrame.Add(new stKeyFrame(0.3f, 1.3f, 1.0f));
        mListFrame.Add(new stKeyFrame(0.8f, 1.3f, 1.0f));
        mListFrame.Add(new stKeyFrame(1.0f, 1.3f, 1.0f));

        mListFrameEffect.Add(new stKeyFrame(0.3f, 1.3f, 0.5f));
        mListFrameEffect.Add(new stKeyFrame(1.0f, 1.8f, 0.0f));
    }
}

public class LevelUpEffectDisplay : ImageFontEffectDisplay
{
    public LevelUpEffectDisplay(Vector3 pos, string sGroup, string sElement)
    {
        mPosition = pos;
        mImgRes = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (mImgRes == null)
            return;

        mImgRes.pixelSize.x = GetScreenScale(mImgRes.pixelSize.x);
        mImgRes.pixelSize.y = GetScreenScale(mImgRes.pixelSize.y);

        mListFrame.Add(new stKeyFrame(0.0f, 2.0f, 1.0f));
        mListFrame.Add(new stKeyFrame(0.3f, 1.3f, 1.0f));
        mListFrame.Add(new stKeyFrame(0.8f, 1.3f, 1.0f));
        mListFrame.Add(new stKeyFrame(1.0f, 1.3f, 1.0f));

        mListFrameEffect.Add(new stKeyFrame(0.3f, 1.3f, 0.5f));
        mListFrameEffect.Add(new stKeyFrame(1.0f, 1.8f, 0.0f));
    }
}

public class OnKillEffectDisplay : ImageFontEffectDisplay
{
    /// <summary>
    /// Always uses the "one_kill" image of "GUI_CardBattle". It grows from scale 0.5 to 1 while
    /// fading in over 0.2 s, holds, then fades to alpha 0.5 by 0.9 s. An overlay expands from 1.1
    /// to 1.5 between 0.3 and 0.7 s.
    /// </summary>
    public OnKillEffectDisplay(Vector3 pos)
    {
        mPosition = pos;
        mImgRes = MGUIManager.Instance.GetWindowRes("GUI_CardBattle", "one_kill");
        if (mImgRes == null)
            return;

        mImgRes.pixelSize.x = GetScreenScale(mImgRes.pixelSize.x);
        mImgRes.pixelSize.y = GetScreenScale(mImgRes.pixelSize.y);

        mListFrame.Add(new stKeyFrame(0.0f, 0.5f, 0.5f));
        mListFrame.Add(new stKeyFrame(0.2f, 1.0f, 1.0f));
        mListFrame.Add(new stKeyFrame(0.6f, 1.0f, 1.0f));
        mListFrame.Add(new stKeyFrame(0.9f, 1.0f, 0.5f));

        mListFrameEffect.Add(new stKeyFrame(0.3f, 1.1f, 0.5f));
        mListFrameEffect.Add(new stKeyFrame(0.5f, 1.3f, 0.3f));
        mListFrameEffect.Add(new stKeyFrame(0.7f, 1.5f, 0.0f));
    }
}

public class BattleStartDisplay : ImageFontEffectDisplay
{
    /// <summary>
    /// Until Start is called, only a static image and a particle object are shown. The clock is
    /// zeroed here and does not advance before Start, because only base.OnDraw advances it.
    /// </summary>
    public BattleStartDisplay(Vector3 pos, string sGroup, string sElement)
    {
        mPosition = pos;
        mImgRes = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (mImgRes == null)
            return;

        mImgRes.pixelSize.x = GetScreenScale(mImgRes.pixelSize.x);
        mImgRes.pixelSize.y = GetScreenScale(mImgRes.pixelSize.y);

        mListFrame.Add(new stKeyFrame(0.0f, 1.0f, 1.0f));
        mListFrame.Add(new stKeyFrame(0.8f, 1.0f, 0.2f));

        mListFrameEffect.Add(new stKeyFrame(0.2f, 1.0f, 0.5f));
        mListFrameEffect.Add(new stKeyFrame(0.5f, 3.0f, 0.2f));
        mListFrameEffect.Add(new stKeyFrame(0.8f, 5.0f, 0.0f));

        Vector3 pos2 = pos;
        pos2.z = -2;
        // The particle object sits at the same x and y with z fixed at -2; "as GameObject" leaves
        // mPsObj null if the loaded asset is not a GameObject.
        mPsObj = GameObject.Instantiate(Resources.Load("Effect/battle_start"), pos2 , Quaternion.identity)as GameObject;

        mTimePast = 0;
     
    }

    private bool mbStartEffect = false;
    private GameObject mPsObj;
    /// <summary>
    /// Switches OnDraw to the keyframe animation and destroys the particle object; the animation
    /// begins from clock zero at the next draw.
    /// </summary>
    public void Start() //the effect
    {

        mbStartEffect = true;

        if (mPsObj != null )
        {
            GameObject.Destroy(mPsObj);
            mPsObj = null;
        }
    }

    /// <summary>
    /// Destroys the particle object when Start was never called; later calls do nothing because the
    /// field is nulled.
    /// </summary>
    public void CleanUp()
    {
        if (mPsObj != null)
        {
            GameObject.Destroy(mPsObj);
            mPsObj = null;
        }
    }


    public override void OnDraw()
    {
        if (mImgRes == null)
            return;

        // Before Start the image is drawn centred at scale 1 and full opacity, without touching
        // the clock.
        if (mbStartEffect == false )
        {
            Vector2 pos = Vector2.zero;
            pos.x = mPosition.x - mImgRes.pixelSize.x * 0.5f;
            pos.y = mPosition.y - mImgRes.pixelSize.y * 0.5f;
            DrawImage(pos, 1, 1.0f);
        }
        else
        {
            base.OnDraw();
        }
    }
}

public class BattleEndDisplay : ImageFontEffectDisplay
{
    /// <summary>
    /// The main image drops from scale 3 at alpha 0.3 to scale 1 at full opacity in 0.2 s, then
    /// holds to 0.9 s. The overlay shrinks from 2 to 1 and fades out between 0.2 and 0.7 s.
    /// </summary>
    public BattleEndDisplay(Vector3 pos, string sGroup, string sElement)
    {
        mPosition = pos;
        mImgRes = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (mImgRes == null)
            return;

        mImgRes.pixelSize.x = GetScreenScale(mImgRes.pixelSize.x);
        mImgRes.pixelSize.y = GetScreenScale(mImgRes.pixelSize.y);


        mListFrame.Add(new stKeyFrame(0.0f, 3.0f, 0.3f));
        mListFrame.Add(new stKeyFrame(0.2f, 1.0f, 1.0f));
        mListFrame.Add(new stKeyFrame(0.9f, 1.0f, 1.0f));

        mListFrameEffect.Add(new stKeyFrame(0.2f, 2.0f, 0.5f));
        mListFrameEffect.Add(new stKeyFrame(0.4f, 1.5f, 0.4f));
        mListFrameEffect.Add(new stKeyFrame(0.6f, 1.0f, 0.3f));
        mListFrameEffect.Add(new stKeyFrame(0.7f, 1.0f, 0.0f));



    }
    public override void OnDraw()
    {
        base.OnDraw();

        if (mImgRes == null)
            return;

        // Once the last key time has passed, the image is also drawn at scale 1 and full opacity,
        // so it stays on screen for as long as OnDraw is called.
        if (IsAlive() == false )
        {
            Vector2 pos = Vector2.zero;
            pos.x = mPosition.x - mImgRes.pixelSize.x * 0.5f;
            pos.y = mPosition.y- mImgRes.pixelSize.y * 0.5f;
            DrawImage(pos, 1, 1.0f);
        }
    }
}
