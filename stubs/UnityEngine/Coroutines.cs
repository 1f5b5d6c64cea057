// Stand-in for the Unity 4 engine, not Unity: coroutines and what they can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class YieldInstruction { }

	public partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _method;
		internal bool _stopped, _finished;
		internal int _kind, _frame;
		internal float _until;
		internal object _waitOn;
		public Coroutine() { }
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	public partial class AsyncOperation : YieldInstruction
	{
		internal bool _isDone;
		internal Action _onDone;
		public bool isDone { get { return _isDone; } }
		/// <summary>
		/// Progress only jumps from 0 to 1, and allowSceneActivation is only stored: setting it to
		/// false does not hold the operation back, while in Unity progress moves in steps and a
		/// scene load with activation off stops at 0.9 and is never done.
		/// </summary>
		public float progress { get { return _isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; }
		public AsyncOperation() { allowSceneActivation = true; }
	}

	/// Runs coroutines: the first step at once in StartCoroutine, the rest from the frame loop.
	internal static class Coroutines
	{
		const int _cNextFrame = 0, _cSeconds = 1, _cEndOfFrame = 2, _cCoroutine = 3, _cAsync = 4, _cWWW = 5;
		static readonly List<Coroutine> _running = new List<Coroutine>();
		static int _endOfFramePhase;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null || owner == null) return null;
			if (!owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co._owner = owner;
			co._routine = routine;
			co._method = method;
			_running.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co._stopped)
			{
				bool more;
				try { more = co._routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (co._stopped) return;
				if (!more)
				{
					Finish(co);
					return;
				}
				object y = co._routine.Current;
				co._frame = Time.frameCount;
				co._waitOn = y;
				if (y is WaitForSeconds)
				{
					co._kind = _cSeconds;
					co._until = Time.time + ((WaitForSeconds)y)._seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					co._kind = _cEndOfFrame;
					co._frame = _endOfFramePhase;
				}
				else if (y is Coroutine) co._kind = _cCoroutine;
				else if (y is IEnumerator)
				{
					Coroutine child = Start(co._owner, (IEnumerator)y, null);
					if (child == null || co._stopped) return;
					if (child._finished) continue;
					co._kind = _cCoroutine;
					co._waitOn = child;
				}
				else if (y is AsyncOperation) co._kind = _cAsync;
				else if (y is WWW) co._kind = _cWWW;
				else co._kind = _cNextFrame;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co._finished = co._stopped = true;
			_running.Remove(co);
			foreach (Coroutine parent in _running.ToArray())
			{
				if (!parent._stopped && parent._kind == _cCoroutine && parent._waitOn == co) Step(parent);
			}
		}

		static bool Ready(Coroutine co)
		{
			switch (co._kind)
			{
				case _cNextFrame: return Time.frameCount > co._frame;
				case _cSeconds: return Time.frameCount > co._frame && Time.time >= co._until;
				case _cCoroutine: return ((Coroutine)co._waitOn)._finished;
				case _cAsync: return ((AsyncOperation)co._waitOn).isDone;
				case _cWWW: return ((WWW)co._waitOn).isDone;
			}
			return false;
		}

		static bool Alive(Coroutine co)
		{
			if (co._stopped) return false;
			if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy)
			{
				Stop(co);
				return false;
			}
			return true;
		}

		static void Stop(Coroutine co)
		{
			co._stopped = true;
			_running.Remove(co);
		}

		/// The step after Update: everything waiting on a frame, on time, on another coroutine or on a load.
		internal static void Run()
		{
			foreach (Coroutine co in _running.ToArray())
			{
				if (co._kind != _cEndOfFrame && Alive(co) && Ready(co)) Step(co);
			}
		}

		/// After LateUpdate and OnGUI: what waits for the end of the frame.
		internal static void EndOfFrame()
		{
			_endOfFramePhase++;
			foreach (Coroutine co in _running.ToArray())
			{
				if (co._kind == _cEndOfFrame && co._frame < _endOfFramePhase && Alive(co)) Step(co);
			}
		}

		/// Stops the owner's coroutines (all, or those started by that method name).
		internal static void StopAll(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in _running.ToArray())
			{
				if (co._owner == (object)owner && (method == null || co._method == method)) Stop(co);
			}
		}

		internal static void Reset()
		{
			foreach (Coroutine co in _running) co._stopped = true;
			_running.Clear();
			_endOfFramePhase = 0;
		}
	}
}
