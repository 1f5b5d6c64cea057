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
		deepThought.SetActive(false);
		deepThought.AddComponent<GameApplicationBinder>().fonts = new[] { font };
		DeepThoughtBehaviour behaviour = deepThought.AddComponent<DeepThoughtBehaviour>();
		behaviour.rootXml = Resources.Load("root") as TextAsset;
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
		Value v = new Value(null, string.Empty);
		Facades<GameDataFacade>.Instance.ManageLevelData(false, GameDataFacade.DATA_PARAM.LVL_STARS, ref v, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI);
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
		StandIn.Reset();
		SaveDataFacade.TITLE_SAVE_KEY = null;

		FlowFacade flow = StartGame("LegalSplash");

		Assert.True(Facades<DeepThoughtRoot>.Instance.LocalisationLoaded);
		Assert.Equal("yodaCron2013", SaveDataFacade.TITLE_SAVE_KEY);
		Assert.Equal("LegalSplash", flow.CurrentLocation);
		Assert.True(Dock("LegalSplash").active);
		Assert.Equal(2, LevelStars());
		StandIn.RunFrames(2);
		Assert.Equal("NotSignedIn", Facades<GameUserAccountFacade>.Instance.UserName);
	}

	[Fact]
	public void FollowingALinkAndGoingBackSwitchTheScreens()
	{
		FlowFacade flow = StartGame("LegalSplash", "SelectSide", "MainMenu");

		ScreenController.CheckAndFollowLink("SelectSide");
		ScreenController.CheckAndFollowLink("MainMenu");
		Assert.Equal("MainMenu", flow.CurrentLocation);
		Assert.Equal("SelectSide", flow.PreviousLocation);
		Assert.True(Dock("MainMenu").active);
		Assert.False(Dock("SelectSide").active);

		flow.GoBack(string.Empty);
		Assert.Equal("SelectSide", flow.CurrentLocation);
		Assert.Equal("MainMenu", flow.PreviousLocation);
		Assert.True(Dock("SelectSide").active);
		Assert.False(Dock("MainMenu").active);
		Assert.False(Dock("LegalSplash").active);
	}

	[Fact]
	public void ALoopInTheFlowIsCutFromTheWayBack()
	{
		FlowFacade flow = StartGame();
		foreach (string link in new[] { "SelectSide", "MainMenu", "PlanetSelect", "MissionSelect", "GameBrief", "MissionSelect" })
		{
			flow.FollowLink(link);
		}
		Assert.Equal("GameBrief", flow.PreviousLocation);

		flow.GoBack(string.Empty);
		Assert.Equal("PlanetSelect", flow.CurrentLocation);
		flow.GoBack(string.Empty);
		flow.GoBack(string.Empty);
		flow.GoBack(string.Empty);
		Assert.Equal("LegalSplash", flow.CurrentLocation);

		// Nowhere further back, and no link of that name: the player stays put
		flow.GoBack(string.Empty);
		flow.FollowLink("Nowhere");
		Assert.Equal("LegalSplash", flow.CurrentLocation);
		Assert.Equal("SelectSide", flow.PreviousLocation);
	}

	[Fact]
	public void ALocalisedTextIdResolvesAndAMissingOneFallsBack()
	{
		StartGame();
		// a screen the start brings in once localisation has loaded
		GameObject screen = new GameObject("Credits");
		screen.AddComponent<GUIEd_Screen>().localisationRoot = "SaveFlow";
		FontPack pack = GameObject.Find("Default").GetComponent<FontPack>();
		GUIEd_Object known = Label(screen, pack, "Confirm");
		GUIEd_Object missing = Label(screen, pack, "1234");
		StandIn.RunFrame();

		// one quad a glyph: "Are you sure?" for the known id, the id itself for the missing one
		Assert.Equal(13 * 4, known.transform.FindChild("text").GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Equal(4 * 4, missing.transform.FindChild("text").GetComponent<MeshFilter>().mesh.vertices.Length);
	}

	static GUIEd_Object Label(GameObject screen, FontPack pack, string textid)
	{
		GameObject go = new GameObject(textid);
		go.transform.parent = screen.transform;
		GUIEd_Object label = go.AddComponent<GUIEd_Object>();
		label.width = 400;
		label.height = 20;
		label.fontPack = pack;
		label.textid = textid;
		return label;
	}

	[Fact]
	public void ALanguageWithNoStringsFallsBackToEnglish()
	{
		StartGame();
		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
		Facades<DeepThoughtRoot>.Instance.LocalisationLoaded = false;

		localisation.Language = "FR";

		Assert.Equal("EN_UK", localisation.Language);
		Assert.True(Facades<DeepThoughtRoot>.Instance.LocalisationLoaded);
		Assert.Equal("Please wait...", localisation.GetStringOrEmpty("QuestionPopUp.PleaseWaitTitle"));
		Assert.Equal(string.Empty, localisation.GetStringOrEmpty("GAME/MISSING"));
		Assert.Null(localisation.GetString("GAME/MISSING"));
		Assert.Equal("EN_UK", localisation.GetMetadata("Languages", "list").Text);
	}
}
