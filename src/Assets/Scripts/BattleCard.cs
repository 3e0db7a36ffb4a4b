using UnityEngine;
using MGUIElements;

public enum MEBattleCardSide
{
    MEBattleCardSide_Left,
    MEBattleCardSide_Right,
}

public class BattleCard : KeyFrameSprite
{
    public uint mnCardID = 0;

    private Vector3[] mQuadVertices;
    private bool mbDepthFliped = false;

    // The card rests on its side of the screen, at the depth it was created with; animations move it from there.
    public void InitCard(MEBattleCardSide side, SoundMgr soundMgr)
    {
        mSoundMgr = soundMgr;
        InitQuad("Transparent/Diffuse");
        // Unscaled quad vertices are kept so every SetCardImage scales from the original mesh
        // instead of compounding the previous scale.
        mQuadVertices = mSpriteMesh.vertices;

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
        // Must follow SetCardImage, which resets mnCardID to 0.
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
        // Any image change clears the card ID; SetCardID sets it again afterwards.
        mnCardID = 0;

        // Sizes are authored for a 960-pixel-wide screen. On a 1920-wide screen fScale is 2, so a
        // 100-pixel image spans 200 units.
        float fScale = Screen.width / 960.0f;
        Vector3[] vertices = new Vector3[mQuadVertices.Length];
        for (int i = 0; i < vertices.Length; ++i)
        {
            vertices[i] = new Vector3(mQuadVertices[i].x * image.pixelSize.x * fScale, mQuadVertices[i].y * image.pixelSize.y * fScale, mQuadVertices[i].z);
        }
        mSpriteMesh.vertices = vertices;
        SetUV(image, 0.0f);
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
        // Negating depth is its own inverse, so the flag tracks parity and RestoreDepth flips back
        // only when it is set.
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
}
