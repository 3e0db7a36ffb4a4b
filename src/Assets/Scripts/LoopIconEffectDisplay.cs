/*
 * Draws a looping two-layer ring around an icon, plus a one-shot reward pop-up built on
 * ImageFontEffectDisplay. LoopIconEffectDisplay interpolates scale and RGBA colour between
 * keyframes on two independent clocks, one per layer. Each clock wraps to zero when its track
 * reaches the last key, so that key's time is the loop period. The map icon subclasses take their
 * size from a rect in the constructor but leave the position at zero until SetRect is called.
 * StaticMapIconEffectDisplay skips interpolation, and RewardItemEffectDisplay plays once and can
 * be resized with SetSize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MGUIElements;   
//effect that expend from center and change color in loop around the icon


public class LoopIconEffectDisplay
{
    /// <summary>
    /// Like the ImageFontEffectDisplay key, but with a full colour used as the GUI tint, so hue can
    /// animate as well as alpha.
    /// </summary>
    public struct stKeyFrame
    {
        public stKeyFrame(float t, float s, Color c)
        {
            time = t;
            scale = s;
            color = c;
        }

        public float time;
        public float scale;
        public Color color;
    }

    public Vector3 mPosition;
    protected MImageDisplay mImgRes;
    protected float mTimePast;
    /// <summary>
    /// Kept apart from mTimePast so the outer layer can loop with its own period.
    /// </summary>
    protected float mEffectTimePast;
    protected int mnCurIdx;
    protected int mnCurEffectIdx;
    protected List<stKeyFrame> mListFrame = new List<stKeyFrame>();
    protected List<stKeyFrame> mListFrameEffect = new List<stKeyFrame>();


    protected virtual float GetScreenScale(float designSize)
    {
        float scale = Screen.width / (float)(960);
        return designSize * scale;
    }

    /// <summary>
    /// Does nothing here; the subclasses override it to place and size the ring from an icon rect.
    /// </summary>
    public virtual void SetRect(Rect rect)
    {

    }


    protected void DrawImage(Vector2 pos, float scale, Color c)
    {
        if (mImgRes == null)
            return;

        Color clOld = GUI.color;
        // The whole tint is replaced, so the texture is drawn multiplied by c; restoring the old
        // colour keeps later GUI drawing unaffected.
        GUI.color = c;
        GUI.DrawTextureWithTexCoords(new Rect(pos.x, pos.y, mImgRes.pixelSize.x * scale, mImgRes.pixelSize.y * scale), mImgRes.mTexture, mImgRes.texCoords);
        GUI.color = clOld;
    }

    public virtual void OnDraw()
    {
        if (mImgRes == null)
            return;

        mTimePast += Time.deltaTime;

        stKeyFrame curFrame = mListFrame[mnCurIdx];
        stKeyFrame nextFrame = curFrame;
        Color curColor = curFrame.color;
        float curScale = curFrame.scale;

        if (mnCurIdx + 1 < mListFrame.Count)
        {
            nextFrame = mListFrame[mnCurIdx + 1];

            // Each channel uses the same fraction as the scale; for MapIconEffectDisplay at 0.25
            // s, alpha = 0.8 + (1.0 - 0.8) * 0.25 / 0.5 = 0.9 and scale = 0.85.
            curColor.r = curFrame.color.r + (nextFrame.color.r - curFrame.color.r) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);
            curColor.g = curFrame.color.g + (nextFrame.color.g - curFrame.color.g) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);
            curColor.b = curFrame.color.b + (nextFrame.color.b - curFrame.color.b) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);
            curColor.a = curFrame.color.a + (nextFrame.color.a - curFrame.color.a) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);

            curScale = curFrame.scale + (nextFrame.scale - curFrame.scale) * (mTimePast - curFrame.time) / (nextFrame.time - curFrame.time);

            if (mTimePast >= mListFrame[mnCurIdx + 1].time)
            {
                mnCurIdx++;
                // Reaching the last key's index restarts the loop: index and clock go back to
                // zero, so the last key's time is the period. With a single key the enclosing
                // branch is never entered and the values stay fixed.
                if (mnCurIdx >= mListFrame.Count - 1)
                {
                    mnCurIdx = 0;
                    mTimePast = 0.0f;
                }

            }

        }

        Vector2 pos = Vector2.zero;
        pos.x = mPosition.x - mImgRes.pixelSize.x * curScale / 2;
        pos.y = mPosition.y - mImgRes.pixelSize.y * curScale / 2;
        DrawImage(pos, curScale, curColor);



        // Advanced separately from mTimePast, since the two layers wrap at their own last-key
        // times.
        mEffectTimePast += Time.deltaTime;

        curFrame = mListFrameEffect[mnCurEffectIdx];
        nextFrame = curFrame;
        Color curColorEff = curFrame.color;
        float curScaleEff = curFrame.scale;
        if (mnCurEffectIdx + 1 < mListFrameEffect.Count)
        {
            nextFrame = mListFrameEffect[mnCurEffectIdx + 1];

            curColorEff.r = curFrame.color.r + (nextFrame.color.r - curFrame.color.r) * (mEffectTimePast - curFrame.time) / (nextFrame.time - curFrame.time);
            curColorEff.g = curFrame.color.g + (nextFrame.color.g - curFrame.color.g) * (mEffectTimePast - curFrame.time) / (nextFrame.time - curFrame.time);
            curColorEff.b = curFrame.color.b + (nextFrame.color.b - curFrame.color.b) * (mEffectTimePast - curFrame.time) / (nextFrame.time - curFrame.time);
            curColorEff.a = curFrame.color.a + (nextFrame.color.a - curFrame.color.a) * (mEffectTimePast - curFrame.time) / (nextFrame.time - curFrame.time);
            curScaleEff = curFrame.scale + (nextFrame.scale - curFrame.scale) * (mEffectTimePast - curFrame.time) / (nextFrame.time - curFrame.time);

            if (mEffectTimePast >= mListFrameEffect[mnCurEffectIdx + 1].time)
            {
                mnCurEffectIdx++;
                // Same wrap rule as the main track, but on mEffectTimePast.
                if (mnCurEffectIdx >= mListFrameEffect.Count - 1)
                {
                    mnCurEffectIdx = 0;
                    mEffectTimePast = 0.0f;
                }

            }
        }


        // Turns the inner layer's top-left into the outer layer's so both stay centred on
        // mPosition, as in ImageFontEffectDisplay.
        pos.x = pos.x + mImgRes.pixelSize.x * (curScale - curScaleEff) / 2;
        pos.y = pos.y + mImgRes.pixelSize.y * (curScale - curScaleEff) / 2;
        DrawImage(pos, curScaleEff, curColorEff);

    }
}

public class MapIconEffectDisplay : LoopIconEffectDisplay
{
    /// <summary>
    /// The ring height is three quarters of the rect height. Both yellow layers breathe with a 1 s
    /// period: the inner one from scale 0.8 to 0.9 and alpha 0.8 to 1, the outer one from 1.0 to
    /// 1.1 and alpha 0.4 to 0.6. First and last keys are equal, so the wrap has no jump.
    /// </summary>
    public MapIconEffectDisplay(Rect rect)
    {
        mPosition = Vector3.zero;
        mImgRes = MGUIManager.Instance.GetWindowRes("GUI_MainMenu_New", "current_map_ring");
        if (mImgRes == null)
            return;

        mImgRes.pixelSize.x = rect.width;
        mImgRes.pixelSize.y = rect.height * 0.75f;


        mListFrame.Add(new stKeyFrame(0.0f, 0.8f, new Color(1.0f, 0.9f, 0.2f, 0.8f)));
        mListFrame.Add(new stKeyFrame(0.5f, 0.9f, new Color(1.0f, 0.9f, 0.2f, 1.0f)));
        mListFrame.Add(new stKeyFrame(1.0f, 0.8f, new Color(1.0f, 0.9f, 0.2f, 0.8f)));

        mListFrameEffect.Add(new stKeyFrame(0.0f, 1f, new Color(1.0f, 0.9f, 0.2f, 0.4f)));
        mListFrameEffect.Add(new stKeyFrame(0.5f, 1.1f, new Color(1.0f, 0.9f, 0.2f, 0.6f)));
        mListFrameEffect.Add(new stKeyFrame(1.0f, 1.0f, new Color(1.0f, 0.9f, 0.2f, 0.4f)));

    }

    /// <summary>
    /// Centres the ring horizontally on the rect and vertically at three quarters of its height;
    /// e.g. rect (10, 20, 80, 100) gives mPosition (50, 95) and pixel size 80 by 75.
    /// </summary>
    public override void SetRect(Rect rect)
    {
        mPosition.x = rect.x + rect.width / 2;
        mPosition.y = rect.y + rect.height * 0.75f;

        mImgRes.pixelSize.x = rect.width;
        mImgRes.pixelSize.y = rect.height * 0.75f;
    }
}

public class StaticMapIconEffectDisplay : LoopIconEffectDisplay
{
    /// <summary>
    /// Grey variant with one key per layer, drawn by the OnDraw override below.
    /// </summary>
    public StaticMapIconEffectDisplay(Rect rect)
    {
        mPosition = Vector3.zero;
        mImgRes = MGUIManager.Instance.GetWindowRes("GUI_MainMenu_New", "current_map_ring");
        if (mImgRes == null)
            return;

        mImgRes.pixelSize.x = rect.width;
        mImgRes.pixelSize.y = rect.height * 0.75f;

        mListFrame.Add(new stKeyFrame(0.0f, 0.8f, new Color(0.6f, 0.6f, 0.6f, 0.8f)));

        mListFrameEffect.Add(new stKeyFrame(0.0f, 1f, new Color(0.8f, 0.8f, 0.8f, 0.4f)));
    }

    public override void SetRect(Rect rect)
    {
        mPosition.x = rect.x + rect.width / 2;
        mPosition.y = rect.y + rect.height * 0.75f;

        mImgRes.pixelSize.x = rect.width;
        mImgRes.pixelSize.y = rect.height * 0.75f;
    }

    /// <summary>
    /// Uses no clock: both layers are drawn from their first keys, each centred on mPosition
    /// directly, the inner one at scale 0.8 and the outer one at 1.0.
    /// </summary>
    public override void OnDraw()
    {
        if (mImgRes == null)
            return;

        stKeyFrame curFrame = mListFrame[0];
        Vector2 pos = Vector2.zero;
        pos.x = mPosition.x - mImgRes.pixelSize.x * curFrame.scale / 2;
        pos.y = mPosition.y - mImgRes.pixelSize.y * curFrame.scale / 2;
        DrawImage(pos, curFrame.scale, curFrame.color);

        curFrame = mListFrameEffect[0];
        pos.x = mPosition.x - mImgRes.pixelSize.x * curFrame.scale / 2;
        pos.y = mPosition.y - mImgRes.pixelSize.y * curFrame.scale / 2;
        DrawImage(pos, curFrame.scale, curFrame.color);
    }
}

public class RewardItemEffectDisplay : ImageFontEffectDisplay
{
    /// <summary>
    /// Starts at scale 3, shrinks to 1 by 0.6 s, bumps to 1.1 at 1.0 s and settles at 1.4 s. The
    /// overlay's first key is at zero, so it is drawn from the first call. It shrinks from 3.2 to
    /// 1, then expands to 4 while fading out by 1.0 s.
    /// </summary>
    public RewardItemEffectDisplay(Vector3 pos, string sGroup, string sElement)
    {
        mPosition = pos;
        mImgRes = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (mImgRes == null)
            return;

        mImgRes.pixelSize.x = GetScreenScale(mImgRes.pixelSize.x);
        mImgRes.pixelSize.y = GetScreenScale(mImgRes.pixelSize.y);

        mListFrame.Add(new stKeyFrame(0.0f, 3.0f, 0.8f));
        mListFrame.Add(new stKeyFrame(0.6f, 1.0f, 1.0f));
        mListFrame.Add(new stKeyFrame(1.0f, 1.1f, 1.0f));
        mListFrame.Add(new stKeyFrame(1.4f, 1.0f, 1.0f));

        mListFrameEffect.Add(new stKeyFrame(0.0f, 3.2f, 0.6f));
        mListFrameEffect.Add(new stKeyFrame(0.5f, 1.0f, 0.8f));
        mListFrameEffect.Add(new stKeyFrame(1.0f, 4.0f, 0.0f));
    }

    /// <summary>
    /// Replaces the screen-scaled size from the constructor with explicit pixel values, which the
    /// next OnDraw uses for drawing and centring.
    /// </summary>
    public void SetSize(float width, float height)
    {
        if (mImgRes != null)
        {
            mImgRes.pixelSize.x = width;
            mImgRes.pixelSize.y = height;
        }
    }
}
