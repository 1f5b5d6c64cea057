// Stand-in for the Unity 4 engine, not Unity: Input fed by StandIn (mouse, touch 0 following the mouse, keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323
	}

	public partial struct Touch
	{
		internal Vector2 _position, _deltaPosition;
		internal TouchPhase _phase;
		public int fingerId { get { return 0; } }
		public Vector2 position { get { return _position; } }
		public TouchPhase phase { get { return _phase; } }
	}

	public sealed partial class Input
	{
		static Vector3 _mouse, _mouseAtFrameStart;
		static bool _button;
		static int _downFrame = -1, _upFrame = -1;
		static readonly Dictionary<KeyCode, int[]> _keys = new Dictionary<KeyCode, int[]>();	// {held, down frame}

		/// The frame a change made now shows in: the next one to run.
		static int EdgeFrame { get { return Time.frameCount + 1; } }
		/// The frame a query answers for: the running one, or between frames the next one.
		static int QueryFrame { get { return StandIn._inFrame ? Time.frameCount : Time.frameCount + 1; } }

		#region Mouse and touch
		public static Vector3 mousePosition { get { return _mouse; } }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read as up, though Unity reports the
		/// right and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _button; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _downFrame == QueryFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _upFrame == QueryFrame; }
		/// <summary>
		/// Touch 0 mirrors mouse button 0 here, so a mouse press shows as a touch with fingerId 0;
		/// Unity reports no touches for a mouse.
		/// </summary>
		public static Touch[] touches
		{
			get
			{
				int f = QueryFrame;
				if (!_button && _upFrame != f && _downFrame != f) return new Touch[0];
				Touch t = new Touch();
				t._position = _mouse;
				t._deltaPosition = _downFrame == f ? Vector2.zero : (Vector2)(_mouse - _mouseAtFrameStart);
				if (_upFrame == f) t._phase = TouchPhase.Ended;
				else if (_downFrame == f) t._phase = TouchPhase.Began;
				else t._phase = t._deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				return new[] { t };
			}
		}
		#endregion

		#region Keys and axes
		public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 ? _button : State(key)[0] != 0; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? GetMouseButtonDown(0) : State(key)[1] == QueryFrame; }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		/// Nothing feeds axes: every axis is 0.
		public static float GetAxis(string axisName) { return 0f; }

		/// Unity's key names: "a", "1", "space", "return", "escape", "up", "left shift" ...
		static KeyCode KeyFromName(string name)
		{
			string n = name.ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			switch (n)
			{
				case "space": return KeyCode.Space;
				case "return": case "enter": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "delete": return KeyCode.Delete;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
				case "mouse 0": return KeyCode.Mouse0;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
		#endregion

		#region Feeding (StandIn)
		internal static void SetMouse(Vector3 position, bool down)
		{
			_mouse = new Vector3(position.x, position.y, 0f);
			if (down == _button) return;
			_button = down;
			if (down) _downFrame = EdgeFrame;
			else _upFrame = EdgeFrame;
		}

		internal static void SetKey(KeyCode key, bool down)
		{
			int[] s = State(key);
			if ((s[0] != 0) == down) return;
			s[0] = down ? 1 : 0;
			if (down) s[1] = EdgeFrame;
		}

		static int[] State(KeyCode key)
		{
			int[] s;
			if (!_keys.TryGetValue(key, out s)) _keys[key] = s = new[] { 0, -1 };
			return s;
		}

		/// End of a frame: the mouse position the next frame's touch motion is measured from.
		internal static void EndFrame() { _mouseAtFrameStart = _mouse; }

		internal static void Reset()
		{
			_mouse = _mouseAtFrameStart = Vector3.zero;
			_button = false;
			_downFrame = _upFrame = -1;
			_keys.Clear();
		}
		#endregion
	}
}
