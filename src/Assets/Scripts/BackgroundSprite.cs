using UnityEngine;
using MGUIElements;

/// <summary>
/// Full-screen background quad that can scroll horizontally through a timed walk, or hold still for
/// a timed wait.
/// </summary>
public class BackgroundSprite : KeyFrameSprite
{
    private enum EBackgroundState
    {
        EBackground_Idle,
        EBackground_Walk,
        EBackground_Wait,
    }

    private EBackgroundState meState = EBackgroundState.EBackground_Idle;
    private float mfStateTime = 0.0f;
    private float mfWalkTime = 2.0f;
    private float mfWaitTime = 1.0f;
    // scrolled part of the image width, 0 to 1; a walk scrolls half the image
    private float mfScroll = 0.0f;

    public void InitSprite(float width, float height)
    {
        InitSprite(width, height, 1.0f);
    }

    public void InitSprite(float width, float height, float scale)
    {
        InitQuad("Diffuse");
        mAnchor = mTrans.position;
        // Sizes are scaled from a 960-pixel design width. For example, on a 1920-wide screen with
        // scale 1, fScale is 2 and the width and height factors are doubled.
        float fScale = scale * Screen.width / 960.0f;
        Vector3[] vertices = mSpriteMesh.vertices;
        for (int i = 0; i < vertices.Length; ++i)
        {
            vertices[i].x *= width * fScale;
            vertices[i].y *= height * fScale;
        }
        mSpriteMesh.vertices = vertices;
    }

    public void SetShader(string shaderName)
    {
        // Lookup order is Shader.Find, then Resources, then "Diffuse" if the shader is still
        // missing or is not supported on this device.
        Shader sh = Shader.Find(shaderName);
        if (sh == null)
        {
            sh = Resources.Load(shaderName) as Shader;
        }
        if (sh == null || !sh.isSupported)
        {
            sh = Shader.Find("Diffuse");
        }
        mSpriteMat.shader = sh;
    }

    public void SetSoundMgr(SoundMgr mgr)
    {
        mSoundMgr = mgr;
    }

    public void SetSpriteTexture(string sGroup, string sElement)
    {
        MImageDisplay image = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (image != null)
        {
            SetSpriteTexture(image);
        }
        else
        {
            Debug.LogError("SetTexture failed, " + sGroup + " , " + sElement);
        }
    }

    public void SetSpriteTexture(MImageDisplay imageDislay)
    {
        mImageDislay = imageDislay;
        // A new texture always starts unscrolled.
        mfScroll = 0.0f;
        UpdateUV();
        if (mSpriteMat != null)
        {
            mSpriteMat.mainTexture = imageDislay.mTexture;
        }
    }

    private void UpdateUV()
    {
        if (mSpriteMesh == null || mImageDislay == null)
        {
            return;
        }
        SetUV(mImageDislay, mfScroll);
    }

    public void PlayAnimation(string animName)
    {
        mAnimation = new SpriteAnimation(animName, this);
    }

    public bool IsPlaying()
    {
        // Counts as playing during a walk or a wait even when no animation is running.
        return meState != EBackgroundState.EBackground_Idle || (null != mAnimation && mAnimation.IsPlaying());
    }

    public void WalkIn()
    {
        meState = EBackgroundState.EBackground_Walk;
        mfStateTime = 0.0f;
    }

    public void Waiting()
    {
        meState = EBackgroundState.EBackground_Wait;
        mfStateTime = 0.0f;
    }

    // An item node may start once the walk or the wait is half over.
    public bool CanRunItemNode()
    {
        if (meState == EBackgroundState.EBackground_Walk)
        {
            return mfStateTime >= mfWalkTime * 0.5f;
        }
        if (meState == EBackgroundState.EBackground_Wait)
        {
            return mfStateTime >= mfWaitTime * 0.5f;
        }
        return false;
    }

    protected override void Update()
    {
        base.Update();
        if (meState == EBackgroundState.EBackground_Walk)
        {
            float dt = Time.deltaTime;
            // dt is clamped so the walk ends exactly at mfWalkTime and the total scroll is exactly
            // 0.5. For example, a 2 s walk scrolls 0.25 per second.
            if (mfStateTime + dt > mfWalkTime)
            {
                dt = mfWalkTime - mfStateTime;
            }
            mfStateTime += dt;
            mfScroll += dt * 0.5f / mfWalkTime;
            // Wraps the scroll so it stays within [0, 1).
            if (mfScroll >= 1.0f)
            {
                mfScroll -= 1.0f;
            }
            UpdateUV();
            if (mfStateTime >= mfWalkTime)
            {
                meState = EBackgroundState.EBackground_Idle;
            }
        }
        else if (meState == EBackgroundState.EBackground_Wait)
        {
            mfStateTime += Time.deltaTime;
            if (mfStateTime >= mfWaitTime)
            {
                meState = EBackgroundState.EBackground_Idle;
            }
        }
    }
}
