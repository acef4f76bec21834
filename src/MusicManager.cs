/*
 * Keeps one music player alive across scene loads: the first instance survives and later copies
 * destroy themselves. SetMusicOn picks a track from the loaded scene and game mode. LoadMusic
 * reports whether that track is already loaded, so playback is not restarted for nothing.
 */
using System;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	private static MusicManager _instance;

	private AudioClip mAudioClip;

	/// <summary>
	/// -100 means nothing is loaded yet; a call with any other index loads a clip.
	/// </summary>
	private int musicIndex = -100;

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public static MusicManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = UnityEngine.Object.FindObjectOfType(typeof(MusicManager)) as MusicManager;
		}
		return _instance;
	}

	private bool LoadMusic(int musicIndex)
	{
		if (musicIndex == this.musicIndex)
		{
			return true;
		}
		if (mAudioClip != null)
		{
			Debug.Log("unload asset");
			Resources.UnloadAsset(mAudioClip);
		}
		this.musicIndex = musicIndex;
		// Index -1 (menu scenes) maps to the menu track, 0 to 4 map to the scene1 track, and
		// anything else clears the clip. For example, levelBig 2 gives case 3, which is scene1.
		switch (musicIndex + 1)
		{
		case 0:
			mAudioClip = Resources.Load("music/menu") as AudioClip;
			break;
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
			mAudioClip = Resources.Load("music/scene1") as AudioClip;
			break;
		default:
			mAudioClip = null;
			break;
		}
		base.audio.clip = mAudioClip;
		// false tells SetMusicOn the clip was just assigned and must be started.
		return false;
	}

	public void OnApplicationQuit()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		_instance = null;
	}

	private void OnEnable()
	{
		ChangeMusic();
	}

	public void ChangeMusic()
	{
		switch (Application.loadedLevel)
		{
		case 0:
			if (base.audio != null)
			{
				base.audio.Pause();
			}
			break;
		case 1:
		case 2:
			SetMusicOn(GameVar.GetMusicOn());
			break;
		case 3:
			SetMusicOn(GameVar.GetMusicOn());
			break;
		}
	}

	public void SetMusicOn(bool on)
	{
		if (!on)
		{
			base.audio.Stop();
			return;
		}
		bool isSameTrack = false;
		switch (Application.loadedLevel)
		{
		case 1:
		case 2:
			isSameTrack = LoadMusic(-1);
			break;
		case 3:
			if (GameVar.gameMode == GameMode.Single)
			{
				isSameTrack = LoadMusic(GameVar.levelBig);
				break;
			}
			if (GameVar.gameMode == GameMode.Vs)
			{
				isSameTrack = LoadMusic(1);
				break;
			}
			if (GameVar.gameMode == GameMode.Reward)
			{
				isSameTrack = LoadMusic(3);
			}
			break;
		}
		if (!isSameTrack || !base.audio.isPlaying)
		{
			base.audio.Play();
		}
	}
}
