/*
 * Runs an intro story scene as a small state machine. Start maps an orthographic camera to screen
 * pixels, spawns a heart effect, a grayscale background and a click prompt, then waits for input.
 * A left-button release spawns eight trail particles at the screen edges, and each frame
 * UpdateTrails moves them toward the centre. Once every trail has expired, it removes the heart,
 * restores the background shader and plays a fade-in with sounds. When that animation stops,
 * Update migrates to the tutorial scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.XPath;
using MGameDefines;
using MGUIWindows;
using MGUIElements;

public class StoryOn : MonoBehaviour, IGUICallback {
    private enum ESceneStatus {
        EScene_Start = 0,

        EScene_WaitInput,
        EScene_WaitExplosion,
        EScene_WaitMigrate,

        EScene_Done
    }
    
    /// <summary>
    /// Starts as EScene_Start because that member is 0, so clicks that arrive before Start sets
    /// EScene_WaitInput are ignored.
    /// </summary>
    private ESceneStatus meSceneStatus;

    public Camera mCamera;
    
    private SceneMigrator mMigrator;
    private SoundMgr mSoundMgr;
    private DlgTutorialClickEffect mUIClickEffect;

    private GameObject mHeartObj;
    private GameObject mBackgroundObj;
    private BackgroundSprite mBackground;

    /// <summary>
    /// Trails in flight; an expired entry keeps its slot with a null object until every entry has
    /// expired and the list is cleared.
    /// </summary>
    private List<EffectTrailParticle> mlTrails = new List<EffectTrailParticle>();

    // Layout scale
    protected virtual float GetScreenScale(float designSize)
    {
        // Scales against a 960-pixel design width: on a 1920-wide screen the factor is 2.0, so 150
        // becomes 300.
        float screenScale = Screen.width * 1.0f / 960f;
        return designSize * screenScale;
    }

    // Spawn a trail particle
    protected void SpawnATrail(Vector3 pos)
    {
        EffectTrailParticle trail = new EffectTrailParticle();
        trail.pos_start = pos;
        // Every trail heads to the screen centre at depth 8, while SpawnTrails starts them at
        // depth 5.
        Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 8));
        trail.pos_end = target;
        trail.particle_obj = Instantiate(Resources.Load("Effect/trail_helix"), pos, Quaternion.identity) as GameObject;
        trail.particle_obj.transform.parent = Camera.main.transform;
        // Only the start time is set here, so travel time comes from whatever life value
        // EffectTrailParticle holds.
        trail.start_time = Time.time;

        mlTrails.Add(trail);
    }

    // Spawn some trail effects to the destination
    protected void SpawnTrails()
    {
        Vector3 pos;

        // Integer Random.Range excludes its upper bound; two trails start in the upper half and
        // two in the lower half of the left edge.
        pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Random.Range(Screen.height / 2, Screen.height), 5));
        SpawnATrail(pos);
        pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Random.Range(Screen.height / 2, Screen.height), 5));
        SpawnATrail(pos);
        pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Random.Range(0, Screen.height / 2), 5));
        SpawnATrail(pos);
        pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Random.Range(0, Screen.height / 2), 5));
        SpawnATrail(pos);

        // The right edge mirrors the left, giving eight trails in all.
        pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Random.Range(Screen.height / 2, Screen.height), 5));
        SpawnATrail(pos);
        pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Random.Range(Screen.height / 2, Screen.height), 5));
        SpawnATrail(pos);
        pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Random.Range(0, Screen.height / 2), 5));
        SpawnATrail(pos);
        pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Random.Range(0, Screen.height / 2), 5));
        SpawnATrail(pos);
    }

    // Update trail particle
    protected void UpdateTrails()
    {
        // The list is empty before the first click and after clearing, so the completion block
        // below cannot run then.
        if (mlTrails.Count == 0) return;
        for (int i = 0; i < mlTrails.Count; i++)
        {
            if (mlTrails[i].particle_obj == null) continue;

            float elapseTime = Time.time - mlTrails[i].start_time;

            // move
            if (elapseTime <= mlTrails[i].life)
            {
                // Linear interpolation: with life 2 and 0.5 seconds elapsed, the particle sits a
                // quarter of the way from start to end.
                Vector3 v = mlTrails[i].pos_start + (mlTrails[i].pos_end - mlTrails[i].pos_start) * elapseTime / mlTrails[i].life;
                mlTrails[i].particle_obj.transform.position = v;
            }
            // destroy
            else
            {
                Destroy(mlTrails[i].particle_obj);
                // The null marks the trail expired, so later frames skip it and the completion
                // check counts it as done.
                mlTrails[i].particle_obj = null;
            }
        }

        // All done.
        bool bAllDone = true;
        foreach (EffectTrailParticle itor in mlTrails)
        {
            if (itor.particle_obj != null)
            {
                bAllDone = false;
                break;
            }
        }
        // Runs only once, because the list is cleared and later calls return early.
        if (bAllDone)
        {
            mlTrails.Clear();

            // Destroy heart
            if (mHeartObj != null)
            {
                Destroy(mHeartObj);
                mHeartObj = null;
            }
            // Show background
            mBackground.SetShader("Diffuse");
            // Update waits for this animation to finish before leaving the scene.
            mBackground.PlayAnimation("storyfadein");
            mSoundMgr.PlaySound("attack_spell_blue", false);
            mSoundMgr.StopSound("card_battle_bgsnd");
            // Hands the next transition to Update's animation check.
            meSceneStatus = ESceneStatus.EScene_WaitMigrate;
        }
    }

    // Awake is called before Start.
    void Awake () 
    {
        // Added here so both components exist before Start calls RegistToListener and SetSoundMgr.
        this.mSoundMgr = this.gameObject.AddComponent("SoundMgr") as SoundMgr;
        this.mMigrator = this.gameObject.AddComponent("SceneMigrator") as SceneMigrator;
    }

    // Use this for initialization
    void Start () 
    {
        if (mCamera == null)
        {
            mCamera = Camera.main;
        }

        // Half the screen height as orthographic size, with the camera centred on the screen,
        // makes one world unit equal one pixel.
        mCamera.orthographicSize = Screen.height / 2;
        mCamera.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, -10);

        // Sound
        mSoundMgr.RegistToListener(mCamera.gameObject, "card_battle_bgsnd");


        // Spawn heart
        this.mHeartObj = Instantiate(Resources.Load("Effect/mysterious_heart"), Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 5)), Quaternion.identity) as GameObject;

        // Background
        Vector3 v = new Vector3(Screen.width / 2, Screen.height / 2, 1);
        this.mBackgroundObj = Instantiate(Resources.Load("Cards/CardBattleBackground"), v, Quaternion.identity) as GameObject;
        if (this.mBackgroundObj != null) {
            this.mBackground = this.mBackgroundObj.GetComponent<BackgroundSprite>();
            if (this.mBackground != null) {
                this.mBackground.InitSprite(1024,512, 1.1f);
                // Stays grayscale until UpdateTrails switches to Diffuse after every trail has
                // expired.
                this.mBackground.SetShader("Custom/Grayscale");
                this.mBackground.SetSpriteTexture("DungeonBG01", "d1");
                this.mBackground.SetSoundMgr(mSoundMgr);
            }
        }

        // Click effect
        this.mUIClickEffect = new DlgTutorialClickEffect();
        // Places the prompt 150 design pixels left of and below the screen centre, scaled by
        // GetScreenScale.
        this.mUIClickEffect.SetScreenPos(
            new Vector3(Screen.width / 2 - GetScreenScale(150), Screen.height / 2 - GetScreenScale(150), 0));

        // Status
        meSceneStatus = ESceneStatus.EScene_WaitInput;
    }
    
    // IGUICallback
    public bool OnClicked(string winName, long param)
    {
        // Accepts every click without changing scene state.
        return true;
    }

    // Update is called once per frame
    void Update () 
    {
        // Click
        if (Input.GetMouseButtonUp(0)) 
        {
            // Only the first release counts, because the state leaves EScene_WaitInput right away.
            if (meSceneStatus == ESceneStatus.EScene_WaitInput) 
            {
                // Spawn trail particles
                SpawnTrails();

                // Destory WIDGET
                mUIClickEffect = null;

                // Sound
                mSoundMgr.PlaySound("attack_spell_dark", false);

                // Nothing checks this state; the expiry of the trails in UpdateTrails moves the
                // scene on.
                meSceneStatus = ESceneStatus.EScene_WaitExplosion;
            }
        }

        // Done animation
        if (mBackground != null && !mBackground.IsPlaying()
            && meSceneStatus == ESceneStatus.EScene_WaitMigrate)
        {
            // Next scene
            mMigrator.MigrateTo(MSceneIDs.Tutorial0);
            // Moving to EScene_Done makes MigrateTo run only once.
            meSceneStatus = ESceneStatus.EScene_Done;
        }

        // Update particle
        UpdateTrails();
    }

    /// <summary>
    /// Draws the prompt only until the first click nulls it.
    /// </summary>
    void OnGUI()
    {
        // Draw
        if (mUIClickEffect != null) mUIClickEffect.OnDraw();
    }
}
