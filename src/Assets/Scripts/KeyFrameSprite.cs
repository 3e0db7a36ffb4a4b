using UnityEngine;
using System.Collections.Generic;
using MGUIElements;

// What BattleCard and BackgroundSprite share: a textured quad that key-frame animations move, tint and scale around
// its anchor, with the effects, sounds and sprites of their key frames.
public class KeyFrameSprite : MonoBehaviour, IKeyFrameCallback
{
    protected SpriteAnimation mAnimation;
    protected MImageDisplay mImageDislay;

    protected Mesh mSpriteMesh;
    protected Material mSpriteMat;

    private List<GameObject> mEffectList = new List<GameObject>();
    private List<GameObject> mEffectSpriteList = new List<GameObject>();

    protected Transform mTrans;
    protected SoundMgr mSoundMgr;
    protected Vector3 mAnchor;

    /// <summary>
    /// MeshFilter.mesh and Renderer.materials return per-object copies. UV, shader and color
    /// changes therefore stay on this quad.
    /// </summary>
    protected void InitQuad(string sShader)
    {
        mTrans = GetComponent<Transform>();
        mSpriteMesh = GetComponent<MeshFilter>().mesh;
        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr != null && mr.materials.Length > 0)
        {
            mSpriteMat = mr.materials[0];
            mSpriteMat.shader = Shader.Find(sShader);
            mSpriteMat.color = Color.white;
        }
    }

    // The image's texture coordinates on the quad, shifted right by fScroll of the image width.
    protected void SetUV(MImageDisplay image, float fScroll)
    {
        Rect tc = image.texCoords;
        float u = tc.x + tc.width * fScroll;
        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(u + tc.width, tc.y);
        uvs[1] = new Vector2(u, tc.y);
        uvs[2] = new Vector2(u + tc.width, tc.y + tc.height);
        uvs[3] = new Vector2(u, tc.y + tc.height);
        mSpriteMesh.uv = uvs;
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
        // trans x and y are fractions of the screen, offset from mAnchor. At width 960, x 0.1
        // moves the quad 96 pixels right. z is added as is.
        mTrans.position = mAnchor + new Vector3(trans.x * Screen.width, trans.y * Screen.height, trans.z);
    }

    public void PlayEffect(string effect, Vector3 offset, float life)
    {
        Vector3 point = mTrans.position + new Vector3(offset.x * Screen.width, offset.y * Screen.height, offset.z);
        GameObject go = Instantiate(Resources.Load(effect), point, Quaternion.identity) as GameObject;
        // With life ≤ 0 the effect is not timed. It goes when its particle system dies, or in
        // OnDestroy.
        if (life > 0.0f)
        {
            Destroy(go, life);
        }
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

    protected virtual void OnDestroy()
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

    protected virtual void Update()
    {
        if (mAnimation != null)
        {
            mAnimation.Update();
        }
        // The lists are walked backwards so RemoveAt does not skip the next entry. Effects already
        // destroyed read as null and are dropped.
        for (int i = mEffectList.Count - 1; i >= 0; --i)
        {
            if (mEffectList[i] == null)
            {
                mEffectList.RemoveAt(i);
                continue;
            }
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
