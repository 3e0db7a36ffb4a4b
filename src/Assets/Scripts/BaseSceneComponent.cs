/*
 * Base for extra behaviours on a scene's GameObject. Unlike BaseScene, it adds no managers; it
 * looks up the SceneMigrator, BaseInfoMgr and SoundMgr already there. It runs its own OnUpdate and
 * OnInput hooks only when pause, migration, purge and modal states allow it. It has no info
 * dialog, camera setup or background.
 */
using UnityEngine;
using MGUIElements;

public class BaseSceneComponent : MonoBehaviour, IGUICallback
{
    protected SceneMigrator mMigrator;
    protected BaseInfoMgr mBaseInfoMgr;
    protected SoundMgr mSoundMgr;

    protected bool mbPauseHide = false;

    public virtual void OnPauseHideScene()
    {
    }

	public virtual void PauseHideScene()
	{
        OnPauseHideScene();
        mbPauseHide = true;
	}

    public virtual void OnRestoreScene()
    {
    }
	
	public virtual void RestoreScene()
	{
        OnRestoreScene();
		
		mbPauseHide = false;
	}

    protected virtual float GetScreenScale(float designSize)
    {
        return (designSize * (Screen.width / 960.0f));
    }

    #region IGUICallback Members
    public virtual bool OnClicked(string winName, long param)
    {
        return false;
    }
    #endregion

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnSceneDestroy()
    {
    }

    protected virtual void OnStart()
    {        
    }

    protected virtual void OnUpdate()
    {        
    }

    protected virtual bool OnDrawGUI()
    {
        return false;
    }

    protected virtual void OnInput()
    {        
    }

    void Awake()
    {
        // GetComponent returns null when a manager is absent, and Update and OnGUI then fail on
        // mMigrator, so the managers must be added before this Awake runs.
        mMigrator = gameObject.GetComponent<SceneMigrator>();
        mBaseInfoMgr = gameObject.GetComponent<BaseInfoMgr>();
        mSoundMgr = gameObject.GetComponent<SoundMgr>();
        OnAwake();
    }

    void OnDestroy()
    {
        OnSceneDestroy();
    }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        // Unlike BaseScene.Update, purging is checked here together with the other states.
        if (mbPauseHide || mMigrator.IsMigrating || mMigrator.IsPurging || mMigrator.IsModal)
        {
            return;
        }

        OnUpdate();
    }

    void OnGUI()
    {
        GUI.depth = 8;

        // A true return from OnDrawGUI means the subclass handled input, so OnInput is skipped.
        if (OnDrawGUI())
        {
            return;
        }

        if (mbPauseHide || mMigrator.IsMigrating || mMigrator.IsPurging || mMigrator.IsModal || mBaseInfoMgr.IsShowItem)
        {
            return;
        }

        OnInput();
    }
}
