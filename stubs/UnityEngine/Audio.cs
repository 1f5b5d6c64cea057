// Stand-in for the Unity 4 engine, not Unity: audio keeps its play state in time; nothing is heard.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed partial class AudioClip : Object
	{
		internal float _length;
		public float length { get { return _length; } }
		public int samples { get { return (int)(_length * frequency); } }
		public int frequency { get; private set; }
		public int channels { get; private set; }
		public bool isReadyToPlay { get { return true; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.channels = channels;
			c.frequency = frequency;
			c._length = frequency > 0 ? lengthSamples / (float)frequency : 0f;
			return c;
		}
	}

	/// Playing lasts the clip's length divided by the pitch in real time (looping: until stopped); paused time does not count.
	public sealed partial class AudioSource : Behaviour
	{
		bool _playing, _paused;
		float _startedAt, _offset, _oneShotsEnd = -1f;

		public AudioSource()
		{
			volume = 1f;
			pitch = 1f;
			minDistance = 1f;
			maxDistance = 500f;
			playOnAwake = true;
		}

		public float volume { get; set; }
		public float pitch { get; set; }
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public float panLevel { get; set; }
		public int priority { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public float time
		{
			get
			{
				float t = Played, len = clip == null ? 0f : clip.length;
				return loop && len > 0f ? Mathf.Repeat(t, len) : Mathf.Min(t, len);
			}
			set
			{
				_offset = value;
				_startedAt = Time.realtimeSinceStartup;
			}
		}
		public bool isPlaying
		{
			get
			{
				if (!_enabled || _gameObject == null || !_gameObject.activeInHierarchy) return false;
				if (_oneShotsEnd > Time.realtimeSinceStartup) return true;
				if (!_playing || _paused || clip == null) return false;
				return loop || Played < clip.length;
			}
		}
		/// Seconds of the clip played: the offset, plus the real time since the start at the pitch while playing unpaused.
		float Played { get { return _offset + (_playing && !_paused ? (Time.realtimeSinceStartup - _startedAt) * Mathf.Abs(pitch) : 0f); } }

		public void Play()
		{
			_playing = true;
			_paused = false;
			_offset = 0f;
			_startedAt = Time.realtimeSinceStartup;
		}
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			_oneShotsEnd = Mathf.Max(_oneShotsEnd, Time.realtimeSinceStartup + clip.length / Mathf.Max(Mathf.Abs(pitch), 1e-6f));
		}
		public void Stop()
		{
			_playing = _paused = false;
			_offset = 0f;
			_oneShotsEnd = -1f;
		}
		public void Pause()
		{
			if (!_playing || _paused) return;
			_offset = Played;
			_paused = true;
		}
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public sealed partial class AudioListener : Behaviour
	{
		static float _volume = 1f;
		public static float volume { get { return _volume; } set { _volume = value; } }
		public static bool pause { get; set; }
		internal static void Reset() { _volume = 1f; pause = false; }
	}
}
