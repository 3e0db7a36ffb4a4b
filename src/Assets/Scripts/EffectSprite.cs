/*
 * Drives a screen-sized textured quad and the effects it spawns. InitSprite caches the transform,
 * mesh and material, scales the mesh to a pixel size, and records an anchor position. The
 * position, resize, color, shader and texture methods all use those cached references, so
 * InitSprite has to run first. The sprite also spawns particle prefabs through PlayEffect and
 * child EffectSprite objects through PlaySprite, and keeps both in lists. Update ticks the current
 * SpriteAnimation, removes finished children, and CleanUp (also run from OnDestroy) destroys
 * whatever is still listed.
 */
using UnityEngine;
using System.Collections.Generic;
using MGUIElements;

public class EffectSprite : MonoBehaviour, IKeyFrameCallback
{
    /// <summary>
    /// Ticked every frame by Update; IsPlaying reports false while this is null.
    /// </summary>
    private SpriteAnimation mAnimation;

    private MImageDisplay mImageDislay;

    private Mesh mSpriteMesh;
    private Material mSpriteMat;

    /// <summary>
    /// Spawned particle objects and spawned sprite objects owned by this sprite: Update prunes
    /// finished ones, CleanUp destroys the rest.
    /// </summary>
    private List<GameObject> mEffectList = new List<GameObject>();
    private List<GameObject> mEffectSpriteList = new List<GameObject>();

    private Transform mTrans;

    private SoundMgr mSoundMgr;
    /// <summary>
    /// Base position that SetTrans offsets from: world position captured in InitSprite, or local
    /// position once SetLocal is called.
    /// </summary>
    private Vector3 mAnchor;
    /// <summary>
    /// Current mesh size in world units; ResizeSprite scales by the ratio against it and Size
    /// reports it times localScale.
    /// </summary>
    private Vector3 mSize;
    private bool mbLocal = false;
    /// <summary>
    /// Last group/element pair passed to SetSpriteTexture, so a repeat call with the same pair is
    /// skipped.
    /// </summary>
    private string mTextureGroup = string.Empty;
    private string mTextureElement = string.Empty;

    public Rect Size
    {
        get {
            // Rectangle centered on the position, ignoring rotation: position (100,50), mSize
            // (40,20), scale 1 gives Rect(80,40,40,20).
            return new Rect(mTrans.position.x - mSize.x * mTrans.localScale.x/2.0f, 
                mTrans.position.y - mSize.y * mTrans.localScale.y/2.0f, 
                mSize.x* mTrans.localScale.x, mSize.y* mTrans.localScale.y);}
    }

