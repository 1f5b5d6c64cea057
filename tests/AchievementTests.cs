using System.Collections.Generic;
using System.IO;
using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit never runs tests of one collection in parallel, and these tests share static game data and
/// the prefs path with the other "Game" tests.
/// </summary>
[Collection("Game")]
public class AchievementTests : System.IDisposable
{
	/// Listens as the HUD does: registers itself and records what it is told.
	class HudListener : MonoBehaviour, AchievementSystem.IAchievementListener
	{
		public List<string> told = new List<string>();

		/// <summary>
		/// Registration happens in Start rather than on AddComponent, so the test runs one frame
		/// before changing anything the listener must hear.
		/// </summary>
		void Start() { AchievementSystem.Instance.RegisterForNotifications(this); }
		void OnDestroy() { AchievementSystem.Instance.UnregisterForNotifications(this); }

		public void OnStatChanged(string statName) { told.Add("stat " + statName); }
		public void OnAchievementChanged(string achievementName, Achievement achi) { told.Add("changed " + achievementName); }
		public void OnAchievementCompleted(string achievementName, Achievement achi) { told.Add("completed " + achi.GetMetaString("NAME")); }
		public bool HasGameObject() { return gameObject != null; }
	}

	readonly string _prefsPath = Path.Combine(Path.GetTempPath(), "AchievementTests.prefs");
	readonly string _oldPrefsPath = StandIn.playerPrefsPath;

	public AchievementTests()
	{
		File.Delete(_prefsPath);
		StandIn.playerPrefsPath = _prefsPath;
		StartGame();
	}

	public void Dispose()
	{
		GlobalInGameData._pCurrentMission = GlobalDefines.MISSION.CORUSCANT_1;
		GlobalInGameData._pCurrency = 0;
		GlobalInGameData.ResetGameData();
		StandIn.Reset();
		StandIn.playerPrefsPath = _oldPrefsPath;
		File.Delete(_prefsPath);
	}

	/// The start of the game: the neuron tree from the root XML, then the saved data loaded.
	internal static void StartGame()
	{
		StandIn.Reset();
		ActorAllegiance._pPlayerAllegiance = GlobalDefines.ALLEGIANCE.JEDI;
		GameLevel.Tree();

		SaveDataFacade.TITLE_SAVE_KEY = "yodaCron2013";
		Facades<GameDataFacade>.Instance.LoadAllData();
	}

	[Fact]
	public void StudsPastThePlanetThresholdCompleteItsAchievementAndTellTheHud()
	{
		HudListener hud = new GameObject("Hud").AddComponent<HudListener>();
		StandIn.RunFrame();
		GlobalInGameData._pCurrentMission = GlobalDefines.MISSION.CORUSCANT_1;

		// 999 studs is one short: at 1000 the achievement completes on the assignment itself, with
		// no frame run in between.
		GlobalInGameData._pCurrency = 999;
		Assert.False(AchievementSystem.Instance.HasAchievementCompleted("planet1Studs"));

		GlobalInGameData._pCurrency = 1000;

		Assert.True(AchievementSystem.Instance.HasAchievementCompleted("planet1Studs"));
		// The listener hears the stat change first, then the completion, and gets no separate
		// change notice.
		Assert.Equal(new[] { "stat planet1Studs", "completed planet1Studs_NAME" }, hud.told);
		Assert.Contains("planet1Studs", GlobalInGameData._achievementsThisLevel);
		int[] planet1 = AchievementSystem.Instance.GetAchievementIndexesInCategory("planet1");
		Assert.Equal("planet1Studs", AchievementSystem.Instance.achievements[planet1[0]].achievementName);
	}

	[Fact]
	public void StatsAndAchievementsSurviveASaveAndARestart()
	{
		AchievementSystem.Instance.stats.SetStatBoolean("level1Star2Jedi", true);
		AchievementSystem.Instance.stats.SetStatBoolean("planet2Shortcut", true);
		AchievementSystem.Instance.SaveData();

		// A second StartGame rebuilds everything and reloads from the prefs file SaveData wrote,
		// standing in for a restart.
		StartGame();

		Assert.True(AchievementSystem.Instance.stats.GetStatBoolean("level1Star2Jedi"));
		Assert.False(AchievementSystem.Instance.stats.GetStatBoolean("level1Star1Jedi"));
		Assert.Equal(1000, AchievementSystem.Instance.stats.GetStatInteger("PLANET1_STUD_NUM"));
		Assert.True(AchievementSystem.Instance.HasAchievementCompleted("planet2Shortcut"));
		Assert.False(AchievementSystem.Instance.HasAchievementCompleted("planet2Studs"));
	}

	[Fact]
	public void UnknownStatsAreRefusedAndDefaultsClearProgress()
	{
		// A stat name the definitions don't know is not created, and reading it back gives false.
		AchievementSystem.Instance.stats.SetStatBoolean("noSuchStat", true);
		Assert.False(AchievementSystem.Instance.stats.HasStat("noSuchStat"));
		Assert.False(AchievementSystem.Instance.stats.GetStatBoolean("noSuchStat"));

		AchievementSystem.Instance.stats.SetStatBoolean("planet3Tunnel", true);
		AchievementSystem.Instance.SetToDefaults();

		Assert.False(AchievementSystem.Instance.stats.GetStatBoolean("planet3Tunnel"));
		Assert.False(AchievementSystem.Instance.HasAchievementCompleted("planet3Tunnel"));
	}
}
