/*
 * Drives the game's screens end to end. Each ScreensTests case starts the game through
 * Host.LoadMainScene, then moves between locations by following flow-facade links or pressing
 * named elements. It runs frames through StandIn and checks the current location, element text and
 * visibility, and the global game data. The constructor starts a fresh game and captures console
 * output; Dispose restores the console and clears the statics that outlive a game, so every case
 * begins at the legal splash with no saved preferences. ScreenBehavioursTests instead builds
 * single screen-side components on bare objects and steps frames to check their timing and
 * geometry. Both classes share the Game collection, so xUnit runs them one after another over the
 * same statics.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using DeepThought;
using GlobalDefines;
using UnityEngine;
using Xunit;

/// Each screen as the start builds it (Host.LoadMainScene, the view file), pressed as the player presses it.
[Collection("Game")]
public class ScreensTests : IDisposable
{
	/// <summary>
	/// One preferences file in the temp folder serves every case. It is deleted both before the
	/// game starts and after it ends, so no saved progress carries from one case to the next.
	/// </summary>
	static readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "ScreensTests.PlayerPrefs.txt");

	/// <summary>
	/// Collects everything written to the console during a case; the OpenURL and link-out
	/// assertions search this text.
	/// </summary>
	StringWriter _console = new StringWriter();
	/// <summary>
	/// Read when the instance is created, before the constructor redirects the console, so Dispose
	/// can put the original writer back.
	/// </summary>
	TextWriter _stdout = Console.Out;

	/// <summary>
	/// Starts the game before redirecting the console, so output from startup goes to the original
	/// writer and _console holds only what the case itself causes.
	/// </summary>
	public ScreensTests()
	{
		StartGame(_prefsFile);
		Console.SetOut(_console);
	}

	/// <summary>
	/// Restores the console first, then clears the game's statics. xUnit creates a new instance for
	/// each case, so this runs once after every case.
	/// </summary>
	public void Dispose()
	{
		Console.SetOut(_stdout);
		ResetGame(_prefsFile);
	}

	#region Helpers
	/// <summary>
	/// Resets StandIn, removes any preferences left from an earlier run, and points StandIn at that
	/// path before the main scene loads, so the game starts from empty preferences. The flow facade
	/// registration is cleared before loading, as ResetGame also does.
	/// </summary>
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
		// Ends any level a case started, then returns the player's side, the mission data and the
		// current mission to their starting values.
		GameLevel.End();
		StandIn.playerPrefsPath = null;
		File.Delete(prefsFile);
		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.JEDI;
		GlobalInGameData.ResetGameData();
		GlobalInGameData._pCurrentMission = MISSION.NO_MISSION;
		Facades<FlowFacade>.Register(null);
		// Reflection sets two private static fields to null: the screen controller's fade dock and
		// the CheatMonitor instance. This stops the next game from holding references to this
		// game's objects.
		typeof(ScreenController).GetField("_fadeInScreenDock", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(CheatMonitor).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// Follows a link as a screen's handler does, and lets the new screen settle.
	static void Go(string location)
	{
		// Five frames let the screen reached by the link run its setup before a case reads or
		// presses its elements.
		Facades<FlowFacade>.Instance.FollowLink(location);
		StandIn.RunFrames(5);
	}

	/// <summary>
	/// Host.Press returns false when the current screen has no element of that name, and the
	/// assertion turns that into a failure naming both the element and the location. Cases that
	/// expect a press to do nothing call Host.Press directly.
	/// </summary>
	static void Press(string element)
	{
		Assert.True(Host.Press(element), "no element " + element + " on " + Host.CurrentLocation);
	}

	/// <summary>
	/// Gets the dock for a location through the layout facade and searches every GUIEd_Object under
	/// its screen, inactive ones included. It returns the first with the exact name, or null when
	/// none matches; Text and Shown then fail on that null.
	/// </summary>
	static GUIEd_Object Element(string location, string name)
	{
		GUIScreenDock dock = Facades<GUILayoutFacade>.Instance.GetDock(location);
		return Array.Find(dock.MonoScreen.GetComponentsInChildren<GUIEd_Object>(true), e => e.name == name);
	}

	static GUIEd_Object Element(string name) { return Element(Host.CurrentLocation, name); }
	static string Text(string name) { return Element(name).textid; }
	/// <summary>
	/// Shown means active in the hierarchy, so an element under an inactive parent counts as hidden
	/// even when its own object is active.
	/// </summary>
	static bool Shown(string name) { return Element(name).gameObject.activeInHierarchy; }

	/// A level as its scene would hold it in the started game: the lifebar prefab its units load and the game camera.
	internal static void LevelScene()
	{
		GameLevel.Prefab("Lifebar", typeof(Lifebar));
		GameLevel.CameraRig(new Vector3(0, 20, -10));
	}

	/// Coruscant's first mission chosen from the main menu and played from its brief.
	internal static void PlayFirstMission()
	{
		// Goes through the main menu first so mission select is reached as a player reaches it;
		// pressing play on the brief begins the load.
		Go("MainMenu");
		Go("MissionSelect");
		Press("mission1");
		Press("play");
	}

	/// Coruscant's first mission started from the brief; the loading screen loads a level scene with a build point
	/// offering clone troopers, Rex and X-wings. Runs until the HUD shows.
	static BuildPoint StartMission()
	{
		BuildPoint point = null;
		// The builder is registered under the first Coruscant mission's level name and runs only
		// when that scene loads, so point stays null until then. The assertion fails if the HUD
		// has not shown within 100 frames.
		StandIn.RegisterScene(GameDefines._cMissionLevelNames[(int)MISSION.CORUSCANT_1], delegate
		{
			LevelScene();
			point = GameLevel.BuildPoint(new Vector3(0, 0, 10), CHARACTER.CLONE_TROOPER, CHARACTER.REX, CHARACTER.X_WING);
			// A 4 by 1 by 4 collider gives a tap at the point's position something to hit.
			point.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		});
		PlayFirstMission();
		Assert.True(StandIn.RunUntil(() => Host.CurrentLocation == "Game", 100));
		// Five more frames let the HUD settle before the caller reads it.
		StandIn.RunFrames(5);
		return point;
	}

	/// A touch on the HUD at the screen point where the game camera sees the world point.
	static void Tap(Vector3 world)
	{
		// Projects the world point through the active camera to screen coordinates, holds the
		// mouse down there for one frame, releases it, then runs five frames so the result can
		// show.
		Vector3 at = GlobalInGameData._pActiveCamera.GetComponent<Camera>().WorldToScreenPoint(world);
		StandIn.SetMouse(at, true);
		StandIn.RunFrame();
		StandIn.SetMouse(at, false);
		StandIn.RunFrames(5);
	}

	static void SetLevel(GameDataFacade.DATA_PARAM param, MISSION mission, float value)
	{
		// The value passes through the shared GameDefines._globalDummyValue by reference. The true
		// argument writes it, and the building screen case reads it back with false.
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

		// After 95 frames the legal screen has given way to the studio screen; up to 100 further
		// frames then reach side selection.
		StandIn.RunFrames(95);
		Assert.False(Shown("legal"));
		Assert.True(Shown("studio"));

		Assert.True(StandIn.RunUntil(() => Host.CurrentLocation == "SelectSide", 100));
	}

	[Fact]
	public void SideSelectionSetsTheSideItsMusicAndTheMenuTitle()
	{
		// Follows the link without running frames. The first press of sith leaves the location
		// unchanged and only the second reaches the main menu, so the first goes through
		// Host.Press with no assertion.
		Facades<FlowFacade>.Instance.FollowLink("SelectSide");
		Host.Press("sith");
		Assert.Equal("SelectSide", Host.CurrentLocation);

		Press("sith");
		Assert.Equal("MainMenu", Host.CurrentLocation);
		// Choosing a side sets the allegiance, the menu music and the title's text id together.
		// Going back through the side button and choosing jedi switches all three.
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
		// A fresh game has played no mission and unlocked no bonus missions, so both buttons start
		// hidden.
		Assert.False(Shown("continue"));
		Assert.False(Shown("bonus"));
		// Each pair names a button and the location it must reach. Returning to the main menu
		// after each one gives the next press the menu again.
		foreach (string[] link in new[] { new[] { "play", "PlanetSelect" }, new[] { "code", "EnterCode" }, new[] { "credits", "Credits" }, new[] { "achievements", "Achievements" } })
		{
			Press(link[0]);
			Assert.Equal(link[1], Host.CurrentLocation);
			Go("MainMenu");
		}

		// cool stuff needs the internet, which the sign-in stand-in never reaches
		Press("coolStuff");
		Assert.Equal("MainMenu", Host.CurrentLocation);
		Assert.Equal("Cool stuff", EtceteraAndroid.alertTitle);
		// its OK asks the player to connect, and that alert's OK closes it
		Assert.False(Host.Press("soundOff"));
		Press("OK");
		Assert.Equal("Please connect to the internet and try again.", EtceteraAndroid.alertMessage);
		Press("OK");
		Assert.Null(EtceteraAndroid.alertButtons);

		// Muting swaps the sound buttons: soundOn shows in place of soundOff.
		Press("soundOff");
		Assert.True(SoundManager.Instance.Mute);
		Assert.True(Shown("soundOn"));
		Assert.False(Shown("soundOff"));

		// The flags are set directly, then the menu is left and reopened so it is built again and
		// reads them.
		GlobalInGameData._pHasPlayedAMission = true;
		GlobalInGameData._pHasUnlockedBonusMissions = true;
		GlobalInGameData._pContinueMission = (int)MISSION.CORUSCANT_2;
		Go("SelectSide");
		Go("MainMenu");
		Press("bonus");
		Assert.Equal("MiniMissionSelect", Host.CurrentLocation);
		Go("MainMenu");
		// Continue passes through the building screen and sets the current mission and the level
		// to load from _pContinueMission.
		Press("continue");
		Assert.Equal("BuildingScreen", Facades<FlowFacade>.Instance.PreviousLocation);
		Assert.Equal(MISSION.CORUSCANT_2, GlobalInGameData._pCurrentMission);
		Assert.Equal(GameDefines._cMissionLevelNames[(int)MISSION.CORUSCANT_2], GlobalInGameData._pLevelToLoad);
	}

	[Fact]
	public void EnterCodeFillsTheSlotsChecksTheCodeAndClearsThem()
	{
		Go("MainMenu");
		Go("EnterCode");
		Assert.Equal("HINT", Text("hint"));
		// Each digit fills the next empty slot from the left; an empty slot reads as an
		// underscore.
		foreach (string digit in new[] { "1", "2", "3" })
		{
			Press("codeEnter_" + digit);
		}
		Assert.Equal(new[] { "1", "2", "3", "_" }, Array.ConvertAll(new[] { "slot1", "slot2", "slot3", "slot4" }, Text));

		// The fourth digit completes 1 2 3 4, which both the hint and CheatMonitor report as
		// double damage. After 20 frames the slots have been cleared again.
		Press("codeEnter_4");
		Assert.Equal("DOUBLE_DAMAGE", Text("hint"));
		Assert.True(CheatMonitor._pInstance.HasCheatBeenActivated(CheatMonitor.CHEAT.DOUBLE_DAMAGE));
		StandIn.RunFrames(20);
		Assert.Equal("_", Text("slot4"));

		// A four-digit code with no cheat behind it shows the try-again hint.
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
		// The question pop-up opens over the main menu. The menu's dock stays active but takes no
		// input until the pop-up closes.
		Go("popUpQuestion");
		Assert.True(Facades<GUILayoutFacade>.Instance.GetDock("MainMenu").active);
		Assert.False(Facades<GUILayoutFacade>.Instance.GetDock("MainMenu").interactive);

		// Declining returns to the menu, restores its input and opens no page, so the console has
		// no OpenURL line.
		Press("cross");
		Assert.Equal("MainMenu", Host.CurrentLocation);
		Assert.True(Facades<GUILayoutFacade>.Instance.GetDock("MainMenu").interactive);
		Assert.DoesNotContain("Application.OpenURL", _console.ToString());

		Go("popUpQuestion");
		Press("tick");
		Assert.Equal("MainMenu", Host.CurrentLocation);
		Assert.Contains("Application.OpenURL: http://coolstuff.example/", _console.ToString());

		// a connection check that gets no answer in time counts as offline: the menu tells the player to connect
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		// Port 0 lets the system choose a free port. Nothing is ever accepted or answered on it,
		// so a check aimed at this address gets no reply.
		silent.Start();
		// The message hands the external handler the silent listener's address, so the next
		// cool-stuff press checks against it.
		ExternalMessageHandler.Instance.gameObject.SendMessage("OnSuccessfulFirstConnectionToInternet", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
		Press("coolStuff");
		// 200 frames give the check time to give up and raise the alert. Clearing alertButtons
		// afterwards leaves no alert open, and stopping the listener frees the port.
		StandIn.RunFrames(200);
		Assert.Equal("MainMenu", Host.CurrentLocation);
		Assert.NotNull(EtceteraAndroid.alertButtons);
		EtceteraAndroid.alertButtons = null;
		silent.Stop();
	}

	[Fact]
	public void CreditsOpenThePrivacyCookiesAndTermsPages()
	{
		Go("MainMenu");
		Go("Credits");
		// Each press writes an OpenURL line to the console; all three lines are looked for in the
		// captured text after back has returned to the menu.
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
		// The side is set before the screen is entered, so when built it shows only the sith icon.
		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.SITH;
		Go("MainMenu");
		Go("CoolStuff");
		Assert.True(Shown("sithIcon"));
		Assert.False(Shown("jediIcon"));
		// bios and videos are pressed with no check; only the news link's log line is asserted.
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
		// The carousel starts on Coruscant at index 0 with no progress.
		Assert.Equal("CORUSCANT", Text("planet"));
		Assert.Equal("0%", Text("centrePercent"));

		// Turning right moves to index 1; the planet just left, now on the left side, still shows
		// its percentage.
		Press("right");
		Assert.Equal(1, GlobalInGameData._pCurrentPlanetIndex);
		Assert.Equal("TATOOINE", Text("planet"));
		Assert.True(Shown("leftPercent"));
		Assert.Equal("0%", Text("leftPercent"));
		// the partner version has Coruscant only
		Press("play");
		Assert.Equal("PlanetSelect", Host.CurrentLocation);

		// Two lefts from index 1 wrap past 0 to 3, and one right from 3 wraps back to 0, so the
		// carousel holds four planets. Play from index 0 opens mission select.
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
		// A mission not yet opened shows its lock and is not interactive, so pressing it leaves
		// the screen unchanged.
		Assert.False(Element("mission2").isInteractive);
		Assert.True(Shown("lock2"));
		Assert.False(Shown("arena"));
		Press("mission2");
		Assert.Equal("MissionSelect", Host.CurrentLocation);

		// An open mission goes to its brief and sets both the current mission and the level to
		// load.
		Press("mission1");
		Assert.Equal("GameBrief", Host.CurrentLocation);
		Assert.Equal(MISSION.CORUSCANT_1, GlobalInGameData._pCurrentMission);
		Assert.Equal(GameDefines._cMissionLevelNames[(int)MISSION.CORUSCANT_1], GlobalInGameData._pLevelToLoad);

		// a bonus mission this platform lacks (BONUS_1 is web only) offers the pop-up; an open one briefs it
		SetLevel(GameDataFacade.DATA_PARAM.DATA_START_LEVELS, MISSION.BONUS_1, 1);
		// Going back from the brief afterwards rebuilds mission select so it sees both bonus
		// missions as open, with their letters showing.
		SetLevel(GameDataFacade.DATA_PARAM.DATA_START_LEVELS, MISSION.BONUS_2, 1);
		Press("back");
		Assert.Equal("MissionSelect", Host.CurrentLocation);
		Assert.Equal("A", Text("letter1"));
		// BONUS_1 opens the bonus pop-up, with the mobile title and its letter, instead of a
		// brief.
		Press("bonus1Jedi");
		Assert.Equal("popUpBonus", Host.CurrentLocation);
		Assert.Equal("TITLE_MOBILE", Text("title"));
		Assert.Equal("A", Text("letter"));
		Press("back");
		Assert.Equal("MissionSelect", Host.CurrentLocation);
		Press("bonus2Jedi");
		Assert.Equal("MiniLevel_Brief", Host.CurrentLocation);
		Assert.Equal(MISSION.BONUS_2, GlobalInGameData._pCurrentMission);

		// Back from mission select leads to planet select, not to the main menu.
		Go("MissionSelect");
		Press("back");
		Assert.Equal("PlanetSelect", Host.CurrentLocation);
	}

	[Fact]
	public void BonusMissionsOpenTheirBriefWhichPlaysOrGoesBack()
	{
		// Set before the screens are entered, so bonus select is built with BONUS_3 open and A
		// still locked.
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
		// The kills text is the rank's remaining kills, to-kill minus killed, cut to a whole
		// number.
		Assert.Equal(((int)(GlobalInGameData._pRankEnemiesToKill - GlobalInGameData._pRankEnemiesKilled)).ToString(), Text("kills"));

		Press("back");
		Assert.Equal("MiniMissionSelect", Host.CurrentLocation);
		Press("bonusCJedi");
		// Play from the bonus brief also passes through the building screen.
		Press("play");
		Assert.Equal("BuildingScreen", Facades<FlowFacade>.Instance.PreviousLocation);
	}

	[Fact]
	public void AchievementsShowThePlanetsTilesWithLocksAndOpenTheirDetail()
	{
		Go("MainMenu");
		// The current mission and currency are set before the screen is entered; with them, the
		// Coruscant page shows one of one earned and no lock.
		GlobalInGameData._pCurrentMission = MISSION.CORUSCANT_1;
		GlobalInGameData._pCurrency = 1000;
		Go("Achievements");
		Assert.Equal("CORUSCANT", Text("planet"));
		Assert.Equal("1", Text("earned"));
		Assert.Equal("1", Text("total"));
		Assert.False(Shown("lock"));
		// Only one tile, achievementBtn_00, shows for the planet.
		Assert.False(Shown("achievementBtn_01"));
		// the partner version shows Coruscant only
		Assert.False(Shown("right"));

		Press("achievementBtn_00");
		Assert.Equal("AchievementsDetail", Host.CurrentLocation);
		Assert.Equal("planet1Studs_NAME", Text("name"));
		Assert.Equal("planet1Studs_DESC", Text("description"));
		Assert.True(Shown("icon0"));
		Assert.False(Shown("icon1"));
		Press("close");
		Assert.Equal("Achievements", Host.CurrentLocation);
		Press("back");
		Assert.Equal("MainMenu", Host.CurrentLocation);
	}

	[Fact]
	public void GameBriefShowsTheGoalsAndEarnedStarsAndPlaysTheMission()
	{
		Go("MainMenu");
		// The stat for the mission's second star is set before the brief is built, so tick2 shows
		// while tick1 stays hidden.
		AchievementSystem.Instance.stats.SetStatBoolean("level1Star2Jedi", true);
		Go("MissionSelect");
		Press("mission1");
		Assert.Equal("JEDI_CORUSCANT1_1", Text("goal1"));
		Assert.Equal("JEDI_CORUSCANT1_3", Text("goal3"));
		Assert.False(Shown("tick1"));
		Assert.True(Shown("tick2"));
		Assert.False(Shown("cross2"));
		// Goal visibility is read from _object.visible, not from the game object's active state.
		Assert.True(Element("timeGoal")._object.visible);
		Assert.False(Element("studGoal")._object.visible);
		// Resume shows only when the brief is opened from pause, as the pause case checks.
		Assert.False(Shown("resume"));

		Press("back");
		Assert.Equal("MissionSelect", Host.CurrentLocation);
		Press("mission1");
		Press("play");
		Assert.Equal("BuildingScreen", Facades<FlowFacade>.Instance.PreviousLocation);
		Assert.Equal("Game", Host.CurrentLocation);
	}

	[Fact]
	public void BuildingScreenUnlocksTheNextMissionLoadsTheLevelAndStartsIt()
	{
		GlobalInGameData._pCurrentMission = MISSION.CORUSCANT_1;
		GlobalInGameData._pLevelToLoad = GameDefines._cMissionLevelNames[(int)MISSION.CORUSCANT_1];
		Go("MainMenu");
		// Before any frame runs, the link has set the level start time to the current Time.time
		// and marked the level as loading.
		ScreenController.CheckAndFollowLink("BuildingScreen");
		Assert.Equal("BuildingScreen", Host.CurrentLocation);
		Assert.True(GlobalInGameData._pLevelLoading);
		Assert.Equal(Time.time, GlobalInGameData._pLevelStartTime);
		Assert.StartsWith("HINT_", Text("hint"));
		Assert.True(GlobalInGameData._pHasPlayedAMission);
		// The building screen opens the next mission: reading CORUSCANT_2's start-levels value
		// with false returns 1.
		Assert.True(GlobalInGameData._pGameDataFacade.ManageLevelData(false, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GameDefines._globalDummyValue, MISSION.CORUSCANT_2));
		Assert.Equal(1f, GameDefines._globalDummyValue.getNumber());

		// Up to 60 frames for the load to finish; afterwards the level is in play and no longer
		// loading.
		Assert.True(StandIn.RunUntil(() => Host.CurrentLocation == "Game", 60));
		Assert.True(GlobalInGameData._pIsInLevel);
		Assert.False(GlobalInGameData._pLevelLoading);

		// each load shows one of the hints, the last one among them
		System.Collections.Generic.HashSet<string> hints = new System.Collections.Generic.HashSet<string>();
		// Reopens the building screen up to 40 times, stopping once three different hints have
		// been seen; HINT_STARS must be among them.
		for (int i = 0; i < 40 && hints.Count < 3; i++)
		{
			Go("MainMenu");
			ScreenController.CheckAndFollowLink("BuildingScreen");
			hints.Add(Text("hint"));
		}
		Assert.Contains("HINT_STARS", hints);
	}

	[Fact]
	public void HudShowsCurrencyTimeAchievementsAndTutorialsAndOpensTheMapAndABuildPoint()
	{
		// the studs code gives the next mission its starting currency
		Go("MainMenu");
		Go("EnterCode");
		// The code 1 5 0 5 shows the studs hint. The currency of 7 set just after is replaced when
		// the mission starts, so the HUD reads 200.
		foreach (string digit in new[] { "1", "5", "0", "5" })
		{
			Press("codeEnter_" + digit);
		}
		Assert.Equal("STUDS", Text("hint"));
		GlobalInGameData._pCurrency = 7;
		BuildPoint point = StartMission();
		Assert.Equal("200", Text("currency"));
		GlobalInGameData._pCurrency = 1000;
		// The HUD's currency text follows _pCurrency within two frames.
		StandIn.RunFrames(2);
		Assert.Equal("1000", Text("currency"));
		// The timer has three two-digit fields and is still inside its first ten seconds.
		Assert.Matches(@"^00:00:0\d$", Text("timer"));
		Assert.True(Shown("achievement"));
		Assert.Equal("planet1Studs_NAME", Text("achievementText"));
		// 110 frames are enough for the starting achievement box to hide.
		StandIn.RunFrames(110);
		Assert.False(Shown("achievement"));

		// an achievement shown just before the last one's time is up gets its own full time
		ScreenControllerHud.Instance.ShowAchievementBox();
		// The second call comes 94 frames after the first. Thirty frames later the box still
		// shows, so its time runs from the second call, and 110 more frames hide it.
		StandIn.RunFrames(94);
		ScreenControllerHud.Instance.ShowAchievementBox();
		StandIn.RunFrames(30);
		Assert.True(Shown("achievement"));
		StandIn.RunFrames(110);
		Assert.False(Shown("achievement"));

		// the mission script's tutorial box slides in with its text and the side's avatar, and out again
		ScreenControllerHud.Instance.SetTutorialText("TUTORIAL_MOVE");
		ScreenControllerHud.Instance.ShowTutorialBox();
		StandIn.RunFrames(8);
		// After 8 frames the box has slid to a y offset of 600.
		Assert.Equal(600f, Element("tutorial").yoffset);
		Assert.Equal("TUTORIAL_MOVE", Text("tutorialText"));
		Assert.True(Shown("jediAvatar"));
		Assert.False(Shown("sithAvatar"));
		ScreenControllerHud.Instance.HideTutorialBox();
		StandIn.RunFrames(8);
		Assert.False(Shown("tutorial"));

		Press("map");
		Assert.Equal("Map", Host.CurrentLocation);
		Press("close");
		Assert.Equal("Game", Host.CurrentLocation);

		// a ground tap sends the squad with the click effect there, a tapped enemy takes the target marker; while
		// moving is locked a ground tap shows the invalid effect
		GameObject click = new GameObject("click"), invalid = new GameObject("invalid"), marker = new GameObject("target");
		// CursorFX gets three plain objects as its effects, so the case can read their active
		// state and position directly.
		GameLevel.Place<CursorFX>("CursorFX", Vector3.zero, c =>
		{
			c.clickPFX = click;
			c.invalidPFX = invalid;
			c.targetPFX = marker;
		});
		GameObject ground = new GameObject("Ground");
		// The ground is on the environment layer, 200 by 200 wide. At y -0.5 with height 1 its top
		// face lies at y 0, so taps on that plane hit it.
		ground.layer = GameDefines._cLayerEnvironment;
		ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		Tap(new Vector3(6, 0, 4));
		Assert.True(click.activeSelf);
		// The click effect sits 0.1 above the tapped point, at (6, 0.1, 4), while the squad's
		// position moves to the point itself.
		Assert.True((click.transform.position - new Vector3(6, 0.1f, 4)).magnitude < 0.05f);
		Assert.True((SquadPlayer._pInstance._pPosition - new Vector3(6, 0, 4)).magnitude < 0.05f);

		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, -6, 4);
		// The droid's click box is a child one unit up, on the unit click-box layer, 2 units on a
		// side, so a tap at the droid's position hits it.
		Transform clickBox = GameLevel.Child(droid._pCharacter.gameObject, "ClickBox", new Vector3(0, 1, 0));
		clickBox.gameObject.layer = GameDefines._cLayerUnitClickBox;
		clickBox.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		Tap(droid.transform.position);
		Assert.True(SquadPlayer._pInstance._pHasManualTarget);
		Assert.True(marker.activeSelf);
		Assert.Equal(droid.transform.position, marker.transform.position);

		// With _pCanMove false, a ground tap shows the invalid effect and leaves the squad where
		// it was. The flag is set back before the build point tap.
		GlobalInGameData._pCanMove = false;
		Tap(new Vector3(2, 0, 2));
		Assert.True(invalid.activeSelf);
		Assert.True((SquadPlayer._pInstance._pPosition - new Vector3(6, 0, 4)).magnitude < 0.05f);
		GlobalInGameData._pCanMove = true;

		// Tapping the build point opens the unit build screen and records that point as the
		// current one.
		Tap(point.transform.position);
		Assert.Equal("UnitBuildScreen", Host.CurrentLocation);
		Assert.Same(point, GlobalInGameData._pCurrentBuildPoint);
	}

	[Fact]
	public void UnitBuildScreenBuildsAndSellsUnitsForCurrencyAndReturnsToTheGame()
	{
		BuildPoint point = StartMission();
		// The currency is set before the tap. A freshly opened screen offers troops but not
		// vehicles, and keeps the unit list hidden until a tab is pressed.
		GlobalInGameData._pCurrency = 500;
		Tap(point.transform.position);
		Assert.True(GlobalInGameData._pBuildScreenActive);
		Assert.False(Shown("units"));
		Assert.True(Shown("jediTroops"));
		Assert.False(Shown("sithTroops"));
		Assert.True(Element("troops").isInteractive);
		Assert.False(Element("vehicles").isInteractive);

		Press("troops");
		CharacterData clone = GameDefines._cCharacterData[(int)CHARACTER.CLONE_TROOPER];
		Assert.True(Shown("units"));
		// Row 1 names the clone as UNITNAME_ plus its name, upper-cased, and shows its purchase
		// value as the cost.
		Assert.Equal(("UNITNAME_" + clone.name).ToUpper(), Text("name1"));
		Assert.Equal(clone.purchaseValue.ToString(), Text("cost1"));
		// Buying takes the purchase value from 500 at once. The unit joins the squad within 60
		// frames, and the squad size then reads 1/5.
		Press("plusBtn_1");
		Assert.Equal(500 - clone.purchaseValue, GlobalInGameData._pCurrency);
		Assert.Equal("1", Text("count1"));
		Assert.True(StandIn.RunUntil(() => SquadPlayer._pInstance._pNumMembers == 1, 60));
		Assert.Equal("1/5", Text("squadSize"));

		// Selling gives back sellValue, not purchaseValue, so currency ends at 500 minus the
		// purchase plus the sell value.
		Press("minusBtn_1");
		Assert.Equal(500 - clone.purchaseValue + clone.sellValue, GlobalInGameData._pCurrency);
		Assert.Equal("0", Text("count1"));
		Press("plusBtn_1");
		Assert.True(StandIn.RunUntil(() => SquadPlayer._pInstance._pNumMembers == 1, 60));
		// Confirming with tick returns to the game, marks that something was built and shows the
		// pause button.
		Press("tick");
		Assert.Equal("Game", Host.CurrentLocation);
		Assert.True(GlobalInGameData._pHasBuilt);
		Assert.True(Shown("pause"));

		// a point whose prices rise over time: a minute in, a unit costs its price times the rise, rounded, and the
		// plus button is dimmed while that can't be paid
		point.costOverTime = 1.25f;
		// Moving _pLevelStartTime back by 60 seconds counts as a minute of play. Mathf.RoundToInt
		// rounds halves to even, so a price of 50 would become 62.5 and then 62. Currency is set
		// one short of the scaled price.
		GlobalInGameData._pLevelStartTime = Time.time - 60f;
		int scaled = Mathf.RoundToInt(clone.purchaseValue * 1.25f);
		GlobalInGameData._pCurrency = scaled - 1;
		Tap(point.transform.position);
		Press("troops");
		Assert.Equal(scaled.ToString(), Text("cost1"));
		Assert.False(Element("plusBtn_1").isInteractive);
		Press("close");
		Assert.Equal("Game", Host.CurrentLocation);
		// Restores normal prices and currency before the checkpoint part below.
		point.costOverTime = 0f;
		GlobalInGameData._pCurrency = 500;

		// the level's build point is a checkpoint from the start: a wipe returns the squad to it
		SquadPlayer._pInstance.DamageAllMembers(1000f, DAMAGE_TYPE.LAZER);
		Assert.True(StandIn.RunUntil(() => Host.CurrentLocation == "UnitBuildScreen", 120));

		// the point offers ships too, a ship bought at its price
		Assert.True(Element("ships").isInteractive);
		Press("ships");
		// The charge is measured from the currency read just before, so the check holds whatever
		// was left after the wipe.
		int currency = GlobalInGameData._pCurrency;
		Press("plusBtn_1");
		Assert.Equal(currency - 40, GlobalInGameData._pCurrency);
		Assert.True(StandIn.RunUntil(() => SquadPlayer._pInstance._pNumMembers == 1 && SquadPlayer._pInstance._pMemberGroup == GROUP.AIR_SHIP, 60));
	}

	[Fact]
	public void PauseFreezesTheGameAndResumesShowsTheBriefReplaysAndQuits()
	{
		StartMission();
		// Pausing sets Time.timeScale to 0, and resuming sets it back to 1.
		Press("pause");
		Assert.Equal("Pause_MOBILE", Host.CurrentLocation);
		Assert.Equal(0f, Time.timeScale);
		Press("resume");
		Assert.Equal("Game", Host.CurrentLocation);
		Assert.Equal(1f, Time.timeScale);

		Press("pause");
		// Help opens the brief in its paused form, with resume in place of play, and resume
		// returns to the game.
		Press("help");
		Assert.Equal("GameBrief", Host.CurrentLocation);
		Assert.True(Shown("resume"));
		Assert.False(Shown("play"));
		Press("resume");
		Assert.Equal("Game", Host.CurrentLocation);

		Press("pause");
		// Replay restarts through the building screen and reaches the game again.
		Press("replay");
		Assert.Equal("BuildingScreen", Facades<FlowFacade>.Instance.PreviousLocation);
		Assert.Equal("Game", Host.CurrentLocation);

		Press("pause");
		// Quit leaves the level and lands on mission select.
		Press("quit");
		Assert.Equal("MissionSelect", Host.CurrentLocation);
		Assert.False(GlobalInGameData._pIsInLevel);
	}

	[Fact]
	public void MapMarksTheSquadTheObjectivesInUseAndTheBuildPoints()
	{
		BuildPoint point = StartMission();
		// The ground marker's offsets below match this trooper's position on the 40-unit map: x
		// gives (-10 + 20) / 40 = 0.25 and z gives (20 + 10) / 40 = 0.75 from the top.
		GameLevel.Spawn(CHARACTER.CLONE_TROOPER, -10, -10);
		GameLevel.Place<MapSystem>("MapSystem", Vector3.zero, m =>
		{
			// The four corners span -20 to 20 on x and z, a 40-unit square.
			m.topLeft = GameLevel.Child(m.gameObject, "TopLeft", new Vector3(-20, 0, 20));
			m.topRight = GameLevel.Child(m.gameObject, "TopRight", new Vector3(20, 0, 20));
			m.bottomLeft = GameLevel.Child(m.gameObject, "BottomLeft", new Vector3(-20, 0, -20));
			m.bottomRight = GameLevel.Child(m.gameObject, "BottomRight", new Vector3(20, 0, -20));
			m.mapTexture = new Texture2D(64, 64);
			m.objectives = new[] { GameLevel.Child(m.gameObject, "Bridge", new Vector3(10, 0, 0)), GameLevel.Child(m.gameObject, "Gate", Vector3.zero) };
			// Only the first objective is in use, so objective2 stays hidden.
			m.useObjective = new[] { true, false };
			m.bonusObjectives = new Transform[0];
			m.useBonusObjective = new bool[0];
			m.buildPoints = new[] { point };
		});
		// One frame lets the map system start before the map opens.
		StandIn.RunFrame();

		Press("map");
		Assert.Equal(0f, Time.timeScale);
		// the map is 600 pixels square at (212, 84); a marker is 5% of it
		Assert.Equal(new Rect(662, 384, 30, 30), Element("objective1")._object.screenBounds);
		Assert.False(Shown("objective2"));
		// The build point at (0, 10) maps to 0.5 across and 0.25 down: 212 + 300 = 512 and 84 +
		// 150 = 234.
		Assert.Equal(new Rect(512, 234, 30, 30), Element("jediPoint1")._object.screenBounds);
		Assert.True(Shown("jediPoint1"));
		Assert.False(Shown("sithPoint1"));
		Assert.False(Shown("jediPoint2"));
		Assert.True(Shown("jediGround"));
		Assert.False(Shown("jediAir"));
		Assert.Equal(new Vector2(0.25f, 0.75f), new Vector2(Element("jediGround").xoffset, Element("jediGround").yoffset));

		Press("close");
		Assert.Equal("Game", Host.CurrentLocation);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void MissionResultsShowTheGoalsMetThenTheNewAchievementsPageByPage()
	{
		StartMission();
		// Star 1's stat is set before the results screen, so goal 1 reads as met and goal 2 as
		// missed.
		AchievementSystem.Instance.stats.SetStatBoolean("level1Star1Jedi", true);
		ScreenController.CheckAndFollowLink("GameResults_Win");
		Assert.Equal("JEDI_CORUSCANT1_1", Text("goal1"));
		Assert.True(Shown("met1"));
		Assert.False(Shown("missed1"));
		Assert.True(Shown("missed2"));
		Press("next");
		// With no new achievements, next goes straight to mission select.
		Assert.Equal("MissionSelect", Host.CurrentLocation);

		// Four new achievements make next open the achievements pages. Page one holds three, so
		// description3 is planet2Shortcut's; the right arrow leads to a second page holding only
		// planet3Tunnel.
		foreach (string stat in new[] { "planet2Studs", "planet2SpeedRescue", "planet2Shortcut", "planet3Tunnel" })
		{
			AchievementSystem.Instance.stats.SetStatBoolean(stat, true);
		}
		Go("GameResults_Win");
		Press("next");
		Assert.Equal("GameResults_Achievements", Host.CurrentLocation);
		Assert.Equal("planet2Studs_NAME", Text("title1"));
		Assert.Equal("planet2Shortcut_DESC", Text("description3"));
		Assert.False(Shown("left"));
		Press("right");
		Assert.Equal("planet3Tunnel_NAME", Text("title1"));
		Assert.False(Shown("achievement2"));
		Assert.False(Shown("right"));
		Press("left");
		Assert.Equal("planet2Studs_NAME", Text("title1"));

		Press("replay");
		Assert.Equal("BuildingScreen", Facades<FlowFacade>.Instance.PreviousLocation);
		Assert.Equal("Game", Host.CurrentLocation);
	}

	[Fact]
	public void BonusResultShowsTheRankAndLeadsBackIntoTheGameOrOn()
	{
		StartMission();
		// With a RankMonitor in the level, help from pause opens the bonus result at rank one, and
		// next stays hidden mid-level.
		new GameObject("RankMonitor").AddComponent<RankMonitor>();
		StandIn.RunFrame();
		Press("pause");
		Press("help");
		Assert.Equal("MiniLevel_Result", Host.CurrentLocation);
		Assert.Equal("ONE", Text("rank"));
		Assert.Equal("RANK_TITLE", Text("rankTitle"));
		Assert.False(Shown("next"));
		Press("resume");
		Assert.Equal("Game", Host.CurrentLocation);

		// the level's end
		ScreenController.CheckAndFollowLink("MiniLevel_Result");
		// Reached by its link, the result's next leads to bonus mission select.
		Press("next");
		Assert.Equal("MiniMissionSelect", Host.CurrentLocation);
	}

	[Fact]
	public void FadeScreenCoversAndUncoversAtItsRatesAndALinkIntoAFadingScreenUncoversIt()
	{
		Go("MainMenu");
		// covering the screen (as before a return to a checkpoint) takes a quarter of a second
		ScreenController.ShowFadeIn();
		ScreenControllerFadeIn fade = ScreenControllerFadeIn._pInstance;
		Assert.True(Facades<GUILayoutFacade>.Instance.GetDock("FadeIn").active);
		Assert.True(ScreenController._pIsScreenFading);
		// Eight frames bring alpha to 1 and clear _pIsScreenFading.
		StandIn.RunFrames(8);
		Assert.Equal(1f, fade._pCurrentFadeAlpha);
		Assert.False(ScreenController._pIsScreenFading);

		// uncovering it takes 0.8 s, then the fade stops drawing
		ScreenController.ShowFadeOut();
		// Still fading after 20 frames and done by 26, leaving alpha 0 and its mesh renderer off.
		StandIn.RunFrames(20);
		Assert.True(fade._pIsFading);
		StandIn.RunFrames(6);
		Assert.False(fade._pIsFading);
		Assert.Equal(0f, fade._pCurrentFadeAlpha);
		Assert.False(fade.GetComponentInChildren<MeshRenderer>().enabled);

		// Following a link into the building screen starts the fade fully covered, at alpha 1.
		ScreenController.CheckAndFollowLink("BuildingScreen");
		Assert.True(fade._pIsFading);
		Assert.Equal(1f, fade._pCurrentFadeAlpha);
	}
}

/// The screen-side behaviours, on objects as a scene holds them.
[Collection("Game")]
public class ScreenBehavioursTests : IDisposable
{
	/// <summary>
	/// Only StandIn is reset; these cases build their objects without loading the main scene.
	/// </summary>
	public ScreenBehavioursTests()
	{
		StandIn.Reset();
	}

	public void Dispose()
	{
		// Clears the build-screen flag that the material case sets, because it is a global that
		// outlives the case.
		GlobalInGameData._pBuildScreenActive = false;
		StandIn.Reset();
	}

	/// <summary>
	/// Reads the private _lastProgress field through reflection.
	/// </summary>
	static float Progress(SplashScreen splash)
	{
		return (float)typeof(SplashScreen).GetField("_lastProgress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(splash);
	}

	[Fact]
	public void SplashScreenBarRisesAStepAFrameTowardTheLoadAndANewerSplashReplacesIt()
	{
		SceneLoader loader = new GameObject("Loader").AddComponent<SceneLoader>();
		loader.levelName = "Main";
		SplashScreen old = GameLevel.Place<SplashScreen>("Old", Vector3.zero, s => s.defaultSplashImageLocation = "Fonts/Default_0");
		SplashScreen splash = GameLevel.Place<SplashScreen>("Splash", Vector3.zero, s =>
		{
			s.sceneLoader = loader;
			s.loadingBar = new Texture2D(100, 8);
			s.defaultSplashImageLocation = "Fonts/Default_0";
		});
		// After three frames the older splash has been destroyed, which Unity's overloaded
		// equality reports as null. The newer one has risen three steps of 0.01, to 0.03.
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
		// Camera.main finds only a camera tagged MainCamera.
		new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
		Lifebar bar = GameLevel.Place<Lifebar>("Unit", new Vector3(2, 1, 20), b => { b.width = 50; b.height = 5; });
		bar.SetEnabled(true);
		bar.SetHealth(0.25f);
		StandIn.RunFrame();

		Transform quad = bar.transform.FindChild("LifebarRenderer");
		Mesh mesh = quad.GetComponent<MeshFilter>().mesh;
		Camera cam = Camera.main;
		Vector3 left = cam.WorldToScreenPoint(quad.TransformPoint(mesh.vertices[0]));
		Vector3 right = cam.WorldToScreenPoint(quad.TransformPoint(mesh.vertices[2]));
		// The quad's first and third vertices are its left and right ends. Their screen distance
		// must be 2 * 50 * 1024 / 700, about 146.3 pixels, to one decimal, and the quad stays
		// centred over the unit.
		Assert.Equal(2 * 50 * 1024 / 700f, right.x - left.x, 1);
		Assert.Equal(cam.WorldToScreenPoint(bar.transform.position).x, cam.WorldToScreenPoint(quad.position).x, 2);
		// Health 0.25 shows as the red channel of the first vertex colour.
		Assert.Equal(0.25f, mesh.colors[0].r);

		bar.SetEnabled(false);
		Assert.False(quad.gameObject.activeSelf);
	}

	[Fact]
	public void CursorEffectsShowAClickForItsTimeAnInvalidOneInsteadAndFollowATargetUntilItDies()
	{
		GameObject click = new GameObject("click"), invalid = new GameObject("invalid"), target = new GameObject("target");
		CursorFX fx = GameLevel.Place<CursorFX>("CursorFX", Vector3.zero, c =>
		{
			c.clickPFX = click;
			c.invalidPFX = invalid;
			c.targetPFX = target;
		});
		// The click effect goes 0.1 above the hit point.
		fx.OnValidTerrainClick(new Vector3(1, 0, 1), Vector3.up);
		Assert.True(click.activeSelf);
		Assert.Equal(new Vector3(1, 0.1f, 1), click.transform.position);

		// An invalid click hides the click effect and shows the invalid one, which hides itself
		// within 32 frames.
		fx.OnInValidTerrainClick(Vector3.zero, Vector3.up);
		Assert.False(click.activeSelf);
		Assert.True(invalid.activeSelf);
		StandIn.RunFrames(32);
		Assert.False(invalid.activeSelf);

		// the target marker follows a selected unit until it dies
		GameLevel.Start();
		fx = GameLevel.Place<CursorFX>("CursorFX", Vector3.zero, c =>
		{
			c.clickPFX = new GameObject("click");
			c.invalidPFX = new GameObject("invalid");
			c.targetPFX = target = new GameObject("target");
		});
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 5, 5);
		// After the droid moves, the marker follows it to its new position, and it goes inactive
		// within two frames of the droid taking 1000 damage.
		fx.OnTargetSelected(droid.transform, droid);
		droid.transform.position = new Vector3(6, 0, 5);
		StandIn.RunFrame();
		Assert.True(target.activeSelf);
		Assert.Equal(droid.transform.position, target.transform.position);
		droid.TakeDamage(1000f, DAMAGE_TYPE.LAZER, droid.transform.position, Vector3.forward);
		StandIn.RunFrames(2);
		Assert.False(target.activeSelf);
		GameLevel.End();
	}

	[Fact]
	public void CameraFadeLerpsVisibilityOverItsTimeThenCallsBack()
	{
		CameraFade fade = new GameObject("Camera").AddComponent<CameraFade>();
		int called = 0;
		// FadeOut(0.1f) keeps full visibility for the first three frames, reaches 0.4 after twelve
		// and 0 after twenty-two, calling its callback once.
		fade.FadeOut(0.1f, () => called++);
		StandIn.RunFrames(3);
		Assert.Equal(1f, fade.visibility);
		StandIn.RunFrames(9);
		Assert.Equal(0.4f, fade.visibility, 2);
		StandIn.RunFrames(10);
		Assert.Equal(0f, fade.visibility);
		Assert.Equal(1, called);

		// FadeIn(0) brings visibility back to 1 within 16 frames and stops fading.
		fade.FadeIn(0);
		StandIn.RunFrames(16);
		Assert.Equal(1f, fade.visibility);
		Assert.False(fade.IsFading());

		// the mission's end asks for a fade-out while the fade-in after a respawn still runs
		fade.visibility = 0f;
		// A fade-out asked for three frames into this fade-in still reaches 0 and runs its
		// callback, which sees visibility 0.
		fade.FadeIn(0);
		StandIn.RunFrames(3);
		float seen = -1f;
		fade.FadeOut(0, () => { called++; seen = fade.visibility; });
		StandIn.RunFrames(20);
		Assert.Equal(2, called);
		Assert.Equal(0f, seen);

		// asked during a fade-out, it calls back when that fade-out ends
		fade.FadeIn(0);
		StandIn.RunFrames(16);
		// The first fade-out has no callback; only the second call's callback counts, bringing the
		// total to three.
		fade.FadeOut(0.1f);
		StandIn.RunFrames(3);
		fade.FadeOut(0, () => called++);
		StandIn.RunFrames(25);
		Assert.Equal(3, called);
	}

	[Fact]
	public void MaterialFrameTickScrollsAndWrapsExceptUnderTheBuildScreen()
	{
		// Offsets wrap into 0 to 1: three frames of (0.25, 0.5) add up to (0.75, 1.5), which reads
		// back as (0.75, 0.5).
		Material material = new Material(Shader.Find("Diffuse"));
		MaterialFrameTick tick = new GameObject("Water").AddComponent<MaterialFrameTick>();
		tick.material = material;
		tick.axis = new Vector2(0.25f, 0.5f);
		StandIn.RunFrames(3);
		Assert.Equal(new Vector2(0.75f, 0.5f), material.mainTextureOffset);

		// While the build-screen flag is set the offset holds. Two frames after it clears, 0.75 +
		// 0.5 wraps to 0.25 and 0.5 + 1.0 wraps to 0.5.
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
		// The quad's fourth vertex is (1, -1, 1.1), and its two triangles share vertices 1 and 2.
		Assert.Equal(new Vector3(1, -1, 1.1f), quad.vertices[3]);
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, quad.triangles);

		Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
		b.position = new Vector3(10, 0, 0);
		// The crowd combines one copy of the quad per output transform. A at the origin and B at
		// (10, 0, 0) give 8 vertices, the last being vertex 3 moved by B to (11, -1, 1.1).
		GameLevel.Place<SkinnedMeshInstance>("Crowd", Vector3.zero, s =>
		{
			s.gameObject.AddComponent<SkinnedMeshRenderer>().sharedMesh = quad;
			s.outputTransforms = new[] { a, b };
		});
		StandIn.RunFrame();
		Mesh combined = GameObject.Find("CombinedObject").GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(8, combined.vertices.Length);
		Assert.Equal(new Vector3(11, -1, 1.1f), combined.vertices[7]);

		GameObject text = new GameObject("Text");
		// _TexturePixelScaling comes from the material's texture size: 64 by 32 gives (64, 32,
		// 1/64, 1/32).
		text.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Custom/DistanceField")) { mainTexture = new Texture2D(64, 32) };
		text.AddComponent<DistanceFieldTextureScaling>();
		StandIn.RunFrame();
		Assert.Equal(new Vector4(64, 32, 1 / 64f, 1 / 32f), text.renderer.material.GetVector("_TexturePixelScaling"));
	}
}
