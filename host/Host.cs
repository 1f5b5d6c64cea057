using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DeepThought;
using UnityEngine;

/// <summary>
/// Does the Unity player's part and no more: loads the main scene (its objects built here from plain data and the
/// screens from the view file), runs the frame loop through the stand-in, and takes the player's typed input:
/// "press &lt;element&gt;" presses and releases the named element of the current screen, "frames &lt;n&gt;" runs frames,
/// "quit" ends. After each command it prints the current location and the texts of the screen's active elements.
/// </summary>
public static class Host
{
	#region Scene data
	const string _cViewFile = "Screens";
	const string _cFontName = "Default";
	const int _cStartFrames = 300;
	// frames after a press for the screen to settle (a screen takes no press in its first 0.1 s)
	const int _cSettleFrames = 5;

	static readonly string[] _cGuiClips = { "gu_hover_over", "gu_select_01", "gu_select_02", "gu_back_01", "gu_code_01", "gu_carousel_planet", "gu_select_jedi", "gu_select_sith" };
	/// the sound effects the scripts play by name, and the generator's loop that a level's AttachLoopingSound names
	public static readonly string[] _cSfxClips = { "ob_buildpoint_loop", "ob_generator_loop", "ob_stud_collect_01", "ob_stud_collect_04", "ob_stud_collect_05",
		"Lightsaber_ClashShort", "Lightsaber_AbsorbShort", "ch_rancor_roar" };
	static readonly string[] _cHudClips = { "hu_mission_complete", "hu_mission_fail", "hu_open", "hu_tip_appear", "hu_tip_click", "hu_unit_open", "hu_unit_plus", "hu_unit_minus", "hu_unit_close" };
	#endregion

	#region Properties
	public static string CurrentLocation
	{
		get { return Facades<FlowFacade>.Instance != null ? Facades<FlowFacade>.Instance.CurrentLocation : null; }
	}
	#endregion

	#region Public
	/// Loads the main scene: a DeepThoughtRef whose DeepThought prefab (DeepThoughtBehaviour, XMLLoaderBehaviour,
	/// GameApplicationBinder, GameSceneInitialise, FlowLoader) instantiates the screens and the singletons from its
	/// prefab lists; then runs frames until the flow has entered its start location.
	public static void LoadMainScene()
	{
		GameObject fontGo = Asset(new GameObject(_cFontName));
		FontPack font = fontGo.AddComponent<FontPack>();
		font.fontsets = new[] { new FontSet { name = _cFontName, font = Resources.Load("Fonts/" + _cFontName) as TextAsset } };
		Register("Fonts/" + _cFontName + "Pack", fontGo);

		// the screens come first among the launch prefabs, so each has started before the scene initialises the flow
		List<GameObject> launch = ScreenViewLoader.LoadScreens(_cViewFile, font);

		GameObject sound = Asset(new GameObject("SoundManager"));
		SoundManager soundManager = sound.AddComponent<SoundManager>();
		soundManager.allSFXClips = Clips(_cSfxClips);
		soundManager.allGuiClips = Clips(_cGuiClips);
		soundManager.allHudClips = Clips(_cHudClips);
		launch.Add(Register("SoundManager", sound));

		GameObject external = Asset(new GameObject("ExternalMessageHandler"));
		external.AddComponent<WebViewObject>();
		external.AddComponent<ExternalMessageHandler>();
		launch.Add(Register("ExternalMessageHandler", external));

		GameObject core = Asset(new GameObject(GlobalDefines.GameDefines._cNameScriptCoreController));
		core.AddComponent<ScriptCoreController>();
		GameObject pool = Asset(new GameObject("PrefabPool"));
		pool.AddComponent<PrefabPool>();

		GameObject deepThought = Asset(new GameObject("DeepThought"));
		deepThought.AddComponent<XMLLoaderBehaviour>();
		deepThought.AddComponent<GameApplicationBinder>().fonts = new[] { font };
		deepThought.AddComponent<GameSceneInitialise>();
		deepThought.AddComponent<FlowLoader>();
		DeepThoughtBehaviour behaviour = deepThought.AddComponent<DeepThoughtBehaviour>();
		behaviour.rootXml = Resources.Load("root") as TextAsset;
		behaviour.launchPrefabs = launch.ToArray();
		behaviour.delayedInitialisationPrefabs = new[] { Register("ScriptCoreController", core), Register("PrefabPool", pool) };
		Register("DeepThought", deepThought);

		GameObject scene = new GameObject("DeepThoughtRef");
		scene.SetActive(false);
		scene.AddComponent<DeepThoughtRef>().deepThoughtPrefab = deepThought;
		scene.SetActive(true);

		StandIn.RunUntil(() => CurrentLocation != null, _cStartFrames);
	}

	/// Presses and releases the named element of the current screen as a touch would (at the centre of its screen
	/// bounds, a frame down, a frame up), then lets the screen settle. False when the screen has no such element.
	public static bool Press(string name)
	{
		// a dialog on screen takes presses on its buttons alone
		if (EtceteraAndroid.alertButtons != null)
		{
			if (!EtceteraAndroid.pressAlertButton(name))
			{
				return false;
			}
			StandIn.RunFrames(_cSettleFrames);
			return true;
		}
		GUIEd_Object element = Find(name);
		if (element == null)
		{
			return false;
		}
		Rect bounds = element._object.screenBounds;
		Vector3 position = new Vector3(bounds.center.x, Facades<GUILayoutFacade>.Instance.ScreenHeight - bounds.center.y, 0f);
		StandIn.SetMouse(position, true);
		StandIn.RunFrame();
		StandIn.SetMouse(position, false);
		StandIn.RunFrame();
		StandIn.RunFrames(_cSettleFrames);
		return true;
	}

