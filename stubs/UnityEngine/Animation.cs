// Stand-in for the Unity 4 engine, not Unity: Animator keeps its parameters and a named state; legacy Animation keeps clip states.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public partial class RuntimeAnimatorController : Object { }

	public partial struct AnimatorStateInfo
	{
		internal string _tag;
		internal float _normalizedTime;
		public float normalizedTime { get { return _normalizedTime; } }
		/// <summary>
		/// Compares with the state name the last Play gave, not with a tag set on a state in a
		/// controller as Unity does.
		/// </summary>
		public bool IsTag(string tag) { return _tag == tag; }
	}

	/// There are no transitions here: no transition has a name.
	public partial struct AnimatorTransitionInfo
	{
		public bool IsUserName(string name) { return false; }
	}

	/// Without a controller's graph, a state is what the last Play named (default tagged "Move");
	/// each state lasts one second; there are no transitions.
	public partial class Animator : Behaviour
	{
		readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
		string _state = "Move";
		float _elapsed, _since;

		public Animator() { _since = Time.time; }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		/// <summary>
		/// Always one layer here, whatever the controller holds; Unity counts the controller's
		/// layers.
		/// </summary>
		public int layerCount { get { return 1; } }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : null; }
		/// <summary>
		/// Ignores the weight; Unity sets the layer's blend weight.
		/// </summary>
		public void SetLayerWeight(int layerIndex, float weight) { }

		#region Parameters
		public void SetFloat(string name, float value) { _parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public void SetInteger(string name, int value) { _parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		T Get<T>(string name)
		{
			object v;
			return _parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}
		#endregion

		#region States
		/// Seconds into the current state (a state lasts one second).
		float Elapsed { get { return _elapsed + (Time.time - _since); } }
		void Enter(string state)
		{
			_state = state;
			_elapsed = 0f;
			_since = Time.time;
		}
		/// <summary>
		/// The layer argument is ignored; Unity looks the state up on that layer.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			Enter(stateName);
			_elapsed = normalizedTime;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info._tag = _state;
			info._normalizedTime = Elapsed;
			return info;
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }
		#endregion

		public static int StringToHash(string name)
		{
			if (name == null) return 0;
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}
	}

	public sealed partial class AnimationClip : Object
	{
		public AnimationClip() { length = 1f; name = ""; }
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed partial class AnimationState
	{
		internal float _start;
		internal bool _playing;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
		public float time { get { return _playing ? (Time.time - _start) * speed : 0f; } set { _start = Time.time - value / Mathf.Max(speed, 1e-6f); } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		internal bool isPlaying { get { return _playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); } }
		internal void Start() { _playing = true; _start = Time.time; }
	}

	/// Legacy animation: clips play for their length in Time (looping ones until stopped); nothing moves.
	public sealed partial class Animation : Behaviour, IEnumerable
	{
		AnimationClip[] _clips = new AnimationClip[0];
		string[] _clipNames = new string[0];
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			int n = Array.IndexOf(_clipNames, newName);
			if (n < 0)
			{
				Array.Resize(ref _clips, _clips.Length + 1);
				Array.Resize(ref _clipNames, _clipNames.Length + 1);
				n = _clips.Length - 1;
			}
			_clips[n] = clip;
			_clipNames[n] = newName;
			_states.Remove(newName);
			if (this.clip == null) this.clip = clip;
		}
		public AnimationState this[string name] { get { return State(name); } }
		AnimationState State(string name)
		{
			AnimationState s;
			if (name == null) return null;
			if (_states.TryGetValue(name, out s)) return s;
			int n = Array.IndexOf(_clipNames, name);
			AnimationClip c = n >= 0 ? _clips[n] : clip != null && clip.name == name ? clip : null;
			if (c == null) return null;
			s = new AnimationState();
			s.name = name;
			s.clip = c;
			s.speed = 1f;
			s.weight = 1f;
			s.wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode;
			_states[name] = s;
			return s;
		}
		string DefaultName { get { return clip == null ? null : Array.IndexOf(_clips, clip) >= 0 ? _clipNames[Array.IndexOf(_clips, clip)] : clip.name; } }

		public bool Play() { return Play(DefaultName); }
		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			if (s == null) return false;
			foreach (AnimationState other in _states.Values) other._playing = false;
			s.Start();
			return true;
		}
		public void Stop() { foreach (AnimationState s in _states.Values) s._playing = false; }
		public void Rewind() { foreach (AnimationState s in _states.Values) s.time = 0f; }
		public bool IsPlaying(string name) { AnimationState s = State(name); return s != null && s.isPlaying; }
		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in _states.Values) if (s.isPlaying) return true;
				return false;
			}
		}
		public IEnumerator GetEnumerator()
		{
			List<AnimationState> list = new List<AnimationState>();
			foreach (string n in _clipNames) list.Add(State(n));
			if (clip != null && Array.IndexOf(_clips, clip) < 0) list.Add(State(clip.name));
			return list.GetEnumerator();
		}
	}
}
