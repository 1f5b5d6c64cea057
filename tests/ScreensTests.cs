using System;
using System.IO;
using System.Reflection;
using DeepThought;
using GlobalDefines;
using UnityEngine;
using Xunit;

/// Each screen as the start builds it (Host.LoadMainScene, the view file), pressed as the player presses it.
[Collection("Game")]
public class ScreensTests : IDisposable
{
	static readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "ScreensTests.PlayerPrefs.txt");

	StringWriter _console = new StringWriter();
	TextWriter _stdout = Console.Out;

	public ScreensTests()
	{
		StartGame(_prefsFile);
		Console.SetOut(_console);
	}

	public void Dispose()
	{
		Console.SetOut(_stdout);
		ResetGame(_prefsFile);
	}

	#region Helpers
	internal static void StartGame(string prefsFile)
	{
		StandIn.Reset();
		File.Delete(prefsFile);
		StandIn.playerPrefsPath = prefsFile;
		Facades<FlowFacade>.Register(null);
		Host.LoadMainScene();
	}

	/// Forgets the game's statics that outlive its objects.
	internal static void ResetGame(string prefsFile)
	{
		StandIn.Reset();
		StandIn.playerPrefsPath = null;
		File.Delete(prefsFile);
		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.JEDI;
		GlobalInGameData.ResetGameData();
		GlobalInGameData._pCurrentMission = MISSION.NO_MISSION;
		Facades<FlowFacade>.Register(null);
		typeof(ScreenController).GetField("_fadeInScreenDock", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(CheatMonitor).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// Follows a link as a screen's handler does, and lets the new screen settle.
	static void Go(string location)
	{
		Facades<FlowFacade>.Instance.FollowLink(location);
		StandIn.RunFrames(5);
	}

	static void Press(string element)
	{
		Assert.True(Host.Press(element), "no element " + element + " on " + Host.CurrentLocation);
	}

	static GUIEd_Object Element(string location, string name)
	{
		GUIScreenDock dock = Facades<GUILayoutFacade>.Instance.GetDock(location);
		return Array.Find(dock.MonoScreen.GetComponentsInChildren<GUIEd_Object>(true), e => e.name == name);
	}

	static GUIEd_Object Element(string name) { return Element(Host.CurrentLocation, name); }
	static string Text(string name) { return Element(name).textid; }
	static bool Shown(string name) { return Element(name).gameObject.activeInHierarchy; }

	static void SetLevel(GameDataFacade.DATA_PARAM param, MISSION mission, float value)
	{
		GameDefines._globalDummyValue.setNumber(value);
		Assert.True(GlobalInGameData._pGameDataFacade.ManageLevelData(true, param, ref GameDefines._globalDummyValue, mission));
	}
	#endregion

	[Fact]
	public void LegalSplashShowsItsScreensInTurnThenGoesToSideSelection()
	{
		Assert.Equal("LegalSplash", Host.CurrentLocation);
		Assert.True(Shown("legal"));
		Assert.False(Shown("studio"));

		StandIn.RunFrames(95);
		Assert.False(Shown("legal"));
		Assert.True(Shown("studio"));

		Assert.True(StandIn.RunUntil(() => Host.CurrentLocation == "SelectSide", 100));
	}

	[Fact]
	public void SideSelectionSetsTheSideItsMusicAndTheMenuTitle()
	{
		Facades<FlowFacade>.Instance.FollowLink("SelectSide");
		Host.Press("sith");
		Assert.Equal("SelectSide", Host.CurrentLocation);

		Press("sith");
		Assert.Equal("MainMenu", Host.CurrentLocation);
		Assert.Equal(ALLEGIANCE.SITH, ActorAllegiance._pPlayerAllegiance);
		Assert.Equal("mu_menu_sith", SoundManager.Instance.CurrentMusic);
		Assert.Equal("SITHTITLE", Text("title"));

		Press("side");
		Press("jedi");
		Assert.Equal(ALLEGIANCE.JEDI, ActorAllegiance._pPlayerAllegiance);
		Assert.Equal("mu_menu_jedi", SoundManager.Instance.CurrentMusic);
		Assert.Equal("JEDITITLE", Text("title"));
	}

	[Fact]
	public void MainMenuShowsWhatIsOpenAndLeadsToEachScreen()
	{
		Go("MainMenu");
		Assert.False(Shown("continue"));
		Assert.False(Shown("bonus"));
		foreach (string[] link in new[] { new[] { "play", "PlanetSelect" }, new[] { "code", "EnterCode" }, new[] { "credits", "Credits" }, new[] { "achievements", "Achievements" } })
		{
			Press(link[0]);
			Assert.Equal(link[1], Host.CurrentLocation);
			Go("MainMenu");
		}

		Press("soundOff");
		Assert.True(SoundManager.Instance.Mute);
		Assert.True(Shown("soundOn"));
		Assert.False(Shown("soundOff"));

		GlobalInGameData._pHasPlayedAMission = true;
		GlobalInGameData._pHasUnlockedBonusMissions = true;
		GlobalInGameData._pContinueMission = (int)MISSION.CORUSCANT_2;
		Go("SelectSide");
		Go("MainMenu");
		Press("bonus");
		Assert.Equal("MiniMissionSelect", Host.CurrentLocation);
		Go("MainMenu");
		Press("continue");
		Assert.Equal("BuildingScreen", Host.CurrentLocation);
		Assert.Equal(MISSION.CORUSCANT_2, GlobalInGameData._pCurrentMission);
		Assert.Equal(GameDefines._cMissionLevelNames[(int)MISSION.CORUSCANT_2], GlobalInGameData._pLevelToLoad);
	}

	[Fact]
	public void EnterCodeFillsTheSlotsChecksTheCodeAndClearsThem()
	{
		Go("MainMenu");
		Go("EnterCode");
		Assert.Equal("HINT", Text("hint"));
		foreach (string digit in new[] { "1", "2", "3" })
		{
			Press("codeEnter_" + digit);
		}
		Assert.Equal(new[] { "1", "2", "3", "_" }, Array.ConvertAll(new[] { "slot1", "slot2", "slot3", "slot4" }, Text));

		Press("codeEnter_4");
		Assert.Equal("DOUBLE_DAMAGE", Text("hint"));
		Assert.True(CheatMonitor._pInstance.HasCheatBeenActivated(CheatMonitor.CHEAT.DOUBLE_DAMAGE));
		StandIn.RunFrames(20);
		Assert.Equal("_", Text("slot4"));

		foreach (string digit in new[] { "9", "9", "9", "9" })
		{
			Press("codeEnter_" + digit);
		}
		Assert.Equal("TRY_AGAIN", Text("hint"));

		Press("back");
		Assert.Equal("MainMenu", Host.CurrentLocation);
	}

	[Fact]
	public void CoolStuffQuestionOpensThePageOrNotAndReturnsToTheMenu()
	{
		Go("MainMenu");
		Go("popUpQuestion");
		Assert.True(Facades<GUILayoutFacade>.Instance.GetDock("MainMenu").active);
		Assert.False(Facades<GUILayoutFacade>.Instance.GetDock("MainMenu").interactive);

		Press("cross");
		Assert.Equal("MainMenu", Host.CurrentLocation);
		Assert.True(Facades<GUILayoutFacade>.Instance.GetDock("MainMenu").interactive);
		Assert.DoesNotContain("Application.OpenURL", _console.ToString());

		Go("popUpQuestion");
		Press("tick");
		Assert.Equal("MainMenu", Host.CurrentLocation);
		Assert.Contains("Application.OpenURL: http://coolstuff.example/", _console.ToString());
	}

	[Fact]
	public void CreditsOpenThePrivacyCookiesAndTermsPages()
	{
		Go("MainMenu");
		Go("Credits");
		Press("privacy");
		Press("cookies");
		Press("terms");
		Press("back");

		string console = _console.ToString();
		Assert.Contains("Application.OpenURL: http://privacy.example/", console);
		Assert.Contains("Application.OpenURL: http://cookies.example/", console);
		Assert.Contains("Application.OpenURL: http://terms.example/", console);
		Assert.Equal("MainMenu", Host.CurrentLocation);
	}

	[Fact]
	public void CoolStuffShowsTheSidesIconAndLogsItsLinksOut()
	{
		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.SITH;
		Go("MainMenu");
		Go("CoolStuff");
		Assert.True(Shown("sithIcon"));
		Assert.False(Shown("jediIcon"));
		Press("bios");
		Press("videos");
		Press("news");
		Assert.Contains("LINK OUT - News", _console.ToString());
		Press("back");
		Assert.Equal("MainMenu", Host.CurrentLocation);
	}

	[Fact]
	public void CutSceneSkipGoesToTheBrief()
	{
		Go("CutScene");
		Press("skip");
		Assert.Equal("GameBrief", Host.CurrentLocation);
	}

	[Fact]
	public void PlanetSelectionTurnsOverThePlanetsAndPlaysOnlyAnOpenOne()
	{
		Go("PlanetSelect");
		Assert.Equal("CORUSCANT", Text("planet"));
		Assert.Equal("0%", Text("centrePercent"));

		Press("right");
		Assert.Equal(1, GlobalInGameData._pCurrentPlanetIndex);
		Assert.Equal("TATOOINE", Text("planet"));
		Assert.True(Shown("leftPercent"));
		Assert.Equal("0%", Text("leftPercent"));
		// the partner version has Coruscant only
		Press("play");
		Assert.Equal("PlanetSelect", Host.CurrentLocation);

		Press("left");
		Press("left");
		Assert.Equal(3, GlobalInGameData._pCurrentPlanetIndex);
		Press("right");
		Press("play");
		Assert.Equal("MissionSelect", Host.CurrentLocation);
		Assert.Equal(0, GlobalInGameData._pCurrentPlanetIndex);
	}

	[Fact]
	public void MissionSelectionBriefsAnOpenMissionAndKeepsBonusesToTheirPlatform()
	{
		Go("MainMenu");
		Go("MissionSelect");
		Assert.False(Element("mission2").isInteractive);
		Assert.True(Shown("lock2"));
		Assert.False(Shown("arena"));
		Press("mission2");
		Assert.Equal("MissionSelect", Host.CurrentLocation);

		Press("mission1");
		Assert.Equal("GameBrief", Host.CurrentLocation);
		Assert.Equal(MISSION.CORUSCANT_1, GlobalInGameData._pCurrentMission);
		Assert.Equal(GameDefines._cMissionLevelNames[(int)MISSION.CORUSCANT_1], GlobalInGameData._pLevelToLoad);

		// a bonus mission this platform lacks (BONUS_1 is web only) offers the pop-up; an open one briefs it
		SetLevel(GameDataFacade.DATA_PARAM.DATA_START_LEVELS, MISSION.BONUS_1, 1);
		SetLevel(GameDataFacade.DATA_PARAM.DATA_START_LEVELS, MISSION.BONUS_2, 1);
		Press("back");
		Assert.Equal("MissionSelect", Host.CurrentLocation);
		Assert.Equal("A", Text("letter1"));
		Press("bonus1Jedi");
		Assert.Equal("popUpBonus", Host.CurrentLocation);
		Assert.Equal("TITLE_MOBILE", Text("title"));
		Assert.Equal("A", Text("letter"));
		Press("back");
		Assert.Equal("MissionSelect", Host.CurrentLocation);
		Press("bonus2Jedi");
		Assert.Equal("MiniLevel_Brief", Host.CurrentLocation);
		Assert.Equal(MISSION.BONUS_2, GlobalInGameData._pCurrentMission);

		Go("MissionSelect");
		Press("back");
		Assert.Equal("PlanetSelect", Host.CurrentLocation);
	}

	[Fact]
	public void BonusMissionsOpenTheirBriefWhichPlaysOrGoesBack()
	{
		SetLevel(GameDataFacade.DATA_PARAM.DATA_START_LEVELS, MISSION.BONUS_3, 1);
		Go("MainMenu");
		Go("MiniMissionSelect");
		Assert.Equal("ONE", Text("rank"));
		Assert.True(Shown("lockA"));
		Assert.Equal("C", Text("letterC"));

		Press("bonusCJedi");
		Assert.Equal("MiniLevel_Brief", Host.CurrentLocation);
		Assert.Equal(MISSION.BONUS_3, GlobalInGameData._pCurrentMission);
		Assert.Equal(GameDefines._cMissionLevelNames[(int)MISSION.BONUS_3], GlobalInGameData._pLevelToLoad);
		Assert.Equal(((int)(GlobalInGameData._pRankEnemiesToKill - GlobalInGameData._pRankEnemiesKilled)).ToString(), Text("kills"));

		Press("back");
		Assert.Equal("MiniMissionSelect", Host.CurrentLocation);
		Press("bonusCJedi");
		Press("play");
		Assert.Equal("BuildingScreen", Host.CurrentLocation);
	}

	[Fact]
	public void FadeScreenUncoversAScreenThatFadesInAndCoversForAReturn()
	{
		Go("MainMenu");
		ScreenController.CheckAndFollowLink("BuildingScreen");
		ScreenControllerFadeIn fade = ScreenControllerFadeIn._pInstance;
		Assert.True(Facades<GUILayoutFacade>.Instance.GetDock("FadeIn").active);
		StandIn.RunFrames(20);
		Assert.True(fade._pIsFading);
		StandIn.RunFrames(6);
		Assert.False(fade._pIsFading);
		Assert.Equal(0f, fade._pCurrentFadeAlpha);
		Assert.False(fade.GetComponentInChildren<MeshRenderer>().enabled);

		// covering the screen (as before a return to a checkpoint) takes a quarter of a second
		ScreenController.ShowFadeIn();
		Assert.True(ScreenController._pIsScreenFading);
		StandIn.RunFrames(8);
		Assert.Equal(1f, fade._pCurrentFadeAlpha);
		Assert.False(ScreenController._pIsScreenFading);
	}
}

/// The screen-side behaviours, on objects as a scene holds them.
[Collection("Game")]
public class ScreenBehavioursTests : IDisposable
{
	public ScreenBehavioursTests()
	{
		StandIn.Reset();
	}

	public void Dispose()
	{
		GlobalInGameData._pBuildScreenActive = false;
		StandIn.Reset();
	}

	static T Behaviour<T>(GameObject go, Action<T> setUp) where T : Component
	{
		go.SetActive(false);
		T behaviour = go.AddComponent<T>();
		setUp(behaviour);
		go.SetActive(true);
		return behaviour;
	}

	static float Progress(SplashScreen splash)
	{
		return (float)typeof(SplashScreen).GetField("_lastProgress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(splash);
	}

	[Fact]
	public void SplashScreenBarRisesAStepAFrameTowardTheLoadAndANewerSplashReplacesIt()
	{
		SceneLoader loader = new GameObject("Loader").AddComponent<SceneLoader>();
		loader.levelName = "Main";
		SplashScreen old = Behaviour<SplashScreen>(new GameObject("Old"), s => s.defaultSplashImageLocation = "Fonts/Default_0");
		SplashScreen splash = Behaviour<SplashScreen>(new GameObject("Splash"), s =>
		{
			s.sceneLoader = loader;
			s.loadingBar = new Texture2D(100, 8);
			s.defaultSplashImageLocation = "Fonts/Default_0";
		});
		StandIn.RunFrames(3);

		Assert.True(old == null);
		Assert.Same(splash, SplashScreen.Instance);
		Assert.Equal(0.03f, Progress(splash), 4);

		// it stays over the level it waited for
		loader.gameObject.SendMessage("OnSignal");
		StandIn.RunFrames(2);
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Same(splash, SplashScreen.Instance);
		Assert.False(splash == null);
	}

	[Fact]
	public void LifebarKeepsItsScreenSizeOverItsUnitAndShowsHealth()
	{
		new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
		GameObject unit = new GameObject("Unit");
		unit.transform.position = new Vector3(2, 1, 20);
		Lifebar bar = Behaviour<Lifebar>(unit, b => { b.width = 50; b.height = 5; });
		bar.SetEnabled(true);
		bar.SetHealth(0.25f);
		StandIn.RunFrame();

		Transform quad = unit.transform.FindChild("LifebarRenderer");
		Mesh mesh = quad.GetComponent<MeshFilter>().mesh;
		Camera cam = Camera.main;
		Vector3 left = cam.WorldToScreenPoint(quad.TransformPoint(mesh.vertices[0]));
		Vector3 right = cam.WorldToScreenPoint(quad.TransformPoint(mesh.vertices[2]));
		Assert.Equal(2 * 50 * 1024 / 700f, right.x - left.x, 1);
		Assert.Equal(cam.WorldToScreenPoint(unit.transform.position).x, cam.WorldToScreenPoint(quad.position).x, 2);
		Assert.Equal(0.25f, mesh.colors[0].r);

		bar.SetEnabled(false);
		Assert.False(quad.gameObject.activeSelf);
	}

	[Fact]
	public void CursorEffectsShowAClickForItsTimeAndSwapForAnInvalidOne()
	{
		GameObject click = new GameObject("click"), invalid = new GameObject("invalid"), target = new GameObject("target");
		CursorFX fx = Behaviour<CursorFX>(new GameObject("CursorFX"), c =>
		{
			c.clickPFX = click;
			c.invalidPFX = invalid;
			c.targetPFX = target;
		});
		fx.OnValidTerrainClick(new Vector3(1, 0, 1), Vector3.up);
		Assert.True(click.activeSelf);
		Assert.Equal(new Vector3(1, 0.1f, 1), click.transform.position);

		fx.OnInValidTerrainClick(Vector3.zero, Vector3.up);
		Assert.False(click.activeSelf);
		Assert.True(invalid.activeSelf);
		StandIn.RunFrames(32);
		Assert.False(invalid.activeSelf);

		fx.OnTargetDeselected();
		Assert.False(target.activeSelf);
	}

	[Fact]
	public void CameraFadeLerpsVisibilityOverItsTimeThenCallsBack()
	{
		CameraFade fade = new GameObject("Camera").AddComponent<CameraFade>();
		int called = 0;
		fade.FadeOut(0.1f, () => called++);
		StandIn.RunFrames(3);
		Assert.Equal(1f, fade.visibility);
		StandIn.RunFrames(9);
		Assert.Equal(0.4f, fade.visibility, 2);
		StandIn.RunFrames(10);
		Assert.Equal(0f, fade.visibility);
		Assert.Equal(1, called);

		fade.FadeIn(0);
		StandIn.RunFrames(16);
		Assert.Equal(1f, fade.visibility);
		Assert.False(fade.IsFading());
	}

	[Fact]
	public void MaterialFrameTickScrollsAndWrapsExceptUnderTheBuildScreen()
	{
		Material material = new Material(Shader.Find("Diffuse"));
		MaterialFrameTick tick = new GameObject("Water").AddComponent<MaterialFrameTick>();
		tick.material = material;
		tick.axis = new Vector2(0.25f, 0.5f);
		StandIn.RunFrames(3);
		Assert.Equal(new Vector2(0.75f, 0.5f), material.mainTextureOffset);

		GlobalInGameData._pBuildScreenActive = true;
		StandIn.RunFrames(2);
		Assert.Equal(new Vector2(0.75f, 0.5f), material.mainTextureOffset);
		GlobalInGameData._pBuildScreenActive = false;
		StandIn.RunFrames(2);
		Assert.Equal(new Vector2(0.25f, 0.5f), material.mainTextureOffset);
	}

	[Fact]
	public void MeshBehavioursBuildTheMovieQuadTheCombinedInstancesAndTheDistanceFieldScale()
	{
		MovieTextureQuad movie = new GameObject("Movie").AddComponent<MovieTextureQuad>();
		Mesh quad = movie.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new Vector3(1, -1, 1.1f), quad.vertices[3]);
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, quad.triangles);

		Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
		b.position = new Vector3(10, 0, 0);
		Behaviour<SkinnedMeshInstance>(new GameObject("Crowd"), s =>
		{
			s.gameObject.AddComponent<SkinnedMeshRenderer>().sharedMesh = quad;
			s.outputTransforms = new[] { a, b };
		});
		StandIn.RunFrame();
		Mesh combined = GameObject.Find("CombinedObject").GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(8, combined.vertices.Length);
		Assert.Equal(new Vector3(11, -1, 1.1f), combined.vertices[7]);

		GameObject text = new GameObject("Text");
		text.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Custom/DistanceField")) { mainTexture = new Texture2D(64, 32) };
		text.AddComponent<DistanceFieldTextureScaling>();
		StandIn.RunFrame();
		Assert.Equal(new Vector4(64, 32, 1 / 64f, 1 / 32f), text.renderer.material.GetVector("_TexturePixelScaling"));
	}
}