	/// Holds the key down for a frame, lets it go, then lets the game settle.
	public static void Key(KeyCode key)
	{
		StandIn.SetKey(key, true);
		StandIn.RunFrame();
		StandIn.SetKey(key, false);
		StandIn.RunFrames(_cSettleFrames);
	}

	/// The current location and, one a line, its screen's active elements: buttons as [name], then the text shown.
	public static string Describe()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("Location: ").Append(CurrentLocation ?? "none").Append('\n');
		GameObject screen = Screen(CurrentLocation);
		if (screen == null)
		{
			return sb.ToString();
		}
		foreach (GUIEd_Object element in screen.GetComponentsInChildren<GUIEd_Object>())
		{
			if (element._object == null || !element._object.visible)
			{
				continue;
			}
			bool button = element.onReleaseSignals != null && element.onReleaseSignals.receivers != null;
			string text = Text(element);
			if (!button && string.IsNullOrEmpty(text))
			{
				continue;
			}
			sb.Append("  ").Append(button ? "[" + element.name + "]" : element.name + ":");
			if (!string.IsNullOrEmpty(text))
			{
				sb.Append(" \"").Append(text).Append('"');
			}
			if (button && !Interactive(element))
			{
				sb.Append(" (off)");
			}
			sb.Append('\n');
		}
		if (EtceteraAndroid.alertButtons != null)
		{
			sb.Append("Dialog: \"").Append(EtceteraAndroid.alertTitle).Append("\" \"").Append(EtceteraAndroid.alertMessage).Append("\"\n");
			foreach (string button in EtceteraAndroid.alertButtons)
			{
				sb.Append("  [").Append(button).Append("]\n");
			}
		}
		return sb.ToString();
	}

	/// The player's loop: reads commands until "quit" or the end of the input, printing the screen after each.
	public static void Run(TextReader input, TextWriter output)
	{
		output.Write(Describe());
		string line;
		while ((line = input.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int frames;
			KeyCode key;
			if (words.Length == 0)
			{
				continue;
			}
			output.WriteLine("> " + line.Trim());
			if (words[0] == "quit")
			{
				break;
			}
			if (words[0] == "press" && words.Length == 2)
			{
				if (!Press(words[1]))
				{
					output.WriteLine("No element " + words[1] + " on " + CurrentLocation);
				}
			}
			else if (words[0] == "frames" && words.Length == 2 && int.TryParse(words[1], out frames))
			{
				StandIn.RunFrames(frames);
			}
			else if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out key))
			{
				Key(key);
			}
			else
			{
				output.WriteLine("Commands: press <element>, key <key>, frames <n>, quit");
				continue;
			}
			if (StandIn.quitRequested)
			{
				output.WriteLine("The game quit.");
				break;
			}
			output.Write(Describe());
		}

		// the player tells the scripts it quits, and keeps PlayerPrefs on disk
		Application.Quit();
		StandIn.RunFrame();
		PlayerPrefs.Save();
	}
	#endregion

	#region Implementation
	private static GameObject Screen(string location)
	{
		GUIScreenDock dock = location != null && Facades<GUILayoutFacade>.Instance != null ? Facades<GUILayoutFacade>.Instance.GetDock(location) : null;
		return dock != null && dock.MonoScreen != null ? dock.MonoScreen.gameObject : null;
	}

	private static GUIEd_Object Find(string name)
	{
		GameObject screen = Screen(CurrentLocation);
		if (screen == null)
		{
			return null;
		}
		foreach (GUIEd_Object element in screen.GetComponentsInChildren<GUIEd_Object>())
		{
			if (element.name == name && element._object != null)
			{
				return element;
			}
		}
		return null;
	}

	/// An element takes presses while it and the elements it sits in are interactive.
	private static bool Interactive(GUIEd_Object element)
	{
		for (Transform t = element.transform; t != null; t = t.parent)
		{
			GUIEd_Object e = t.GetComponent<GUIEd_Object>();
			if (e != null && !e.isInteractive)
			{
				return false;
			}
		}
		return true;
	}

	/// The element's text as shown, localised by its text data (its text id under its localisation root, or the id
	/// itself); none where it draws no text.
	private static string Text(GUIEd_Object element)
	{
		if (element._object.textData == null || string.IsNullOrEmpty(element.textid) || element.textid.Trim().Length == 0)
		{
			return null;
		}
		return element._object.textData.GetLocalisedText();
	}

	/// A prefab under construction: inactive, so none of its scripts wakes before it is registered.
	private static GameObject Asset(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	private static GameObject Register(string path, GameObject go)
	{
		StandIn.RegisterResource(path, go);
		go.SetActive(true);
		return go;
	}

	private static AudioClip[] Clips(string[] names)
	{
		return Array.ConvertAll(names, name => AudioClip.Create(name, 44100, 1, 44100, false, false));
	}
	#endregion
}
