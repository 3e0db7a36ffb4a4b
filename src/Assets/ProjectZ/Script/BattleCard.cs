using UnityEngine;
using System.Collections.Generic;
using MGUIElements;

public enum MEBattleCardSide
{
    MEBattleCardSide_Left,
    MEBattleCardSide_Right,
}

public class BattleCard : MonoBehaviour, IKeyFrameCallback
{
    public uint mnCardID = 0;

    private SpriteAnimation mAnimation;
    private MImageDisplay mImageDislay;

    private Mesh mSpriteMesh;
    private Material mSpriteMat;
    private Vector3[] mQuadVertices;

    private List<GameObject> mEffectList = new List<GameObject>();
    private List<GameObject> mEffectSpriteList = new List<GameObject>();

    private Transform mTrans;
    private SoundMgr mSoundMgr;
    private Vector3 mAnchor;
    private bool mbDepthFliped = false;

    // The card rests on its side of the screen, at the depth it was created with; animations move it from there.
    public void InitCard(MEBattleCardSide side, SoundMgr soundMgr)
    {
        mSoundMgr = soundMgr;
        mTrans = GetComponent<Transform>();
        mSpriteMesh = GetComponent<MeshFilter>().mesh;
        mQuadVertices = mSpriteMesh.vertices;

        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr != null && mr.materials.Length > 0)
        {
            mSpriteMat = mr.materials[0];
            mSpriteMat.shader = Shader.Find("Transparent/Diffuse");
            mSpriteMat.color = Color.white;
        }

        float x = (side == MEBattleCardSide.MEBattleCardSide_Left) ? Screen.width * 0.25f : Screen.width * 0.75f;
        mAnchor = new Vector3(x, Screen.height * 0.5f, mTrans.position.z);
        mTrans.position = mAnchor;
    }

    public bool SetCardID(uint nCardID)
    {
        MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(nCardID);
        if (cardBase == null || !SetCardImage(cardBase.BigGroup, cardBase.BigElement))
        {
            return false;
        }
        mnCardID = nCardID;
        return true;
    }

    public bool SetCardImage(string sGroup, string sElement)
    {
        MImageDisplay image = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (image == null || mSpriteMesh == null || mSpriteMat == null)
        {
            return false;
        }
        mImageDislay = image;
        mnCardID = 0;

        float fScale = Screen.width / 960.0f;
        Vector3[] vertices = new Vector3[mQuadVertices.Length];
        for (int i = 0; i < vertices.Length; ++i)
        {
            vertices[i] = new Vector3(mQuadVertices[i].x * image.pixelSize.x * fScale, mQuadVertices[i].y * image.pixelSize.y * fScale, mQuadVertices[i].z);
        }
        mSpriteMesh.vertices = vertices;

        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(image.texCoords.x + image.texCoords.width, image.texCoords.y);
        uvs[1] = new Vector2(image.texCoords.x, image.texCoords.y);
        uvs[2] = new Vector2(image.texCoords.x + image.texCoords.width, image.texCoords.y + image.texCoords.height);
        uvs[3] = new Vector2(image.texCoords.x, image.texCoords.y + image.texCoords.height);
        mSpriteMesh.uv = uvs;
        mSpriteMat.mainTexture = image.mTexture;
        return true;
    }

    public void PlaySpriteAnim(string animName)
    {
        mAnimation = new SpriteAnimation(animName, this);
    }

    public bool IsPlaying()
    {
        return (null != mAnimation && mAnimation.IsPlaying());
    }

    public void SetDepth(float z)
    {
        mAnchor.z = z;
        Vector3 pos = mTrans.position;
        pos.z = z;
        mTrans.position = pos;
    }

    //for battle dragging in seperate camera
    public void FlipDepth()
    {
        mbDepthFliped = !mbDepthFliped;
        SetDepth(-mAnchor.z);
    }

    public void RestoreDepth()
    {
        if (mbDepthFliped)
        {
            FlipDepth();
        }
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
