// Stand-in for the Unity 4 engine, not Unity: audio keeps its play state in time; nothing is heard.
namespace UnityEngine
{
	public enum AudioRolloffMode { Linear = 1 }

	public sealed partial class AudioClip : Object
	{
		internal float _length;
		public float length { get { return _length; } }
		public int frequency { get; private set; }
		public int channels { get; private set; }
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

	/// Playing lasts the clip's length divided by the pitch in real time (looping: until stopped).
	public sealed partial class AudioSource : Behaviour
	{
		bool _playing;
		float _startedAt;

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
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public bool isPlaying
		{
			get
			{
				if (!_enabled || _gameObject == null || !_gameObject.activeInHierarchy) return false;
				if (!_playing || clip == null) return false;
				return loop || Played < clip.length;
			}
		}
		/// Seconds of the clip played: the real time since the start at the pitch while playing.
		float Played { get { return _playing ? (Time.realtimeSinceStartup - _startedAt) * Mathf.Abs(pitch) : 0f; } }

		public void Play()
		{
			_playing = true;
			_startedAt = Time.realtimeSinceStartup;
		}
		public void Stop()
		{
			_playing = false;
		}
	}

	public sealed partial class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		internal static void Reset() { pause = false; }
	}
}
