/*
 * A single persistent sound service, reached through Instance, that plays world, GUI and HUD
 * effects from pooled AudioSources and music from one dedicated source. Awake builds every pool
 * and the name-to-clip lookups, so no play call or volume setter may run before it. World effects
 * use ten one-shot and ten looping sources; GUI and HUD pools get one one-shot and one looping
 * source per inspector clip. Each play call walks a cursor round-robin to the next idle source and
 * drops the request when a full circle finds none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour 
{
	/// <summary>
	/// Assigned unconditionally in Awake, so the last manager to wake wins; the other scripts
	/// null-check it before each call.
	/// </summary>
	public static SoundManager Instance;
	/// <summary>
	/// Each clip's name becomes its lookup key; a later clip with a repeated name replaces the
	/// earlier one.
	/// </summary>
	public AudioClip []	allSFXClips;
	/// <summary>
	/// The lengths of this array and allHudClips also set how many GUI and HUD sources Awake
	/// creates.
	/// </summary>
	public AudioClip []	allGuiClips;
	public AudioClip []	allHudClips;
	/// <summary>
	/// Moved to the active camera's position every frame by Update.
	/// </summary>
	public AudioListener	managedAudioListenerRef;
	
	/// <summary>
	/// Size of each world pool: ten one-shot and ten looping sources, created in matching pairs so
	/// both lists share indices.
	/// </summary>
	const int			_cNumAudioClips = 10;
	/// <summary>
	/// A world clip with this many copies still playing refuses a fifth until one of them ends.
	/// </summary>
	const int			_cMaxSimultaneousIdenticalSounds = 4;
	/// <summary>
	/// Seconds that must pass between starts of the same world clip; a second call 0.05 s after the
	/// last start is dropped.
	/// </summary>
	const float			_cMinReplayTime = 0.1f;
	
	/// <summary>
	/// Ratios that scale stored volumes onto sources: music 0.5 becomes 0.25 on the source, and
	/// effects 0.8 become 0.6.
	/// </summary>
	const float 		_cMusicVolumeRatio = 0.5f;
	const float			_cSFXVolumeRatio = 0.75f;
	
	/// <summary>
	/// Round-robin cursors, one per pool; each marks the slot the next play call tries first and
	/// wraps back to 0 on reaching its list's count.
	/// </summary>
	int 				_currentSource;
	int					_currentLoopingSource;
	int 				_currentSourceGui;
	int					_currentSourceHud;
	
	/// <summary>
	/// Awake fills _SFXSources and _SFXLoopingSources in pairs, so index i is valid in both; the
	/// volumeSFX setter and StopAllSFX rely on that.
	/// </summary>
	List<AudioSource>	_SFXSources = new List<AudioSource>(); 	
	List<AudioSource>	_SFXLoopingSources = new List<AudioSource>(); 

	List<AudioSource>	_GuiSFXSources = new List<AudioSource>(); 	
	List<AudioSource>	_GuiSFXLoopingSources = new List<AudioSource>(); 	

	List<AudioSource>	_HudSFXSources = new List<AudioSource>(); 	
	List<AudioSource>	_HudSFXLoopingSources = new List<AudioSource>(); 	
				
	AudioSource 		_MusicSource;
	
	string				_quedMusic;
	
	float				_volumeSFX = 1;
	float				_volumeMusic = 1;
	
	bool				_mute = false;
	/// <summary>
	/// Set while doMusicFade runs, so a second fade request ends at once instead of competing for
	/// the volume.
	/// </summary>
	bool				_isFading;
	
	Dictionary<string, AudioClip>		_sfxLookup = new Dictionary<string, AudioClip>();
	
	Dictionary<string, AudioClip>		_guiSfxLookup = new Dictionary<string, AudioClip>();
	Dictionary<string, AudioClip>		_hudSfxLookup = new Dictionary<string, AudioClip>();
	
	/// <summary>
	/// Time.time of each world clip's last start, seeded to 0 in Awake, for the replay interval
	/// check.
	/// </summary>
	Dictionary<string, float>			_sfxLastPlayTime = new Dictionary<string, float>();
	/// <summary>
	/// Sources that were given each world clip; finished ones are pruned before the simultaneity
	/// cap is counted.
	/// </summary>
	Dictionary<string, List<AudioSource>>	_sfxPlayingList = new Dictionary<string, List<AudioSource>>();
	
	#region properties
	public bool Mute
	{
		get
		{
			return _mute;
		}
		
		set
		{
			// Applies the flag to the music source and to the world one-shot, world looping, GUI
			// one-shot and HUD one-shot sources, skipping null entries; looping sources created
			// later copy it when built.
			_mute = value;
			
			_MusicSource.mute = _mute;
			
			foreach(AudioSource source in _SFXSources)
			{
				if(source == null) continue;
			
				source.mute = _mute;
			}
			
			foreach(AudioSource source in _SFXLoopingSources)
			{
				if(source == null) continue;
			
				source.mute = _mute;
			}
			
			foreach(AudioSource source in _GuiSFXSources)
			{
				if(source == null) continue;
			
				source.mute = _mute;
			}
			
			foreach(AudioSource source in _HudSFXSources)
			{
				if(source == null) continue;
			
				source.mute = _mute;
			}
		}
	}
	
	public float volumeSFX
	{
		get
		{
			return _volumeSFX;
		}
		
		set
		{
			// Every pooled source gets value times 0.75; the GUI loop bound uses
			// allGuiClips.Length, which equals the GUI pool size built in Awake.
			_volumeSFX = value;
			
			int len = _SFXSources.Count;
			
			for(int i = 0; i< len; i++ )
			{
				_SFXSources[i].volume = value*_cSFXVolumeRatio;
				_SFXLoopingSources[i].volume = value*_cSFXVolumeRatio;
			}
			
			len = allGuiClips.Length;
			
			for(int i = 0; i< len; i++ )
			{
				_GuiSFXSources[i].volume = value*_cSFXVolumeRatio;
				_GuiSFXLoopingSources[i].volume = value*_cSFXVolumeRatio;
			}
			
			len = _HudSFXSources.Count;
			
			for(int i = 0; i< len; i++ )
			{
				_HudSFXSources[i].volume = value*_cSFXVolumeRatio;
				_HudSFXLoopingSources[i].volume = value*_cSFXVolumeRatio;
			}
		}
	}
	
	public float volumeMusic
	{
		get
		{
			return _volumeMusic;
		}
		
		set
		{
			// Keeps the unscaled level so PlayMusic can restore it after a fade, while the source
			// receives half of it.
			_volumeMusic = value;
			_MusicSource.volume = value*_cMusicVolumeRatio;
		}
	}
	
	public string CurrentMusic
	{
		get
		{
			if(_MusicSource != null && _MusicSource.isPlaying)
			{
				return _MusicSource.clip.name;
			}

			// Returns an empty string whenever nothing is playing, even if a clip is still
			// assigned to the source.
			return string.Empty;
		}
	}
	
	public bool CurrentMusicPlaying
	{
		get
		{
			if(_MusicSource != null && _MusicSource.isPlaying)
			{
				return true;
			}
			
			return false;
		}
	}
	
	#endregion
	
	void Update()
	{
		// Copies only position, not rotation, from the active camera, and is skipped when either
		// reference is missing.
		if( managedAudioListenerRef != null && GlobalInGameData._pActiveCamera != null)
		{
			managedAudioListenerRef.transform.position = GlobalInGameData._pActiveCamera.transform.position;
		}
	}

	public void PlayOneShot3DSound( string soundName, Vector3 position )
	{
		// Plays without stopping earlier copies and at normal pitch.
		PlayOneShot3DSound(soundName, position, false);
	}

	public void StopAllSFX()
	{
		// Stops every world one-shot and looping source; playing looping sources are moved back
		// under the manager so destroying the object they followed no longer destroys them.
		int len = _SFXSources.Count;
			
		for(int i = 0; i< len; i++ )
		{
			if(_SFXSources[i].isPlaying)
			{
				_SFXSources[i].Stop();
			}
			
			// Ensure the sources are instantiated.
			
			if(_SFXLoopingSources[i] == null)
			{
				// A looping source parented to an object that was destroyed goes with it, leaving
				// a null slot that is rebuilt here.
				CreateLoopingSoundSourceAt(i);
			}
			
			if(_SFXLoopingSources[i] != null && _SFXLoopingSources[i].isPlaying)
			{
				_SFXLoopingSources[i].Stop();
				
				_SFXLoopingSources[i].transform.parent = this.transform;
			}
		}
	}
	
	public void CreateLoopingSoundSourceAt(int index)
	{
		// Only fills an empty slot; the new source takes the current mute flag but keeps default
		// AudioSource settings.
		if(_SFXLoopingSources[index] == null)
		{
			GameObject loopSource = new GameObject("LoopingAudio");
			loopSource.AddComponent<AudioSource>();
			loopSource.transform.parent = this.transform;
			
			_SFXLoopingSources[index] = loopSource.audio;
			_SFXLoopingSources[index].mute = _mute;
		}
	}
	
	public void CreateLoopingSoundSource()
	{
		// Same as CreateLoopingSoundSourceAt, applied to the slot under the looping cursor.
		if(_SFXLoopingSources[_currentLoopingSource] == null)
		{
			GameObject loopSource = new GameObject("LoopingAudio");
			loopSource.AddComponent<AudioSource>();
			loopSource.transform.parent = this.transform;
			
			_SFXLoopingSources[_currentLoopingSource] = loopSource.audio;
			_SFXLoopingSources[_currentLoopingSource].mute = _mute;
		}
	}
	
	public void StopLooping3DSound(string soundName)
	{
		// Stops every looping source whose clip has this name, so several attached copies all
		// stop, and reparents each to the manager; the clip stays assigned.
		for(int i = 0; i < _SFXLoopingSources.Count; i++)
		{
			if((_SFXLoopingSources[i] != null)
		 		&& (_SFXLoopingSources[i].clip != null)
				&& (_SFXLoopingSources[i].clip.name == soundName))
			{
				_SFXLoopingSources[i].Stop();
				_SFXLoopingSources[i].transform.parent = this.transform;
			}
		}
	}
	
	public void PlayLooping3DSound( string soundName, Transform parentToAttachTo)
	{
		// Unknown names are ignored without logging; looping sounds skip the replay interval and
		// simultaneity cap that one-shots use.
		if(!_sfxLookup.ContainsKey(soundName))
		{
			return;
		}
		
		// Ensure there's a source for us to use.
		if(_SFXLoopingSources[_currentLoopingSource] == null)
		{
			CreateLoopingSoundSource();
		}
		
		int startIndex = _currentLoopingSource;
		
		// Steps through the slots, building any missing source on the way, and returns without
		// playing once a full circle finds every source busy. Example: cursor 3 with slots 3 and 4
		// busy plays in slot 5 and leaves the cursor at 6.
		while(_SFXLoopingSources[_currentLoopingSource].isPlaying)
		{
			_currentLoopingSource++;
			
			if(_currentLoopingSource >= _SFXLoopingSources.Count)
			{
				_currentLoopingSource = 0;
			}
			
			if(_SFXLoopingSources[_currentLoopingSource] == null)
			{
				CreateLoopingSoundSource();
			}
			
			if(_currentLoopingSource == startIndex)
			{
				return;
			}
		}
		
		// then play it.
		_SFXLoopingSources[_currentLoopingSource].transform.parent = parentToAttachTo;
		// Placed at the parent's local origin, so the sound follows that object until it is
		// stopped or reparented.
		_SFXLoopingSources[_currentLoopingSource].transform.localPosition = Vector3.zero;
		
		_SFXLoopingSources[_currentLoopingSource].clip = _sfxLookup[soundName];
		_SFXLoopingSources[_currentLoopingSource].loop = true;
		_SFXLoopingSources[_currentLoopingSource].Play();
		
		_currentLoopingSource++;
		
		if(_currentLoopingSource >= _SFXLoopingSources.Count)
		{
			_currentLoopingSource = 0;
		}
	}
	
	public void PlayOneShot3DSound( string soundName, Vector3 position, bool killOld, float minPitch = 1, float maxPitch = 1 )
	{
		// Rejection checks run in order (unknown name, replay interval, then the four-copy cap),
		// and any failure returns silently.
		if(!_sfxLookup.ContainsKey(soundName))
		{
			return;
		}
		
		// Indexing is safe here because Awake gives every _sfxLookup key an entry in both this
		// dictionary and _sfxPlayingList.
		if(Time.time - _sfxLastPlayTime[soundName] < _cMinReplayTime)
		{
			return;
		}
		
		// Pruning finished sources first lets a copy that has ended free its place under the cap.
		_sfxPlayingList[soundName].RemoveAll( delegate(AudioSource item) {return !item.isPlaying;});
		
		if(_sfxPlayingList[soundName].Count >= _cMaxSimultaneousIdenticalSounds)
		{
			return;
		}
		
		// Stops each world one-shot source holding this clip, which also frees those slots for the
		// search below; the cap was counted earlier, so stopped copies remain in the playing list
		// until the next call prunes them.
		if(killOld)
		{
			for(int i = 0; i < _SFXSources.Count; i++)
			{
				if((_SFXSources[i].clip != null) && (_SFXSources[i].clip.name == soundName))
				{
					_SFXSources[i].Stop();
				}
			}
		}
		
		int startIndex = _currentSource;
		
		while(_SFXSources[_currentSource].isPlaying)
		{
			_currentSource++;
			
			if(_currentSource >= _SFXSources.Count)
			{
				_currentSource = 0;
			}
			
			if(_currentSource == startIndex)
			{
				return;
			}
		}
		// The height is replaced with the manager's own y, so only x and z come from the caller.
		position.y = this.transform.position.y;
		_SFXSources[_currentSource].transform.position = position;
		_SFXSources[_currentSource].clip = _sfxLookup[soundName];
		_SFXSources[_currentSource].volume = _volumeSFX*_cSFXVolumeRatio;
		_SFXSources[_currentSource].Play();

		// Pitch is reset to 1 when no range is given, because pooled sources keep the random pitch
		// of their last use.
		if(minPitch != 1.0f || maxPitch != 1.0f)
		{
			float sourcePitch = UnityEngine.Random.Range(minPitch, maxPitch);
			_SFXSources[_currentSource].pitch = sourcePitch;
		}
		else
		{
			_SFXSources[_currentSource].pitch = 1.0f;
		}
		_sfxLastPlayTime[soundName] = Time.time;
		_sfxPlayingList[soundName].Add(_SFXSources[_currentSource]);
		
		_currentSource++;
		
		if(_currentSource >= _SFXSources.Count)
		{
			_currentSource = 0;
		}
	}
								
	/// <summary>
	/// Same checks and slot search as the killOld overload, without the option to stop old copies;
	/// newVolume goes to the source as is, not scaled by volumeSFX or the 0.75 ratio, and pitch is
	/// left as the slot last had it.
	/// </summary>
	public void PlayOneShot3DSound( string soundName, Vector3 position, float newVolume)
	{
		if(!_sfxLookup.ContainsKey(soundName))
		{
			return;
		}
		
		if(Time.time - _sfxLastPlayTime[soundName] < _cMinReplayTime)
		{
			return;
		}
		
		_sfxPlayingList[soundName].RemoveAll( delegate(AudioSource item) {return !item.isPlaying;});
		
		if(_sfxPlayingList[soundName].Count >= _cMaxSimultaneousIdenticalSounds)
		{
			return;
		}
		
		int startIndex = _currentSource;
		
		while(_SFXSources[_currentSource].isPlaying)
		{
			_currentSource++;
			
			if(_currentSource >= _SFXSources.Count)
			{
				_currentSource = 0;
			}
			
			if(_currentSource == startIndex)
			{
				return;
			}
		}
		position.y = this.transform.position.y;
		_SFXSources[_currentSource].transform.position = position;
		_SFXSources[_currentSource].clip = _sfxLookup[soundName];
		_SFXSources[_currentSource].volume = newVolume;
		_SFXSources[_currentSource].Play();
		
		_sfxLastPlayTime[soundName] = Time.time;
		_sfxPlayingList[soundName].Add(_SFXSources[_currentSource]);
		
		_currentSource++;
		
		if(_currentSource >= _SFXSources.Count)
		{
			_currentSource = 0;
		}
	}
		
	#region music
	
	// Fade Music
	public void FadeMusicOut(float time)
	{
		// Each call starts a coroutine, but one that arrives during a fade finishes at once
		// because of _isFading.
		StartCoroutine(doMusicFade(time));
	}
	
	private IEnumerator doMusicFade(float time)
	{
		if(!_isFading)
		{
			_isFading = true;
			
			float startTime = Time.time;
			
			bool done = false;
			
			while(!done)
			{
				// Progress uses Time.time, so the fade halts while time scale is zero. Example:
				// music level 0.5 over 2 s gives source volume 0.25 at the start and 0.125 after 1
				// s; Lerp clamps t above 1.
				float t = (Time.time - startTime)/time;
				
				_MusicSource.volume = Mathf.Lerp(_volumeMusic*_cMusicVolumeRatio, 0, t);
			
				if(t >= 1)
				{
					// The volume is left at 0; the next PlayMusic call restores it from
					// _volumeMusic.
					_MusicSource.volume =0;
					_MusicSource.Stop();
					
					done = true;
				}
			
				yield return null;
			}
			
			_isFading = false;
		}
	}

	/// <summary>
	/// Starts nextSong at once through PlayMusic with restart and loop on, so the current track is
	/// replaced without a volume ramp.
	/// </summary>
	public void FadeMusicOutAndPlay( string nextSong )
	{
		PlayMusic(nextSong);
	}
	
	
	private IEnumerator doMusicFadeAndPlay(float time)
	{
		if(!_isFading)
		{
			_isFading = true;
			
			float startTime = Time.realtimeSinceStartup;
			
			bool done = false;
			
			while(!done)
			{
				float t = (Time.realtimeSinceStartup - startTime)/time;
				
				_MusicSource.volume = Mathf.Lerp(_volumeMusic*_cMusicVolumeRatio, 0, t);
			
				if(t >= 1)
				{
					_MusicSource.volume =0;
					_MusicSource.Stop();
					
					done = true;
					
					PlayMusic(_quedMusic);
				}
			
				yield return null;
			}
			
			_isFading = false;
		}
	}
	
	/// <summary>
	/// True from the first frame of doMusicFade until the frame after the music stops.
	/// </summary>
	public bool isFading()
	{
		return _isFading;
	}
		
	public void StopMusic()
	{
		_MusicSource.Stop();
	}
	
	/// <summary>
	/// Defaults are to restart even if the same clip is playing, and to loop.
	/// </summary>
	public void PlayMusic( string soundName )
	{
		PlayMusic(soundName, true, true);
	}
	public void PlayMusic( string soundName, bool restartIfAlreadyPlaying)
	{
		PlayMusic(soundName, restartIfAlreadyPlaying, true);
	}
	public void PlayMusic( string soundName, bool restartIfAlreadyPlaying, bool loop)
	{
		// Returns early only when a clip with the same name is already playing and restart was
		// declined.
		if(_MusicSource.isPlaying && !restartIfAlreadyPlaying && soundName == _MusicSource.clip.name)
		{
			return;
		}
		// Music names are Resources paths and do not depend on the inspector clip arrays.
		AudioClip clip = (AudioClip)Resources.Load(soundName);
		
		// A missing clip is logged and the current music keeps playing.
		if(clip == null)
		{
			Debug.Log("Music " + soundName + " was not  found");
			return;
		}
		_MusicSource.clip = clip;
		// Reapplies the stored level, undoing a fade that left the source at 0.
		volumeMusic = _volumeMusic;
		_MusicSource.loop = loop;
		_MusicSource.Play();
	}
	
	public void PlayMusicStandAlone( AudioClip clip )
	{
		// Does nothing while muted; otherwise it replaces any current track and plays the clip
		// once without looping.
		if(Mute)
		{
			return;
		}
		
		if(clip == null)
		{
			return;
		}
		
		if(_MusicSource.isPlaying)
		{
			StopMusic();
		}	
		
		_MusicSource.clip = clip;
		volumeMusic = _volumeMusic;
		_MusicSource.loop = false;
		_MusicSource.Play();
	}
	#endregion

	#region Gui
	
	public void PlayOneShotSoundGui( string soundName)
	{
		// GUI sounds stop earlier copies of the same clip by default.
		PlayOneShotSoundGui(soundName, true);
	}
	/// <summary>
	/// Unlike world effects, GUI sounds have no replay interval or simultaneity cap, and their
	/// sources are never moved from under the manager.
	/// </summary>
	public void PlayOneShotSoundGui( string soundName, bool killOld )
	{
		if(!_guiSfxLookup.ContainsKey(soundName))
		{
			Debug.Log("CANT FIND SFX : " + soundName);
			return;
		}
		
		if(killOld)
		{
			for(int i = 0; i < _GuiSFXSources.Count; i++)
			{
				if((_GuiSFXSources[i].clip != null) && (_GuiSFXSources[i].clip.name == soundName))
				{
					_GuiSFXSources[i].Stop();
				}
			}
		}
		
		int startIndex = _currentSourceGui;
		
		while(_GuiSFXSources[_currentSourceGui].isPlaying)
		{
			_currentSourceGui++;
			
			if(_currentSourceGui >= _GuiSFXSources.Count)
			{
				_currentSourceGui = 0;
			}
			
			if(_currentSourceGui == startIndex)
			{
				return;
			}
		}
		
		_GuiSFXSources[_currentSourceGui].clip = _guiSfxLookup[soundName];
		_GuiSFXSources[_currentSourceGui].volume = _volumeSFX*_cSFXVolumeRatio;
		_GuiSFXSources[_currentSourceGui].Play();
		
		_currentSourceGui++;
		
		if(_currentSourceGui >= _GuiSFXSources.Count)
		{
			_currentSourceGui = 0;
		}
	}
	
	/// <summary>
	/// newVolume is used unscaled, as in the world-effect volume overload.
	/// </summary>
	public void PlayOneShotSoundGui( string soundName, float newVolume, bool killOld)
	{
		if(!_guiSfxLookup.ContainsKey(soundName))
		{
			Debug.Log("CANT FIND SFX : " + soundName);
			return;
		}
		
		if(killOld)
		{
			for(int i = 0; i < _GuiSFXSources.Count; i++)
			{
				if((_GuiSFXSources[i].clip != null) && (_GuiSFXSources[i].clip.name == soundName))
				{
					_GuiSFXSources[i].Stop();
				}
			}
		}
		
		int startIndex = _currentSourceGui;
		
		while(_GuiSFXSources[_currentSourceGui].isPlaying)
		{
			_currentSourceGui++;
			
			if(_currentSourceGui >= _GuiSFXSources.Count)
			{
				_currentSourceGui = 0;
			}
			
			if(_currentSourceGui == startIndex)
			{
				return;
			}
		}
		
		_GuiSFXSources[_currentSourceGui].clip = _guiSfxLookup[soundName];
		_GuiSFXSources[_currentSourceGui].volume = newVolume;
		_GuiSFXSources[_currentSourceGui].Play();
		
		_currentSourceGui++;
		
		if(_currentSourceGui >= _GuiSFXSources.Count)
		{
			_currentSourceGui = 0;
		}
	}
	#endregion	
	#region Hud
	
	public void PlayOneShotSoundHud( string soundName)
	{
		PlayOneShotSoundHud(soundName, true);
	}
	public void PlayOneShotSoundHud( string soundName, bool killOld )
	{
		// HUD playback sets no volume, so it plays at the level last written by the volumeSFX
		// setter.
		if(!_hudSfxLookup.ContainsKey(soundName))
		{
			Debug.Log("CANT FIND SFX : " + soundName);
			return;
		}
		
		if(killOld)
		{
			for(int i = 0; i < _HudSFXSources.Count; i++)
			{
				if((_HudSFXSources[i].clip != null) && (_HudSFXSources[i].clip.name == soundName))
				{
					_HudSFXSources[i].Stop();
				}
			}
		}
		
		int startIndex = _currentSourceHud;
		
		while(_HudSFXSources[_currentSourceHud].isPlaying)
		{
			_currentSourceHud++;
			
			if(_currentSourceHud >= _HudSFXSources.Count)
			{
				_currentSourceHud = 0;
			}
			
			if(_currentSourceHud == startIndex)
			{
				return;
			}
		}
		
		_HudSFXSources[_currentSourceHud].clip = _hudSfxLookup[soundName];
		_HudSFXSources[_currentSourceHud].Play();
		
		_currentSourceHud++;
		
		if(_currentSourceHud >= _HudSFXSources.Count)
		{
			_currentSourceHud = 0;
		}
	}
	#endregion
	
	void Awake()
	{
		Debug.Log("Initialising Sound Manager");
		// Assigned first so Instance exists even if later setup throws; DontDestroyOnLoad keeps
		// the manager and all its child sources across scene loads.
		Instance = this;
		
		DontDestroyOnLoad(this.gameObject);
		
		//Instanciate SFX Audio source array
		for (int i = 0; i < _cNumAudioClips; i++)
		{
			// World sources use linear rolloff from full volume within 4 units down to silence at
			// 50 units from the listener.
			GameObject source = new GameObject("Audio");
			source.AddComponent<AudioSource>();
			source.transform.parent = this.transform;
			source.audio.rolloffMode = AudioRolloffMode.Linear;
			source.audio.maxDistance = 50;
			source.audio.minDistance = 4;
			_SFXSources.Add(source.audio);
			
			GameObject loopSource = new GameObject("LoopingAudio");
			loopSource.AddComponent<AudioSource>();
			loopSource.transform.parent = this.transform;
			loopSource.audio.rolloffMode = AudioRolloffMode.Linear;
			loopSource.audio.maxDistance = 50;
			loopSource.audio.minDistance = 4;
			_SFXLoopingSources.Add(loopSource.audio);
		}
		
		// GUI and HUD pools get one one-shot and one looping source per inspector clip, with no
		// distance settings.
		int guiSfxClipCount = allGuiClips.Length;
		
		for (int i = 0; i < guiSfxClipCount; i++)
		{
			GameObject source = new GameObject("Audio");
			source.AddComponent<AudioSource>();
			source.transform.parent = this.transform;
			source.audio.rolloffMode = AudioRolloffMode.Linear;
			_GuiSFXSources.Add(source.audio);
			
			GameObject loopSource = new GameObject("LoopingAudio");
			loopSource.AddComponent<AudioSource>();
			loopSource.transform.parent = this.transform;
			loopSource.audio.rolloffMode = AudioRolloffMode.Linear;
			_GuiSFXLoopingSources.Add(loopSource.audio);
		}
		
		int hudSfxClipCount = allHudClips.Length;
		
		for (int i = 0; i < hudSfxClipCount; i++)
		{
			GameObject source = new GameObject("Audio");
			source.AddComponent<AudioSource>();
			source.transform.parent = this.transform;
			source.audio.rolloffMode = AudioRolloffMode.Linear;
			_HudSFXSources.Add(source.audio);
			
			GameObject loopSource = new GameObject("LoopingAudio");
			loopSource.AddComponent<AudioSource>();
			loopSource.transform.parent = this.transform;
			loopSource.audio.rolloffMode = AudioRolloffMode.Linear;
			_HudSFXLoopingSources.Add(loopSource.audio);
		}
		
		// Create sourceslookups
		GameObject music = new GameObject("Music");
		// A single child source with default settings carries every music call.
		_MusicSource = music.AddComponent<AudioSource>();
		music.transform.parent = this.transform;
		
		// Only world clips get replay-time and playing-list entries; the world play methods index
		// those dictionaries directly after checking _sfxLookup.
		for(int i = 0; i < allSFXClips.Length; i ++)
		{
			_sfxLookup[allSFXClips[i].name] = allSFXClips[i];
			_sfxLastPlayTime[allSFXClips[i].name] = 0;
			_sfxPlayingList[allSFXClips[i].name] = new List<AudioSource>();
		}
		
		for(int i = 0; i < guiSfxClipCount; i ++)
		{
			_guiSfxLookup[allGuiClips[i].name] = allGuiClips[i];
		}
		
		for(int i = 0; i < hudSfxClipCount; i ++)
		{
			_hudSfxLookup[allHudClips[i].name] = allHudClips[i];
		}
		
		// Runs last because the setters write to every pooled source and the music source: effects
		// start at 0.8 (0.6 on sources) and music at 0.5 (0.25).
		volumeSFX = 0.8f;
		volumeMusic = 0.5f;
	}
	
	/// <summary>
	/// Maps the current mission to a music resource name; unlisted missions are logged and leave
	/// soundtrack null.
	/// </summary>
	public void StartMissionMusic()
	{
		string soundtrack = null;
		
		switch( GlobalInGameData._pCurrentMission )
		{
		case GlobalDefines.MISSION.BONUS_1:
			soundtrack = "mu_bonus_A";
			break;
		case GlobalDefines.MISSION.BONUS_2:
			soundtrack = "mu_bonus_B";
			break;
		case GlobalDefines.MISSION.BONUS_3:
			soundtrack = "mu_bonus_C";
			break;
		case GlobalDefines.MISSION.CORUSCANT_1:
			soundtrack = "mu_L01_landing_pad";
			break;
		case GlobalDefines.MISSION.CORUSCANT_2:
			soundtrack = "mu_L02_landing_pad2";
			break;
		case GlobalDefines.MISSION.CORUSCANT_3:
			soundtrack = "mu_L03_jedi_temple_roof";
			break;
		case GlobalDefines.MISSION.CORUSCANT_4:
			soundtrack = "mu_L04_jedi_temple_vault";
			break;
		case GlobalDefines.MISSION.TATOOINE_1:
			soundtrack = "mu_L05_desert";
			break;
		case GlobalDefines.MISSION.TATOOINE_2:
			soundtrack = "mu_L06_desert_to_junk_shop";
			break;
		case GlobalDefines.MISSION.TATOOINE_3:
			soundtrack = "mu_L07_desert_to_jabbas_palace";
			break;
		case GlobalDefines.MISSION.TATOOINE_4:
			soundtrack = "mu_L08_rancor_pit";
			break;
		case GlobalDefines.MISSION.GEONOSIS_1:
			soundtrack = "mu_L09_rocky_desert";
			break;
		case GlobalDefines.MISSION.GEONOSIS_2:
			soundtrack = "mu_L10_area_passages";
			break;
		case GlobalDefines.MISSION.GEONOSIS_3:
			soundtrack = "mu_L11_arena_battle";
			break;
		case GlobalDefines.MISSION.CORUSCANT2_1:
			soundtrack = "mu_L12_space_battle";
			break;
		case GlobalDefines.MISSION.CORUSCANT2_2:
			soundtrack = "mu_L13_capital_ship";
			break;
		case GlobalDefines.MISSION.CORUSCANT2_3:
			soundtrack = "mu_L14_space_escort";
			break;
		case GlobalDefines.MISSION.CORUSCANT2_4:
			soundtrack = "mu_L15_jedi_temple_battle";
			break;
		case GlobalDefines.MISSION.BONUS_4:
			soundtrack = "mu_bonus_D";
			break;
		case GlobalDefines.MISSION.BONUS_5:
			soundtrack = "mu_bonus_E";
			break;
		default:
			soundtrack = null;
			Debug.Log(" NO MUSIC FOR THIS LEVEL" );
			break;
		}
		
		// With music playing, the new track replaces it at once; otherwise the false restart flag
		// has no effect, since nothing is playing.
		if(CurrentMusicPlaying)
		{
			FadeMusicOutAndPlay( soundtrack );
		}
		else
		{
			PlayMusic( soundtrack, false );
		}
	}

}
