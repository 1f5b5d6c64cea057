using System;
using System.IO;
using DeepThought;
using GlobalDefines;
using UnityEngine;
using Xunit;

// Services the screens run on: the front end flow, localisation, and the scene initialise that joins them to the GUI.
[Collection("Game")]
public class ServicesTests : IDisposable
{
	static readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "ServicesTests.PlayerPrefs.txt");

	public ServicesTests()
	{
		StandIn.Reset();
		File.Delete(_prefsFile);
		StandIn.playerPrefsPath = _prefsFile;
		// Cleared so that a later assertion on the key proves the scene initialise set it.
		SaveDataFacade.TITLE_SAVE_KEY = null;
	}

	public void Dispose()
	{
		StandIn.Reset();
		StandIn.playerPrefsPath = null;
		File.Delete(_prefsFile);
		GlobalInGameData.ResetGameData();
	}

	/// The scene as the player starts it: its screens and font, then the DeepThought object with the shipped root XML,
	/// whose start initialises the tree, waits for config and localisation, and runs the scene initialise. One frame.
	static FlowFacade StartGame(params string[] screens)
	{
		foreach (string screen in screens)
		{
			new GameObject(screen).AddComponent<GUIEd_Screen>();
		}
		FontPack font = new GameObject("Default").AddComponent<FontPack>();
		font.fontsets = new[] { new FontSet { name = "Default", font = Resources.Load("Fonts/Default") as TextAsset } };
		GameObject deepThought = new GameObject("DeepThought");
		// The object is built inactive so that every field below is set before Unity runs its
		// components' Awake on activation.
		deepThought.SetActive(false);
		deepThought.AddComponent<GameApplicationBinder>().fonts = new[] { font };
		DeepThoughtBehaviour behaviour = deepThought.AddComponent<DeepThoughtBehaviour>();
		behaviour.rootXml = Resources.Load("root") as TextAsset;
		// All four prefab lists share one empty array, so start spawns nothing.
		behaviour.preInitialisationPrefabs = behaviour.launchPrefabs = behaviour.delayedInitialisationPrefabs = behaviour.launchPrefabs_Mobile = new GameObject[0];
		deepThought.AddComponent<GameSceneInitialise>();
		deepThought.AddComponent<FlowLoader>();
		deepThought.SetActive(true);
		StandIn.RunFrame();
		return Facades<FlowFacade>.Instance;
	}

	static GUIScreenDock Dock(string location)
	{
		return Facades<GUILayoutFacade>.Instance.GetDock(location);
	}

	static int LevelStars()
	{
		// ManageLevelData with false reads into the ref Value; the save in the first test passes
		// true to write from it.
		Value v = new Value(null, string.Empty);
		Facades<GameDataFacade>.Instance.ManageLevelData(false, GameDataFacade.DATA_PARAM.LVL_STARS, ref v, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI);
		// The stars are held as a number, and the cast truncates it.
		return (int)v.getNumber();
	}

	[Fact]
	public void SceneInitialiseEntersTheStartLocationLoadsProgressAndChecksSignIn()
	{
		// progress saved in an earlier run
		StartGame();
		Value stars = new Value(null, string.Empty);
		stars.setNumber(2);
		Facades<GameDataFacade>.Instance.ManageLevelData(true, GameDataFacade.DATA_PARAM.LVL_STARS, ref stars, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI);
		Facades<GameDataFacade>.Instance.Save(GameDefines._cSaveTarget_LevelProg);
		// The reset and the cleared key make the second start behave like a new run, but the prefs
		// file is left in place, so the 2 stars must come back from it.
		StandIn.Reset();
		SaveDataFacade.TITLE_SAVE_KEY = null;

		FlowFacade flow = StartGame("LegalSplash");

		Assert.True(Facades<DeepThoughtRoot>.Instance.LocalisationLoaded);
		Assert.Equal("yodaCron2013", SaveDataFacade.TITLE_SAVE_KEY);
		Assert.Equal("LegalSplash", flow.CurrentLocation);
		Assert.True(Dock("LegalSplash").active);
		Assert.Equal(2, LevelStars());
		// The user name is only checked after two further frames, not on the start frame.
		StandIn.RunFrames(2);
		Assert.Equal("NotSignedIn", Facades<GameUserAccountFacade>.Instance.UserName);
	}

	[Fact]
	public void ALoopInTheFlowIsCutFromTheWayBack()
	{
		FlowFacade flow = StartGame("LegalSplash", "SelectSide");
		// From LegalSplash the walk is SelectSide, MainMenu, PlanetSelect, MissionSelect,
		// GameBrief, then MissionSelect again, which closes a MissionSelect→GameBrief loop.
		foreach (string link in new[] { "SelectSide", "MainMenu", "PlanetSelect", "MissionSelect", "GameBrief", "MissionSelect" })
		{
			flow.FollowLink(link);
		}
		Assert.Equal("GameBrief", flow.PreviousLocation);

		// One step back lands on PlanetSelect rather than GameBrief, so the loop was cut; three
		// more steps pass MainMenu and SelectSide to reach LegalSplash.
		flow.GoBack(string.Empty);
		Assert.Equal("PlanetSelect", flow.CurrentLocation);
		flow.GoBack(string.Empty);
		flow.GoBack(string.Empty);
		flow.GoBack(string.Empty);
		Assert.Equal("LegalSplash", flow.CurrentLocation);
		Assert.True(Dock("LegalSplash").active);
		Assert.False(Dock("SelectSide").active);

		// Nowhere further back, and no link of that name: the player stays put
		flow.GoBack(string.Empty);
		flow.FollowLink("Nowhere");
		Assert.Equal("LegalSplash", flow.CurrentLocation);
		// PreviousLocation is unchanged, which shows that neither the failed back nor the unknown
		// link touched the history.
		Assert.Equal("SelectSide", flow.PreviousLocation);
	}

	[Fact]
	public void ALanguageWithNoStringsFallsBackToEnglish()
	{
		StartGame();
		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
		// Cleared so that the later assertion shows that setting Language reloaded the strings.
		Facades<DeepThoughtRoot>.Instance.LocalisationLoaded = false;

		localisation.Language = "FR";

		Assert.Equal("EN_UK", localisation.Language);
		Assert.True(Facades<DeepThoughtRoot>.Instance.LocalisationLoaded);
		Assert.Equal("Please wait...", localisation.GetStringOrEmpty("QuestionPopUp.PleaseWaitTitle"));
		// A missing key gives an empty string here but null from GetString.
		Assert.Equal(string.Empty, localisation.GetStringOrEmpty("GAME/MISSING"));
		Assert.Null(localisation.GetString("GAME/MISSING"));
		Assert.Equal("EN_UK", localisation.GetMetadata("Languages", "list").Text);
	}
}
