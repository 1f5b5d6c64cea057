// Stand-in for the Unity engine, not Unity: the stand-in's own controls (no Unity name), for the start and the tests.
using System;
using System.IO;

namespace UnityEngine
{
	/// Does the Unity player's part for the start (host/) and the tests: runs frames, feeds input, points Resources and
	/// PlayerPrefs at folders, and clears the world.
	public static class StandIn
	{
		/// Seconds each frame advances Time.time (default 1/30).
		public static float frameTime = 1f / 30f;

		/// Folder that Resources.Load reads (default: the nearest "Resources" folder above the working folder or the program).
		public static string resourcesPath;

		/// File that PlayerPrefs is kept in (default: PlayerPrefs.txt in the working folder).
		public static string playerPrefsPath;

		/// Set by Application.Quit: the start reads it and ends the program.
		public static bool quitRequested;

		internal static bool _inFrame;
		static bool _quitSent;

		/// Runs one frame: destroys asked for between frames, Start of new components, FixedUpdate, Update, coroutines, NavMeshAgents, triggers, LateUpdate,
		/// OnPreRender/OnPostRender of cameras, OnGUI, end-of-frame coroutines, deferred destroys, level loads.
		public static void RunFrame()
		{
			if (_inFrame) throw new InvalidOperationException("StandIn.RunFrame called inside a frame");
			_inFrame = true;
			try
			{
				World.FlushDestroys(false);
				Time.Advance(frameTime);
				Pass(null);
				FixedSteps();
				Pass("Update");
				Coroutines.Run();
				NavMeshAgent.StepAll();
				Physics.StepTriggers();
				Pass("LateUpdate");
				Camera.RenderAll();
				Pass("OnGUI");
				Coroutines.EndOfFrame();
				World.FlushDestroys(false);
				Application.CompletePending();
				if (quitRequested && !_quitSent)
				{
					_quitSent = true;
					foreach (MonoBehaviour mb in World._behaviours.ToArray())
					{
						if (!mb._destroyed) World.Call(mb, "OnApplicationQuit", null);
					}
				}
			}
			finally
			{
				_inFrame = false;
				Input.EndFrame();
			}
		}

		/// Calls a per-frame message on every enabled script of an active object, running Start first where it has not run;
		/// with no message, only the pending Starts.
		static void Pass(string message)
		{
			foreach (MonoBehaviour mb in World._behaviours.ToArray())
			{
				if (mb._destroyed || !mb._awoken || !mb._enabled || !mb._gameObject.activeInHierarchy) continue;
				if (!mb._started)
				{
					mb._started = true;
					World.Call(mb, "Start", null);
					if (mb._destroyed || !mb._enabled || !mb._gameObject.activeInHierarchy) continue;
				}
				if (message != null) World.Call(mb, message, null);
			}
		}

		/// FixedUpdate once per fixedDeltaTime of game time that passed (none while timeScale is 0).
		static void FixedSteps()
		{
			for (int n = 0; n < 10 && Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-5f; n++)
			{
				Time._fixedTime += Time.fixedDeltaTime;
				Time._inFixedStep = true;
				try { Pass("FixedUpdate"); }
				finally { Time._inFixedStep = false; }
			}
			if (Time._fixedTime + Time.fixedDeltaTime <= Time._time) Time._fixedTime = Time._time;
		}

		/// Runs n frames.
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) RunFrame();
		}

		/// Runs frames until the condition holds or maxFrames pass; true when it holds.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}

		/// Destroys every object (DontDestroyOnLoad ones and registered resources too), stops coroutines, clears input,
		/// resets Time, Screen and Application, and forgets PlayerPrefs held in memory (the file stays).
		public static void Reset()
		{
			Coroutines.Reset();
			World.DestroyAll();
			Resources.Reset();
			World.DestroyAll();
			Coroutines.Reset();
			Physics.Reset();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Screen.Reset();
			AudioListener.Reset();
			GUI.Reset();
			PlayerPrefs.Forget();
			RenderTexture.active = null;
			LightmapSettings.lightmaps = null;
			quitRequested = _quitSent = false;
		}

		/// Hands in an object (a prefab built in code) that Resources.Load returns for this path. A GameObject (or the
		/// GameObject of a component) leaves the scene as an asset: no frames reach it and nothing finds it; Instantiate
		/// makes live copies. Build it inactive to keep its own Awake from running, then SetActive(true) once registered.
		public static void RegisterResource(string path, Object asset)
		{
			Resources._registered[path] = asset;
			GameObject go = World.GameObjectOf(asset);
			if (go == null) return;
			if (go._transform._parent != null) go._transform.SetParent(null, true);
			World.SetAsset(go, true, go.activeInHierarchy);
		}

		/// Hands in a scene built in code: a load of this level name builds its objects when the load completes.
		public static void RegisterScene(string levelName, Action build) { Application._scenes[levelName] = build; }

		/// Feeds the mouse (and touch 0 with it): position in screen pixels, button 0 held or not.
		public static void SetMouse(Vector3 position, bool buttonDown) { Input.SetMouse(position, buttonDown); }

		/// Feeds a key held or released.
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }

		#region Paths
		internal static string ResourcesFolder
		{
			get
			{
				if (resourcesPath == null) resourcesPath = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory);
				return resourcesPath;
			}
		}

		static string FindResources(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				if (File.Exists(Path.Combine(d.FullName, "Resources", "root.xml"))) return Path.Combine(d.FullName, "Resources");
			}
			return null;
		}

		internal static string PlayerPrefsFile
		{
			get { return playerPrefsPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt"); }
		}
		#endregion
	}
}