    public void InitSprite(SpriteAnimation animSeq, Vector3 size)
    {
        mAnimation = animSeq;        
        mSize = size;
        // MeshFilter.mesh returns this object's own mesh instance, so scaling vertices does not
        // touch other objects using the same asset; calling InitSprite twice compounds the
        // scaling.
        mSpriteMesh = GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mSpriteMesh.vertices;
        for (int i = 0; i < vertices.Length; ++i)
        {
            // Multiplies each vertex, so a mesh spanning 1 unit ends up spanning exactly size.x by
            // size.y.
            vertices[i].x *= size.x;
            vertices[i].y *= size.y;
        }
        mSpriteMesh.vertices = vertices;

        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr != null && mr.materials.Length > 0)
        {
            mSpriteMat = mr.materials[0];
            mSpriteMat.shader = Shader.Find("Transparent/Diffuse");
            mSpriteMat.color = Color.white;
        }
        mTrans = GetComponent<Transform>();
        mAnchor = mTrans.position;
    }

    /// <summary>
    /// Rescales vertices by new/old size: mSize (100,50) to (200,50) moves a vertex x of 50 to 100.
    /// The zero guard avoids dividing by mSize; if size itself has a zero component, mSize becomes
    /// zero and every later resize is ignored.
    /// </summary>
    public void ResizeSprite(Vector3 size)
    {
        //One of Size.x or Size.y can be zero: if back harbo press dialog,then ResizeSprite is called
        if (mSize.x < 0.0001f || mSize.y <0.0001f)
        {
            return;
        }
        if (mSpriteMesh != null)
        {
            if (mSize != size)
            {
                Vector3[] vertices = mSpriteMesh.vertices;
                for (int i = 0; i < vertices.Length; ++i)
                {
                    vertices[i].x = vertices[i].x * size.x / mSize.x;
                    vertices[i].y = vertices[i].y * size.y / mSize.y;
                }
                mSpriteMesh.vertices = vertices;
                mSize = size;
            }
        }
    }

    public void SetPos(Vector3 pos)
    {
        mTrans.position = pos;
    }

    public Vector3 GetPos()
    {
        return mTrans.position;
    }

    /// <summary>
    /// Falls back from Shader.Find to a Resources asset, then to an additive particle shader when
    /// neither is found or the result is unsupported; needs the material from InitSprite.
    /// </summary>
    public void SetShader(string shaderName)
    {
        Shader sh = Shader.Find(shaderName);
        if (sh == null)
        {
            sh = Resources.Load(shaderName) as Shader;
        }
        if (sh == null || !sh.isSupported)
        {
            sh = Shader.Find("Mobile/Particles/Additive");
        }
        mSpriteMat.shader = sh;
    }

    public bool IsPlaying()
    {
        return (null != mAnimation && mAnimation.IsPlaying());
    }

    public Color GetColor()
    {
        return mSpriteMat.color;
    }

    /// <summary>
    /// Call after InitSprite: from then on SetTrans writes localPosition relative to the local
    /// anchor taken here.
    /// </summary>
    public void SetLocal()
    {
        mbLocal = true;
        mAnchor = mTrans.localPosition;
    }

    public void SetSoundMgr(SoundMgr mgr)
    {
        mSoundMgr = mgr;
    }

    /// <summary>
    /// Leaves the component unusable until InitSprite is called again, since the transform and
    /// material references become null.
    /// </summary>
    public void CleanUp()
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

        mSpriteMesh = null;        
        mSpriteMat = null;
        mTrans = null;
        mSoundMgr = null;
        mImageDislay = null;
        mAnimation = null;
    }
	
	/// <summary>
	/// Scales particle sizes on this object and, recursively, on every child, while also scaling
	/// each child's local offset (child at (10,0,0) with scale 2 moves to (20,0,0)); the root's own
	/// position is not changed.
	/// </summary>
	protected void ScaleParticleRcursive(GameObject psObj, float scale)
	{
		ScaleParticle(psObj, scale);
		for (int i = 0; i < psObj.transform.childCount; ++i)
		{
			GameObject childObj = psObj.transform.GetChild(i).gameObject;
			childObj.transform.localPosition *= scale;
			ScaleParticleRcursive(childObj, scale);
		}
	}
	
	protected void ScaleParticle(GameObject psObj, float scale)
	{
		ParticleSystem ps = psObj.GetComponent<ParticleSystem>();
		if (null != ps)
		{
			// Both the ParticleSystem start size and the legacy emitter's min/max sizes are scaled
			// when present.
			ps.startSize *= scale;
			if (null != ps.particleEmitter)
			{
				ps.particleEmitter.minSize *= scale;
				ps.particleEmitter.maxSize *= scale;
			}
		}
	}

    public void PlayEffect(string effect, Vector3 offset, float life)
    {
        // Offset x,y are fractions of the screen: 0.1 on a 960-wide screen is 96 units from this
        // sprite's position.
        Vector3 parentOffset = new Vector3(offset.x * Screen.width, offset.y * Screen.height, offset.z);
        Vector3 point = mTrans.position + parentOffset;
        GameObject go = Instantiate(Resources.Load(effect), point, Quaternion.identity) as GameObject;
		// Particle sizes are authored for a 960-pixel width, so a 1920-wide screen doubles them.
		ScaleParticleRcursive(go, Screen.width *1.0f/ 960);
        // With life > 0 the object is destroyed on a timer; otherwise Update removes it once its
        // particle system is no longer alive.
        if (life > 0.0f)
        {
            Destroy(go, life);
        }
        mEffectList.Add(go);
    }
	
	public void SetScale(Vector2 scale)
	{
		// z is fixed at 1; this scale also feeds the Size rectangle.
		mTrans.localScale = new Vector3(scale.x,scale.y,1.0f);
	}

    public void SetColor(Color c)
    {
        mSpriteMat.color = c;
    }

    public void SetRot(Quaternion qRot)
    {
        mTrans.rotation = qRot;
    }

    public void SetTrans(Vector3 trans)
    {
        // Not cumulative: each call sets anchor plus offset, e.g. anchor x 100 and trans.x 0.5 on
        // an 800-wide screen gives x 500.
        Vector3 point = new Vector3(trans.x * Screen.width, trans.y * Screen.height, trans.z);
        if (mbLocal)
        {
            mTrans.localPosition = mAnchor + point;
        }
        else
        {
            mTrans.position = mAnchor + point;
        }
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
        // Position is an absolute screen fraction, not relative to this sprite.
        Vector3 pos = new Vector3(Screen.width * sprite.spritePos.x, Screen.height * sprite.spritePos.y, sprite.spritePos.z);
        GameObject go = Instantiate(Resources.Load(sprite.spritePath), pos, Quaternion.identity) as GameObject;
        EffectSprite esprite = go.GetComponent<EffectSprite>();
        // A prefab without EffectSprite is still listed, but Update never removes it, so it lives
        // until CleanUp.
        if (null != esprite)
        {
            Vector3 size = Vector3.one;
            size.x = Screen.width * sprite.spriteSize.x;
            size.y = Screen.height * sprite.spriteSize.y;
            esprite.InitSprite(new SpriteAnimation(sprite.spriteAnim, esprite), size);

			// Resets scale so the vertex scaling done by InitSprite alone sets the on-screen size.
			go.transform.localScale = Vector3.one;
        }
        mEffectSpriteList.Add(go);
    }

    /// <summary>
    /// Skips a repeat of the last pair and an all-empty pair. The pair is recorded on a successful
    /// lookup even if mesh or material is missing, so a later call with that pair will not apply
    /// it.
    /// </summary>
    public void SetSpriteTexture(string sGroup, string sElement)
    {
        if (mTextureGroup == sGroup && mTextureElement == sElement)
        {
            return;
        }
        if (string.Empty == sGroup && string.Empty == sElement)
        {
            return;
        }
        mImageDislay = MGUIManager.Instance.GetWindowRes(sGroup, sElement);
        if (mImageDislay != null)
        {
            mTextureGroup = sGroup;
            mTextureElement = sElement;
            if (mSpriteMesh != null && mSpriteMat != null)
            {
                // Corners must match the mesh's vertex order: right-bottom, left-bottom,
                // right-top, left-top.
                Vector2[] uvs = new Vector2[4];
                uvs[0] = new Vector2(mImageDislay.texCoords.x + mImageDislay.texCoords.width, mImageDislay.texCoords.y);
                uvs[1] = new Vector2(mImageDislay.texCoords.x, mImageDislay.texCoords.y);
                uvs[2] = new Vector2(mImageDislay.texCoords.x + mImageDislay.texCoords.width, mImageDislay.texCoords.y + mImageDislay.texCoords.height);
                uvs[3] = new Vector2(mImageDislay.texCoords.x, mImageDislay.texCoords.y + mImageDislay.texCoords.height);
                mSpriteMesh.uv = uvs;
                mSpriteMat.mainTexture = mImageDislay.mTexture;
            }
        }
        else
        {
            Debug.LogError("SetTexture failed, " + sGroup + " , " + sElement);
        }
    }
    /// <summary>
    /// Does not update the stored group/element pair, so a later by-name call still compares
    /// against the previous names.
    /// </summary>
    public void SetSpriteTexture(MGUIElements.MImageDisplay imageDislay)
    {
        mImageDislay = imageDislay;
        if (mSpriteMesh != null && mSpriteMat != null)
        {
            Vector2[] uvs = new Vector2[4];
            uvs[0] = new Vector2(imageDislay.texCoords.x + imageDislay.texCoords.width, imageDislay.texCoords.y);
            uvs[1] = new Vector2(imageDislay.texCoords.x, imageDislay.texCoords.y);
            uvs[2] = new Vector2(imageDislay.texCoords.x + imageDislay.texCoords.width, imageDislay.texCoords.y + imageDislay.texCoords.height);
            uvs[3] = new Vector2(imageDislay.texCoords.x, imageDislay.texCoords.y + imageDislay.texCoords.height);
            mSpriteMesh.uv = uvs;
            mSpriteMat.mainTexture = imageDislay.mTexture;
        }
    }

    public void PlaySpriteAnim(string animName)
    {
        // Replaces any current animation; the old one is no longer ticked.
        mAnimation = new SpriteAnimation(animName, this);
    }

    public void PlaySpriteAnim(SpriteAnimation animSeq)
    {
        mAnimation = animSeq;
    }

    void OnDestroy()
    {
        CleanUp();
    }
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (mAnimation != null)
        {
            mAnimation.Update();
        }
        // At most one dead entry is removed per frame, and the loop breaks right after, because
        // changing a list inside foreach invalidates the enumerator. Objects destroyed by a timer
        // compare equal to null in Unity.
        foreach (GameObject go in mEffectList)
        {
            if (go == null)
            {
                mEffectList.Remove(go);
                break;
            }
            // Looks on the root first, then its children; an effect with no ParticleSystem
            // anywhere stays listed until CleanUp.
            ParticleSystem ps = go.GetComponent<ParticleSystem>();
            if (ps == null)
            {
                ps = go.GetComponentInChildren<ParticleSystem>();
            }
            if (ps != null)
            {
                if (!ps.IsAlive())
                {
                    mEffectList.Remove(go);
                    Destroy(go);
                    break;
                }
            }
        }
        // Same one-removal-per-frame rule for child sprites, which are removed once their
        // animation stops.
        foreach (GameObject go in mEffectSpriteList)
        {
            EffectSprite sprite = go.GetComponent<EffectSprite>();
            if (sprite != null)
            {
                if (!sprite.IsPlaying())
                {
                    mEffectSpriteList.Remove(go);
                    Destroy(go);
                    break;
                }
            }
        }
    }
}
