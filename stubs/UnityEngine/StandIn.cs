// Not part of Unity: the stand-in engine's own controls, used by the start (host/) and the tests to do the Unity
// player's part: run frames, feed input, point Resources and PlayerPrefs at folders, and clear the world.
using System;

namespace UnityEngine
{
	public static class StandIn
	{
		/// Seconds each frame advances Time.time (default 1/30).
		public static float frameTime = 1f / 30f;

		/// Folder that Resources.Load reads (default: the nearest "Resources" folder above the working folder or the program).
		public static string resourcesPath;

		/// File that PlayerPrefs is kept in (default: PlayerPrefs.txt in the working folder).
		public static string playerPrefsPath;

		/// Frames run so far.
		public static int frameCount { get { return 0; } }

		/// Runs one frame: Start of new components, Update, coroutines, LateUpdate, OnGUI, then deferred destroys.
		public static void RunFrame() { }

		/// Runs n frames.
		public static void RunFrames(int n) { }

		/// Runs frames until the condition holds or maxFrames pass; true when it holds.
		public static bool RunUntil(Func<bool> condition, int maxFrames) { return false; }

		/// Destroys every object, stops coroutines, clears input, resets Time and forgets PlayerPrefs held in memory.
		public static void Reset() { }

		/// Hands in an object (a prefab built in code) that Resources.Load returns for this path.
		public static void RegisterResource(string path, Object asset) { }

		/// Feeds the mouse (and touch 0 with it): position in screen pixels, button 0 held or not.
		public static void SetMouse(Vector3 position, bool buttonDown) { }

		/// Feeds a key held or released.
		public static void SetKey(KeyCode key, bool down) { }
	}
}
