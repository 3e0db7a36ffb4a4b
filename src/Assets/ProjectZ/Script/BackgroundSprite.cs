using UnityEngine;
using System.Collections.Generic;
using MGUIElements;

public class BackgroundSprite : MonoBehaviour, IKeyFrameCallback
{
    private enum EBackgroundState
    {
        EBackground_Idle,
        EBackground_Walk,
        EBackground_Wait,
    }

    private SpriteAnimation mAnimation;
    private MImageDisplay mImageDislay;

    private Mesh mSpriteMesh;
    private Material mSpriteMat;

    private List<GameObject> mEffectList = new List<GameObject>();
    private List<GameObject> mEffectSpriteList = new List<GameObject>();

    private Transform mTrans;
    private SoundMgr mSoundMgr;
    private Vector3 mAnchor;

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
        mTrans = GetComponent<Transform>();
        mAnchor = mTrans.position;
        mSpriteMesh = GetComponent<MeshFilter>().mesh;
        float fScale = scale * Screen.width / 960.0f;
        Vector3[] vertices = mSpriteMesh.vertices;
        for (int i = 0; i < vertices.Length; ++i)
        {
            vertices[i].x *= width * fScale;
            vertices[i].y *= height * fScale;
        }
        mSpriteMesh.vertices = vertices;

        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr != null && mr.materials.Length > 0)
        {
            mSpriteMat = mr.materials[0];
            mSpriteMat.shader = Shader.Find("Diffuse");
            mSpriteMat.color = Color.white;
        }
    }

    public void SetShader(string shaderName)
    {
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
        Rect tc = mImageDislay.texCoords;
        float u = tc.x + tc.width * mfScroll;
        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(u + tc.width, tc.y);
        uvs[1] = new Vector2(u, tc.y);
        uvs[2] = new Vector2(u + tc.width, tc.y + tc.height);
        uvs[3] = new Vector2(u, tc.y + tc.height);
        mSpriteMesh.uv = uvs;
    }

    public void PlayAnimation(string animName)
    {
        mAnimation = new SpriteAnimation(animName, this);
    }

    public bool IsPlaying()
    {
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

    public void SetScale(Vector2 scale)
    {
        mTrans.localScale = new Vector3(scale.x, scale.y, 1.0f);
    }

    public void SetColor(Color c)
    {
        mSpriteMat.color = c;
    }

    public void SetTrans(Vector3 trans)
    {
        mTrans.position = mAnchor + new Vector3(trans.x * Screen.width, trans.y * Screen.height, trans.z);
    }

    public void PlayEffect(string effect, Vector3 offset, float life)
    {
        Vector3 point = mTrans.position + new Vector3(offset.x * Screen.width, offset.y * Screen.height, offset.z);
        GameObject go = Instantiate(Resources.Load(effect), point, Quaternion.identity) as GameObject;
        mEffectList.Add(go);
    }

    public void PlaySound(string sName)
    {
        if (null != mSoundMgr)
        {
            mSoundMgr.PlaySound(sName, false);
        }
    }

    public void PlaySprite(MGameDefines.SpriteEffect sprite)
    {
        Vector3 pos = new Vector3(Screen.width * sprite.spritePos.x, Screen.height * sprite.spritePos.y, sprite.spritePos.z);
        GameObject go = Instantiate(Resources.Load(sprite.spritePath), pos, Quaternion.identity) as GameObject;
        EffectSprite esprite = go.GetComponent<EffectSprite>();
        if (null != esprite)
        {
            Vector3 size = new Vector3(Screen.width * sprite.spriteSize.x, Screen.height * sprite.spriteSize.y, 1.0f);
            esprite.InitSprite(new SpriteAnimation(sprite.spriteAnim, esprite), size);
            esprite.SetSoundMgr(mSoundMgr);
        }
        mEffectSpriteList.Add(go);
    }

    void OnDestroy()
    {
        foreach (GameObject go in mEffectList)
        {
            Destroy(go);
        }
        mEffectList.Clear();
        foreach (GameObject go in mEffectSpriteList)
        {
            Destroy(go);
        }
        mEffectSpriteList.Clear();
        mAnimation = null;
        mImageDislay = null;
    }

    void Update()
    {
        if (mAnimation != null)
        {
            mAnimation.Update();
        }

        if (meState == EBackgroundState.EBackground_Walk)
        {
            float dt = Time.deltaTime;
            if (mfStateTime + dt > mfWalkTime)
            {
                dt = mfWalkTime - mfStateTime;
            }
            mfStateTime += dt;
            mfScroll += dt * 0.5f / mfWalkTime;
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

        for (int i = mEffectList.Count - 1; i >= 0; --i)
        {
            ParticleSystem ps = mEffectList[i].GetComponentInChildren<ParticleSystem>();
            if (ps != null && !ps.IsAlive())
            {
                Destroy(mEffectList[i]);
                mEffectList.RemoveAt(i);
            }
        }
        for (int i = mEffectSpriteList.Count - 1; i >= 0; --i)
        {
            EffectSprite sprite = mEffectSpriteList[i].GetComponent<EffectSprite>();
            if (sprite != null && !sprite.IsPlaying())
            {
                Destroy(mEffectSpriteList[i]);
                mEffectSpriteList.RemoveAt(i);
            }
        }
    }
}
