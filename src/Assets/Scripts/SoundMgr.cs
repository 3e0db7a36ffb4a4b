/*
 * Plays named sounds through one AudioSource per name, added to a listener object and reused on
 * later calls. Clips are loaded from Resources under "Sound/" and cached by name. Names listed in
 * Awake count as background sounds and obey the background flag; all other names obey the effect
 * flag. Update polls the auto options every frame, pausing background or stopping effects when
 * they are switched off. The main track's play position is kept in MSceneData, so a new scene's
 * background starts where the previous one paused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundMgr : MonoBehaviour
{
	private GameObject mObjListener = null;
	private Dictionary<string, AudioClip> mSoundClips = new Dictionary<string, AudioClip>();
	private string msBackgdSound = string.Empty;
	private Dictionary<string, AudioSource> mSoundSource = new Dictionary<string, AudioSource>();
	private bool mbSoundEffectEnabled = true;
	private bool mbBackgroundSoundEnabled = true;

	List<string> mListBackgroundSound = new List<string>();

	/// <summary>
	/// A name is loaded only once; the result is cached even when the load returns null.
	/// </summary>
	protected AudioClip GetClip(string sName)
	{
		if( mSoundClips.ContainsKey(sName) )
			return mSoundClips[sName];

		string sFullPath = "Sound/" + sName;
		AudioClip clip = Resources.Load(sFullPath) as AudioClip;
		mSoundClips.Add(sName, clip);

		return clip;
	}

	/// <summary>
	/// For example, "btn_click" is not in the background list, so it plays only while sound effects
	/// are on, while "main" depends only on the background flag.
	/// </summary>
	protected bool CanPlay(string sName)
	{
		if( mbBackgroundSoundEnabled == false && mListBackgroundSound.Contains(sName) )
		{
			return false;
		}

		if( mbSoundEffectEnabled == false && mListBackgroundSound.Contains(sName) == false)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Does nothing until RegistToListener has set a listener. A name that has been played before
	/// reuses its source, so a new call restarts it and updates its loop flag.
	/// </summary>
	public void PlaySound(string sName, bool bLoop = false)
	{
		if( mObjListener == null)
			return;

		if( CanPlay(sName) == false)
		{
			return;
		}

		if( mSoundSource.ContainsKey(sName) == true )
		{
			mSoundSource[sName].loop = bLoop;
			mSoundSource[sName].Play();
		}
		else
		{
			AudioSource Source = mObjListener.AddComponent<AudioSource>();
			
			Source.clip = GetClip(sName);
			Source.loop = bLoop;
			Source.Play();
			
			mSoundSource.Add(sName, Source);
		}
    }

    public void StopSound(string sName)
    {
        if (mObjListener == null)
            return;

        if (mSoundSource.ContainsKey(sName) == true) {
            mSoundSource[sName].Stop();
        }
    }

    public void PauseSound(string sName)
    {
        if (mObjListener == null)
            return;

        if (mSoundSource.ContainsKey(sName) == true) {
            mSoundSource[sName].Pause();
        }
    }
		
	
	/// <summary>
	/// Must run before PlaySound, StopSound or PauseSound do anything. An empty background name
	/// falls back to "main". The source is registered even when playback is blocked, so later calls
	/// can start it. A second call with the same background name makes Dictionary.Add throw.
	/// </summary>
	public void RegistToListener(GameObject objListener, string sBackgdSound)
	{
		mObjListener = objListener;
		
		if( mObjListener == null )
			return;
		
		AudioSource backgdSource = mObjListener.AddComponent<AudioSource>();
		
		msBackgdSound = sBackgdSound;
		if( msBackgdSound == string.Empty)
			msBackgdSound = "main";
		
		backgdSource.clip = GetClip(msBackgdSound);
		backgdSource.loop = true;
		backgdSource.time = MSceneData.Instance.mMainSoundTrackTime;
		
		if( CanPlay(msBackgdSound) )
		{
			backgdSource.Play();
		}
		
		mSoundSource.Add(msBackgdSound, backgdSource);
	}
	
	/// <summary>
	/// Stores the current position so that RegistToListener in the next scene can resume from it;
	/// the return value is always 0.
	/// </summary>
	public float PauseMainTrack()
	{
		if( mSoundSource.ContainsKey(msBackgdSound) )
		{
			MSceneData.Instance.mMainSoundTrackTime = mSoundSource[msBackgdSound].time;
			mSoundSource[msBackgdSound].Pause();
		}
		return 0.0f;
	}

	/// <summary>
	/// Stays silent while the background auto option is set; the null check covers calls after
	/// OnDestroy has cleared the dictionary.
	/// </summary>
	public void ResumeMainTrack()
	{
        if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_BackSoundSetting))
		{	// silent forever when auto game battle //
			return;
		}
		
		if( mSoundSource != null && mSoundSource.ContainsKey(msBackgdSound) )
		{
			MSceneData.Instance.mMainSoundTrackTime = mSoundSource[msBackgdSound].time;
			mSoundSource[msBackgdSound].Play();
		}
	}

	/// <summary>
	/// The flags start from the saved auto options, so a scene opened with sound turned off never
	/// starts those sounds.
	/// </summary>
	void Awake()
	{
        if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_SoundSetting))
		{
			mbSoundEffectEnabled = false;
		}

        if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_BackSoundSetting))
		{
			mbBackgroundSoundEnabled = false;
		}

		mListBackgroundSound.Add("main");
		mListBackgroundSound.Add("main_fight_tempo");
		mListBackgroundSound.Add("4radiate");
		mListBackgroundSound.Add("pk");
		mListBackgroundSound.Add("card_battle_bgsnd");	
		mListBackgroundSound.Add("boss_waiting_0");	
    }

    void Start()
    {
    }

    /// <summary>
    /// Only the AudioSource components added here are destroyed; the listener object itself is left
    /// alone.
    /// </summary>
    void OnDestroy()
    {
        foreach (AudioSource source in mSoundSource.Values)
        {
            UnityEngine.Object.Destroy(source);
        }
        mSoundSource.Clear();
        mSoundSource = null;

        mObjListener = null;
        msBackgdSound = string.Empty;
    }
	
	/// <summary>
	/// Acts only when an option differs from its flag, so each change is handled once. Turning
	/// background sound back on restarts the registered track as a loop. Turning effects back on
	/// starts none of the stopped effects; they play again at their next PlaySound.
	/// </summary>
	void Update()
	{
        if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_BackSoundSetting) && mbBackgroundSoundEnabled == true)
		{
			mbBackgroundSoundEnabled = false;
			
			foreach(KeyValuePair<string, AudioSource> p in mSoundSource)
			{
				if( mListBackgroundSound.Contains(p.Key) )
				{
					p.Value.Pause();
				}
			}
		}
        else if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_BackSoundSetting) == false && mbBackgroundSoundEnabled == false)
		{
			mbBackgroundSoundEnabled = true;
			PlaySound(msBackgdSound, true);
		}
		
		if( MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_SoundSetting) && mbSoundEffectEnabled == true)
		{
			mbSoundEffectEnabled = false;
			
			foreach(KeyValuePair<string, AudioSource> p in mSoundSource)
			{
				if( mListBackgroundSound.Contains(p.Key) == false )
				{
					p.Value.Stop();
				}
			}
		}
        else if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_SoundSetting) == false && mbSoundEffectEnabled == false)
		{
			mbSoundEffectEnabled = true;
		}
	}
}
