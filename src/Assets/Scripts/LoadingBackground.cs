/*
 * Shows a full-screen loading background and a progress bar cut from one "GameLoading" atlas, laid
 * out in a 1024x576 design space scaled to the screen. Start stretches the quad mesh to the
 * screen, and Update rescales it whenever the screen size changes. OnGUI draws the bar from the
 * average of the two managers' load percentages. Once both report loaded, Update fades the quad
 * over 0.5 s and destroys the object, except on the UCSDK platform, where Update returns before
 * fading.
 */
using UnityEngine;
using MGUIElements;

public class LoadingBackground : MonoBehaviour
{
    MImageDisplay mResBg = null;
    MImageDisplay mResBar = null;
    MImageDisplay mResBarFull = null;
    Material mSpriteMat = null;
    Vector2 mSize;

    /// <summary>
    /// Maps 1024-wide design units to pixels, e.g. 242 on a 2048-wide screen gives 484.
    /// </summary>
    protected virtual float GetScreenX(float designSize)
    {
        float fScale = Screen.width * 1.0f/ 1024;
        return designSize * fScale;
    }

    protected virtual float GetScreenY(float designSize)
    {
        float fScale = Screen.height * 1.0f/ 576;
        return designSize * fScale;
    }

    /// <summary>
    /// Converts a top-left-origin pixel rect in a 1024x1024 atlas to bottom-left UVs:
    /// (0,576,617,18) gives y = (1024-576-18)/1024 = 430/1024.
    /// </summary>
    protected Rect GetTexCoords(float x, float y, float w, float h)
    {
        return new Rect(x / 1024f, (1024 - y - h) / 1024f, w / 1024f, h / 1024f);
    }

    protected void InitResoure()
    {
        Texture2D tex = Resources.Load("GameLoading") as Texture2D;
        mResBg = new MImageDisplay(tex, GetTexCoords(0, 0, 1024, 576), new Vector2(1024, 576));
        // One-pixel-wide strip that OnGUI stretches to the current progress width.
        mResBar = new MImageDisplay(tex, GetTexCoords(618, 576, 1, 18), new Vector2(1, 18));
        mResBarFull = new MImageDisplay(tex, GetTexCoords(0, 576, 617, 18), new Vector2(617, 18));
    }

    void OnDestroy()
    {
        mResBg = null;
        mResBar = null;
        mResBarFull = null;
    }

    /// <summary>
    /// Remaining fade seconds; the 0.5 divisors elsewhere turn it into alpha from 1 to 0 and must
    /// change with it.
    /// </summary>
    float mFadeTime = 0.5f;

    // Use this for initialization
    void Start()
    {
        InitResoure();
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        if (mesh != null)
        {
            Vector3[] verts = mesh.vertices;
            for (int i = 0; i < verts.Length; ++i)
            {
                verts[i].x *= Screen.width;
                verts[i].y *= Screen.height;
            }
            // Stored so Update can rescale by the ratio of new to old screen size.
            mSize.x = Screen.width;
            mSize.y = Screen.height;
            mesh.vertices = verts;

            Vector2[] uvs = new Vector2[4];
            uvs[0] = new Vector2(mResBg.texCoords.x + mResBg.texCoords.width, mResBg.texCoords.y);
            uvs[1] = new Vector2(mResBg.texCoords.x, mResBg.texCoords.y);
            uvs[2] = new Vector2(mResBg.texCoords.x + mResBg.texCoords.width, mResBg.texCoords.y + mResBg.texCoords.height);
            uvs[3] = new Vector2(mResBg.texCoords.x, mResBg.texCoords.y + mResBg.texCoords.height);
            mesh.uv = uvs;
        }
        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr != null && mr.materials.Length > 0)
        {
            mSpriteMat = mr.materials[0];
            mSpriteMat.color = Color.white;
            mSpriteMat.mainTexture = mResBg.mTexture;
        }
        transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 1);
    }

    // Update is called once per frame
    void Update()
    {
        // The mSize > 0 checks prevent dividing by zero before Start has run.
        if (Screen.width != mSize.x && mSize.x > 0 || Screen.height != mSize.y && mSize.y > 0)
        {
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            if (mesh != null)
            {
                Vector3[] verts = mesh.vertices;
                for (int i = 0; i < verts.Length; ++i)
                {
                    verts[i].x = verts[i].x * Screen.width / mSize.x;
                    verts[i].y = verts[i].y * Screen.height / mSize.y;
                }
                mSize.x = Screen.width;
                mSize.y = Screen.height;
                mesh.vertices = verts;
            }
            transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 1);
        }
        if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
        {
            return;
        }
        else
        {
            if (MGUIManager.Instance.IsLoaded && MLDB.Instance.IsLoaded)
            {
                // Counts down to below zero, then destroys the object; at 0.25 s left the alpha is
                // 0.5.
                if (mFadeTime >= 0)
                {
                    mFadeTime -= Time.deltaTime;
                    if (mSpriteMat != null)
                    {
                        Color c = Color.white;
                        c.a = mFadeTime / 0.5f;
                        mSpriteMat.color = c;
                    }
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    void OnGUI()
    {
        GUI.depth = 8;
        if (MGUIManager.Instance.IsLoaded && MLDB.Instance.IsLoaded)
        {
            // After loading, the full bar is drawn with the same fading alpha as the background.
            Rect rect = new Rect(GetScreenX(242), GetScreenY(439), GetScreenX(mResBarFull.pixelSize.x), GetScreenY(mResBarFull.pixelSize.y));
            Color c = GUI.color;
            GUI.color = new Color(1, 1, 1, mFadeTime/0.5f);
            GUI.DrawTextureWithTexCoords(rect, mResBarFull.mTexture, mResBarFull.texCoords);
            GUI.color = c;
        }
        else
        {
            if (mResBar.mTexture != null)
            {
                float fBarWidth = GetScreenX(604);
                // Average of both loaders: 0.6 and 0.2 give 0.4, so the bar is 40% of its 604-unit
                // width.
                float fPercent = (MGUIManager.Instance.LoadPercent + MLDB.Instance.LoadPercent)/2f;
                Rect rect = new Rect(GetScreenX(242), GetScreenY(439), fBarWidth*fPercent, GetScreenY(mResBar.pixelSize.y));

                GUI.DrawTextureWithTexCoords(rect, mResBar.mTexture, mResBar.texCoords);

                Rect labelRect = new Rect(GetScreenX(480), GetScreenY(438), GetScreenX(60), GetScreenY(20));
                // Truncates, so 0.999 shows 99%.
                int nPercent = (int)(fPercent*100);
                string text = nPercent.ToString() + "%";
                Color c = GUI.color;
                GUI.color = Color.black;
                GUI.Label(labelRect, text);
                GUI.color = c;
            }
        }
    }

}
