// Stand-in for the Unity 4 engine, not Unity: Application (a standalone release player), Debug, Time, Screen, SystemInfo.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }
	public enum ThreadPriority { BelowNormal = 1 }
	public enum SystemLanguage
	{
		Chinese = 6, Czech = 7, Danish = 8, Dutch = 9, Finnish = 13, French = 14, German = 15, Hungarian = 18,
		Italian = 21, Japanese = 22, Korean = 23, Norwegian = 26, Polish = 27, Russian = 30, Spanish = 34,
		Swedish = 35
	}

	public sealed partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly List<string> _levels = new List<string>();
		static readonly List<AsyncOperation> _pending = new List<AsyncOperation>();
		internal static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		internal static LogCallback _logCallback;
		static string _loadedLevelName = "";

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		public static bool runInBackground { get; set; }
		public static string absoluteURL { get { return ""; } }
		static int _targetFrameRate = -1;
		public static int targetFrameRate { get { return _targetFrameRate; } set { _targetFrameRate = value; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static string loadedLevelName { get { return _loadedLevelName; } }

		/// <summary>
		/// Only sets StandIn.quitRequested; Unity's Quit shuts the player down.
		/// </summary>
		public static void Quit() { StandIn.quitRequested = true; }

		#region Levels
		public static void LoadLevel(string name) { Load(name, -1, false); }
		public static void LoadLevelAdditive(string name) { Load(name, -1, true); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, -1, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Load(levelName, -1, true); }

		/// Scenes are not written: a load completes at the end of the frame, an additive one adding only what
		/// StandIn.RegisterScene built for the name; a single load first destroys every object not kept by
		/// DontDestroyOnLoad (or DontSave).
		static AsyncOperation Load(string name, int index, bool additive)
		{
			if (name != null)
			{
				index = _levels.IndexOf(name);
				if (index < 0) { _levels.Add(name); index = _levels.Count - 1; }
			}
			else name = index >= 0 && index < _levels.Count ? _levels[index] : "Level" + index;
			AsyncOperation op = new AsyncOperation();
			op._onDone = delegate
			{
				if (additive)
				{
					if (_scenes.TryGetValue(name, out Action scene)) scene();
					return;
				}
				foreach (GameObject go in World._objects.ToArray())
				{
					if (!go._destroyed && go._transform._parent == null && !go._dontDestroy && (go.hideFlags & HideFlags.DontSave) == 0) World.DestroyNow(go);
				}
				_loadedLevelName = name;
				foreach (MonoBehaviour mb in World._behaviours.ToArray())
				{
					if (!mb._destroyed && mb._gameObject.activeInHierarchy) World.Call(mb, "OnLevelWasLoaded", index);
				}
			};
			_pending.Add(op);
			return op;
		}

		/// Completes the loads and other operations asked for before this point (end of the frame).
		internal static void CompletePending()
		{
			AsyncOperation[] ops = _pending.ToArray();
			_pending.Clear();
			foreach (AsyncOperation op in ops)
			{
				if (op._onDone != null) op._onDone();
				op._isDone = true;
			}
		}

		internal static void AddPending(AsyncOperation op) { _pending.Add(op); }
		#endregion

		/// <summary>
		/// Prints the address to the console instead of opening it in a browser as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			// Prints the call to the console; in Unity it calls a JavaScript function on the web
			// player's page.
			Console.WriteLine("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		}
		public static void RegisterLogCallback(LogCallback handler) { _logCallback = handler; }

		internal static void Reset()
		{
			_pending.Clear();
			_levels.Clear();
			_scenes.Clear();
			_loadedLevelName = "";
			_logCallback = null;
			runInBackground = false;
			targetFrameRate = -1;
		}
	}

	public sealed partial class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Write(message, LogType.Log, ""); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, ""); }
		public static void LogError(object message) { Write(message, LogType.Error, ""); }
		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		}
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Break() { }

		static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			Console.WriteLine(prefix + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
			Application.LogCallback callback = Application._logCallback;
			if (callback != null) callback(text, stackTrace, type);
		}
	}

	public sealed partial class Time
	{
		internal static float _time, _deltaTime, _realtime, _fixedTime;
		internal static int _frameCount;
		internal static bool _inFixedStep;
		static float _timeScale = 1f, _fixedDeltaTime = 0.02f;

		public static float time { get { return _inFixedStep ? _fixedTime : _time; } }
		public static float deltaTime { get { return _inFixedStep ? _fixedDeltaTime : _deltaTime; } }
		public static float fixedDeltaTime { get { return _fixedDeltaTime; } set { _fixedDeltaTime = Mathf.Max(value, 0.0001f); } }
		public static float timeScale
		{
			get { return _timeScale; }
			set
			{
				if (value < 0f) Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
				else _timeScale = Mathf.Min(value, 100f);
			}
		}
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static int frameCount { get { return _frameCount; } }

		/// Starts a frame of `seconds` real time.
		internal static void Advance(float seconds)
		{
			_frameCount++;
			_realtime += seconds;
			_deltaTime = seconds * _timeScale;
			_time += _deltaTime;
		}

		internal static void Reset()
		{
			_time = _deltaTime = _realtime = _fixedTime = 0f;
			_frameCount = 0;
			_inFixedStep = false;
			_timeScale = 1f;
			_fixedDeltaTime = 0.02f;
		}
	}

	public sealed partial class Screen
	{
		/// <summary>
		/// A fixed size that changes only through SetResolution, unlike Unity, which reports the
		/// real window or screen.
		/// </summary>
		internal static int _width = 1024, _height = 768;
		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		/// <summary>
		/// The refresh rate is always 60 here; Unity reports the display's rate.
		/// </summary>
		public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = _width; r.height = _height; r.refreshRate = 60; return r; } }
		/// <summary>
		/// Lists only the current size; Unity lists the display's supported modes.
		/// </summary>
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static bool fullScreen { get; set; }
		/// <summary>
		/// Only stores the size (at least 1 by 1) and the flag; Unity's also changes the window or
		/// display mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			_width = Math.Max(1, width);
			_height = Math.Max(1, height);
			fullScreen = fullscreen;
		}
		internal static void Reset() { SetResolution(1024, 768, false); }
	}

	public partial struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public sealed partial class SystemInfo
	{
		/// <summary>
		/// Derived from the memory the .NET garbage collector may use, in megabytes, rather than
		/// the physical memory Unity reports.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public sealed partial class Handheld
	{
		/// No movies here: returns at once, nothing played.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
	}
}
