using UnityEngine;
using System.Collections.Generic;
using MGameDefines;

/// <summary>
/// Plays a key-frame sequence on a target, driven by calls to Update.
/// </summary>
public class SpriteAnimation
{
    private SpriteAnimSequence mSequence;
    private IKeyFrameCallback mTarget;
    private float mfTime = 0.0f;
    private float mfEndTime = 0.0f;
    private int mnNextKey = 0;
    private bool mbPlaying = false;

    public SpriteAnimation(string animName, IKeyFrameCallback target)
    {
        SpriteAnimSequence seq = null;
        if (!MLDB.Instance.GetSpriteAnim(animName, ref seq))
        {
            Debug.LogError("Sprite animation not found: " + animName);
        }
        Init(seq, target);
    }

    public SpriteAnimation(SpriteAnimSequence seq, IKeyFrameCallback target)
    {
        Init(seq, target);
    }

    private void Init(SpriteAnimSequence seq, IKeyFrameCallback target)
    {
        mSequence = seq;
        mTarget = target;
        // Plays only with a sequence, a target and at least one key frame. Otherwise Update does
        // nothing.
        mbPlaying = (seq != null && target != null && seq.mKeyFrames.Count > 0);
        if (mbPlaying)
        {
            // The end is the later of the time span and the last key. For example, a span of 1.0
            // with the last key at 1.5 ends at 1.5.
            mfEndTime = seq.mTimeSpan;
            float lastKey = seq.mKeyFrames[seq.mKeyFrames.Count - 1].keyTime;
            if (lastKey > mfEndTime)
            {
                mfEndTime = lastKey;
            }
        }
    }

    public bool IsPlaying()
    {
        return mbPlaying;
    }

    // Fires the events of every key frame reached, in order, and sets the state between the two key frames around
    // the current time; the last call sets the state of the end and stops.
    public void Update()
    {
        if (!mbPlaying)
        {
            return;
        }

        // Clamping makes the final call sample exactly the end before stopping.
        if (mfTime >= mfEndTime)
        {
            mfTime = mfEndTime;
            mbPlaying = false;
        }

        List<SpriteKeyFrame> keys = mSequence.mKeyFrames;
        // mnNextKey only moves forward, so each key's events fire once, even when one frame passes
        // several keys.
        while (mnNextKey < keys.Count && keys[mnNextKey].keyTime <= mfTime)
        {
            PlayKeyEvents(keys[mnNextKey]);
            mnNextKey++;
        }

        int idx = 0;
        // Assumes key frames are sorted by time. Keys with equal times leave idx on the later one,
        // so the divisor below is never zero.
        while (idx + 1 < keys.Count && keys[idx + 1].keyTime <= mfTime)
        {
            idx++;
        }
        SpriteKeyFrame from = keys[idx];
        Vector2 scale = from.scale;
        Color color = from.color;
        Vector3 trans = from.trans;
        if (idx + 1 < keys.Count && mfTime > from.keyTime)
        {
            SpriteKeyFrame to = keys[idx + 1];
            // For example, keys at 0.2 and 0.6 with time 0.3 give f = 0.25.
            float f = (mfTime - from.keyTime) / (to.keyTime - from.keyTime);
            scale = from.scale + (to.scale - from.scale) * f;
            color = new Color(from.color.r + (to.color.r - from.color.r) * f, from.color.g + (to.color.g - from.color.g) * f,
                from.color.b + (to.color.b - from.color.b) * f, from.color.a + (to.color.a - from.color.a) * f);
            trans = from.trans + (to.trans - from.trans) * f;
        }
        mTarget.SetScale(scale);
        mTarget.SetColor(color);
        mTarget.SetTrans(trans);

        // Time advances after sampling, so the first call samples time 0.
        mfTime += Time.deltaTime;
    }

    private void PlayKeyEvents(SpriteKeyFrame key)
    {
        // Each event is optional, and a null or empty name skips it.
        if (!string.IsNullOrEmpty(key.effect))
        {
            mTarget.PlayEffect(key.effect, key.effectOffset, key.effectLife);
        }
        if (!string.IsNullOrEmpty(key.sound))
        {
            mTarget.PlaySound(key.sound);
        }
        if (!string.IsNullOrEmpty(key.spriteEffect.spritePath))
        {
            mTarget.PlaySprite(key.spriteEffect);
        }
    }
}
