/*
 * Runs the game's data layer end to end on the tree that GameLevel.Tree builds. It covers level
 * progress read and written through GameDataFacade.ManageLevelData, saves to and loads from
 * PlayerPrefs, sign-in, level start and finish, ranks, cheat codes, sound, pools, resource loaders
 * and the config gates. PlayerPrefs go to a temp file that the constructor deletes and points
 * StandIn at, so each test starts with no saves. StandIn.Reset followed by BuildTree serves as a
 * restart whose saves the tests rely on surviving. Dispose puts the shared statics back and
 * unregisters every facade, so the next test builds afresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DeepThought;
using GlobalDefines;
using UnityEngine;
using Xunit;
using DATA_PARAM = GameDataFacade.DATA_PARAM;

/// A neuron that records the names of the messages it gets (a stand-in load-all callback target).
public class MessageRecorder : Neuron
{
	/// <summary>
	/// Entries are name:status, e.g. LOADALL_COMPLETE:LOAD_STATE_SUCCESS.
	/// </summary>
	public List<string> received = new List<string>();

	/// <summary>
	/// It has no parent, so it lives outside the tree and is reached only through a NeuronRef.
	/// </summary>
	public MessageRecorder() : base(null, new CreationParameters()) { }

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		// Records the message name together with the text of its status child.
		received.Add(messageItem.getName() + ":" + messageItem.getText("status"));
	}
}

[Collection("Game")]
public class DataTests : IDisposable
{
	/// <summary>
	/// Save keys are this title plus section and suffix, e.g. yodaCron2013_levelProgression_local.
	/// </summary>
	const string _cTitle = "yodaCron2013";
	/// <summary>
	/// One file for the whole run, deleted both on construction and on dispose.
	/// </summary>
	static readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "DataTests.PlayerPrefs.txt");

	DeepThoughtRoot _root;
	GameDataFacade _data;

	public DataTests()
	{
		// Frames and saves left by an earlier test are cleared before the path is pointed at the
		// file and the tree is built.
		StandIn.Reset();
		File.Delete(_prefsFile);
		StandIn.playerPrefsPath = _prefsFile;
		SaveDataFacade.TITLE_SAVE_KEY = _cTitle;
		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.JEDI;
		GlobalInGameData._pCurrentMission = MISSION.NO_MISSION;
		BuildTree();
	}

	public void Dispose()
	{
		StandIn.Reset();
		StandIn.playerPrefsPath = null;
		File.Delete(_prefsFile);
		SaveDataFacade.TITLE_SAVE_KEY = null;
		// Clears CheatMonitor's private static instance so cheats set in one test are not seen
		// through _pInstance in another.
		ResetCheats();
		GlobalInGameData._pCurrentMission = MISSION.NO_MISSION;
		GlobalInGameData._pIsInLevel = true;
		GlobalInGameData._pJustUnlockedNewPlanet = false;
		Facades<DeepThoughtRoot>.Register(null);
		Facades<GameDataFacade>.Register(null);
		Facades<SaveDataFacade>.Register(null);
		Facades<GameUserAccountFacade>.Register(null);
		Facades<UserAccountFacade>.Register(null);
		Facades<LEGOIDFacade>.Register(null);
		Facades<TrackingFacade>.Register(null);
		Facades<LocalisationFacade>.Register(null);
		Facades<GUILayoutFacade>.Register(null);
		Facades<GUIRenderFacade>.Register(null);
		// Runs after every facade has been unregistered.
		GlobalInGameData.ResetGameData();
	}

	/// The game's neuron tree from the shipped root XML, initialised as DeepThoughtRoot does it.
	void BuildTree()
	{
		// GameLevel.Tree registers the facades, so _data is read only after it.
		_root = GameLevel.Tree();
		_data = Facades<GameDataFacade>.Instance;
	}

	/// <summary>
	/// ManageLevelData with false reads the field into v and returns success, which is asserted.
	/// The number is cut to an int.
	/// </summary>
	int Level(DATA_PARAM param, MISSION mission, ALLEGIANCE side)
	{
		Value v = new Value(null, string.Empty);
		Assert.True(_data.ManageLevelData(false, param, ref v, mission, side));
		return (int)v.getNumber();
	}

	/// <summary>
	/// The same call with true writes v's number into the mission's data for that side.
	/// </summary>
	void SetLevel(DATA_PARAM param, MISSION mission, ALLEGIANCE side, int number)
	{
		Value v = new Value(null, string.Empty);
		v.setNumber(number);
		Assert.True(_data.ManageLevelData(true, param, ref v, mission, side));
	}

	[Fact]
	public void SaveGameKeepsProgressOverARestart()
	{
		SetLevel(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI, 2);
		GlobalInGameData._pContinueMission = (int)MISSION.CORUSCANT_2;
		// Level progression and menu data are saved as separate sections. The continue mission
		// goes with the menu data.
		_data.Save(GameDefines._cSaveTarget_LevelProg);
		_data.Save(GameDefines._cSaveTarget_MenuData);

		// The key index lists each saved section once, in save order.
		Assert.Equal(new[] { "yodaCron2013_levelProgression_local", "yodaCron2013_menuData_local" }, SaveDataFacade.GetTitleSaveKeys());

		// After the restart the new tree shows 0 stars until LoadAllData brings the save back.
		StandIn.Reset();
		BuildTree();
		Assert.Equal(0, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI));
		MessageRecorder callback = new MessageRecorder();
		// The save facade's loadAllCallback child points at the recorder. When loading ends it
		// gets a single LOADALL_COMPLETE with the success status.
		Facades<SaveDataFacade>.Instance.getChild("loadAllCallback").NeuronRef = callback;

		_data.LoadAllData();

		Assert.Equal(2, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI));
		Assert.Equal((int)MISSION.CORUSCANT_2, GlobalInGameData._pContinueMission);
		Assert.Equal(new[] { "LOADALL_COMPLETE:LOAD_STATE_SUCCESS" }, callback.received);
	}

	[Fact]
	public void SaveKeyIndexHoldsEachSectionOnceAndClearingAllSavesForgetsThem()
	{
		string progress = "yodaCron2013_levelProgression_local", menu = "yodaCron2013_menuData_local";
		SetLevel(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI, 3);
		_data.Save(GameDefines._cSaveTarget_LevelProg);
		// Saving the progression section a second time still leaves it listed once.
		_data.Save(GameDefines._cSaveTarget_LevelProg);
		_data.Save(GameDefines._cSaveTarget_MenuData);
		Assert.Equal(new[] { progress, menu }, SaveDataFacade.GetTitleSaveKeys());

		// the page's "clear all saves" empties every indexed key: loading finds no progress to bring back
		GameObject native = new GameObject("ExternalMessageHandler");
		// The handler receives ClearAllSaves through SendMessage on its object.
		native.AddComponent<ExternalMessageHandler>();
		native.SendMessage("ClearAllSaves");
		Assert.False(PlayerPrefs.HasKey(progress) || PlayerPrefs.HasKey(menu));
		Assert.DoesNotContain(progress, SaveDataFacade.GetTitleSaveKeys() ?? new string[0]);
		// Clearing also removes the key index itself: GetTitleSaveKeys returns null, hence the ??
		// guard above.
		Assert.Null(SaveDataFacade.GetTitleSaveKeys());
		// The 1 star set after clearing is still 1 after LoadAllData, since there is no save left
		// to overwrite it.
		SetLevel(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI, 1);
		_data.LoadAllData();
		Assert.Equal(1, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI));
	}

	[Fact]
	public void OldRootWrappedSaveLoadsAndAForeignOneIsRefused()
	{
		// Progression wrapped in an extra root node still loads.
		PlayerPrefs.SetString("yodaCron2013_levelProgression_local", "<node name=\"root\"><node name=\"levelProgression\"><node name=\"CORUSCANT_3\">" +
			"<node name=\"progSith\"><node name=\"lvlUnlocked\" value=\"1\"/><node name=\"lvlStars\" value=\"2\"/></node></node></node></node>");
		// A menu section in this options layout leaves the continue mission at 0 after loading.
		PlayerPrefs.SetString("yodaCron2013_menuData_local", "<node name=\"options\"><node name=\"continueMissionJedi\" value=\"3\"/></node>");

		_data.LoadAllData();

		// Only CORUSCANT_3 on the Sith side comes from the save. CORUSCANT_1 Sith is open as in
		// any new game, and CORUSCANT_3 Jedi stays locked.
		Assert.Equal(2, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_3, ALLEGIANCE.SITH));
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.CORUSCANT_3, ALLEGIANCE.SITH));
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.CORUSCANT_1, ALLEGIANCE.SITH));
		Assert.Equal(0, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.CORUSCANT_3, ALLEGIANCE.JEDI));
		Assert.Equal(0, GlobalInGameData._pContinueMission);
	}

	[Fact]
	public void ProgressDataPerMissionSideAndPlanet()
	{
		// With no save present, loading gives a new game.
		_data.LoadAllData();

		// a new game opens the first mission on both sides; the partner version has Coruscant only
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.CORUSCANT_1, ALLEGIANCE.SITH));
		Assert.Equal(0, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.CORUSCANT_2, ALLEGIANCE.JEDI));
		Assert.True(_data.IsPlanetUnlocked(PLANET.CORUSCANT));
		Assert.False(_data.IsPlanetUnlocked(PLANET.TATOOINE));

		// stars per side make the completion of a planet and of the game (15 main missions, 2 sides, 3 stars)
		SetLevel(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI, 3);
		SetLevel(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_2, ALLEGIANCE.JEDI, 3);
		// Two of the planet's missions at 3 stars give 50 percent for Jedi: 6 of 12 stars, which
		// means the planet counts four missions. The Sith side has none.
		Assert.Equal(50, _data.WorkOutPlanetCompletion(PLANET.CORUSCANT, ALLEGIANCE.JEDI));
		Assert.Equal(0, _data.WorkOutPlanetCompletion(PLANET.CORUSCANT, ALLEGIANCE.SITH));
		// Game completion is 6 stars of 15 × 2 × 3 = 90 as a percent, 600/90 ≈ 6.667, checked to
		// three decimals.
		Assert.Equal(600f / 90f, _data.WorkOutGameCompletion(), 3);

		// a mission's bonus unlock opens the bonus mission and the menu's bonus flag, for the side played
		GlobalInGameData._pCurrentMission = MISSION.CORUSCANT_2;
		// The mission just played decides the bonus. CORUSCANT_2 opens BONUS_1 here and
		// CORUSCANT_4 opens BONUS_2 below, each only for the side playing.
		_data.UnlockBonusLevelsForCurrentMission();
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.BONUS_1, ALLEGIANCE.JEDI));
		Assert.Equal(0, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.BONUS_1, ALLEGIANCE.SITH));
		Assert.True(GlobalInGameData._pHasUnlockedBonusMissions);
		GlobalInGameData._pContinueMission = (int)MISSION.CORUSCANT_3;
		GlobalInGameData._pCurrentPlanet = PLANET.TATOOINE;

		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.SITH;
		// After the side changes, this clears the bonus flag and sets the continue mission and
		// planet back to CORUSCANT_1 and CORUSCANT.
		GlobalInGameData.ResetAllegianceDependantData();
		Assert.False(GlobalInGameData._pHasUnlockedBonusMissions);
		Assert.Equal((int)MISSION.CORUSCANT_1, GlobalInGameData._pContinueMission);
		Assert.Equal(PLANET.CORUSCANT, GlobalInGameData._pCurrentPlanet);
		GlobalInGameData._pCurrentMission = MISSION.CORUSCANT_4;
		_data.UnlockBonusLevelsForCurrentMission();
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.BONUS_2, ALLEGIANCE.SITH));
		Assert.Equal(0, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.BONUS_1, ALLEGIANCE.SITH));

		// rank tables, characters and weapons
		Assert.Equal(10, GlobalInGameData._pRankEnemiesToKill);
		Assert.Equal(1, GlobalInGameData.GetRankForGroup(GROUP.GROUND_VEHICLE));
		Assert.Equal(1f, GlobalInGameData.GetRankMultiplier(RANK_EFFECT.HEALTH, GROUP.TROOP));
		Neuron rex, blaster;
		Assert.True(_data.LookUpCharacterTypeDataNeuron(CHARACTER.REX, out rex));
		Assert.Equal("Rex", rex.getText("prefab"));
		// The weapon is looked up from the name in Rex's weaponList/weaponMarker. Its ammo name
		// maps to LASER_BLUE.
		Assert.True(_data.LookUpWeaponTypeDataNeuron(GameDefines.GetWeaponTypeFromName(rex.getText("weaponList/weaponMarker")), out blaster));
		Assert.Equal(AMMO.LASER_BLUE, GameDefines.GetAmmoTypeFromName(blaster.getText("ammo")));
	}

	[Fact]
	public void NeverSignedInTheGameKeepsLocalProgress()
	{
		SetLevel(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI, 3);
		_data.Save(GameDefines._cSaveTarget_LevelProg);
		// A save with 3 stars, then 0 in memory, so only a load can bring the 3 back.
		SetLevel(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI, 0);
		GameObject native = new GameObject("ExternalMessageHandler");
		native.AddComponent<WebViewObject>();
		native.AddComponent<ExternalMessageHandler>();

		// the start's sign-in check: not signed in, so the local save is loaded on the next frame
		Facades<UserAccountFacade>.Instance.CheckSignIn();
		// Two frames let the load that follows the sign-in check run.
		StandIn.RunFrames(2);
		Assert.Equal(3, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI));
		Assert.False(Facades<GameUserAccountFacade>.Instance.isSignedIn);
		// The user name falls back to NotSignedIn.
		Assert.Equal("NotSignedIn", Facades<GameUserAccountFacade>.Instance.UserName);

		// the device reports a sign-in: the service is asked again and still has no user
		SetLevel(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI, 1);
		// UserSignedIn with 1 repeats the check. The 1 star just set is replaced by the saved 3,
		// so the local save is loaded again.
		native.SendMessage("UserSignedIn", 1);
		StandIn.RunFrames(2);
		Assert.Equal(3, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_1, ALLEGIANCE.JEDI));
		Assert.False(Facades<GameUserAccountFacade>.Instance.isSignedIn);

		// a redeem code is refused
		bool redeemed = false;
		Facades<GameUserAccountFacade>.Instance.RedeemCode("ABCD-1234", () => redeemed = true);
		// The callback has not run by the time RedeemCode returns.
		Assert.False(redeemed);
	}

	[Fact]
	public void ALevelStartsWithItsMusicAndItsFinishSavesTheStarsOpensThePlanetAndGoesBackToTheMenu()
	{
		_data.LoadAllData();
		SoundManager sound = MakeSoundManager();
		ScriptCoreController core = new GameObject("Core").AddComponent<ScriptCoreController>();
		GlobalInGameData._pCurrentMission = MISSION.CORUSCANT_4;
		GlobalInGameData._pCurrentPlanet = PLANET.CORUSCANT;

		// the end of the loading screen starts the level
		GameObject.Find(GameDefines._cNameScriptCoreController).SendMessage("OnLevelStart");
		Assert.True(GlobalInGameData._pIsInLevel);
		Assert.Equal("mu_L04_jedi_temple_vault", sound.CurrentMusic);

		AchievementSystem.Instance.stats.SetStatBoolean("level4Star1Jedi", true);
		AchievementSystem.Instance.stats.SetStatBoolean("level4Star3Jedi", true);
		// Stars are read from the achievement stats on finish: two of the three set gives 2. One
		// frame later the Empty scene is loaded, BONUS_2 is open and the next planet is flagged.
		core.OnLevelFinish(false);
		StandIn.RunFrame();

		Assert.False(GlobalInGameData._pIsInLevel);
		Assert.Equal("Empty", Application.loadedLevelName);
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.BONUS_2, ALLEGIANCE.JEDI));
		Assert.True(GlobalInGameData._pJustUnlockedNewPlanet);

		// a restart finds the stars, the next planet and the mission to continue with
		StandIn.Reset();
		// These values now exist only in PlayerPrefs, so finding them on a new tree proves the
		// finish saved them.
		BuildTree();
		_data.LoadAllData();
		Assert.Equal(2, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT_4, ALLEGIANCE.JEDI));
		Assert.Equal(PLANET.TATOOINE, GlobalInGameData._pCurrentPlanet);
		Assert.Equal((int)MISSION.TATOOINE_1, GlobalInGameData._pContinueMission);
	}

	[Fact]
	public void StarsAreKeptAtTheirBestAndTheLastMainMissionSavesThemToo()
	{
		_data.LoadAllData();
		ScriptCoreController core = new GameObject("Core").AddComponent<ScriptCoreController>();
		GlobalInGameData._pCurrentMission = MISSION.CORUSCANT2_4;
		// This mission's stars are read from the stats named level15.
		AchievementSystem.Instance.stats.SetStatBoolean("level15Star1Jedi", true);
		AchievementSystem.Instance.stats.SetStatBoolean("level15Star2Jedi", true);
		AchievementSystem.Instance.stats.SetStatBoolean("level15Star3Jedi", true);
		core.OnLevelFinish(false);

		// played again for one star: the three stay, in the game and in the save
		AchievementSystem.Instance.SetToDefaults();
		AchievementSystem.Instance.stats.SetStatBoolean("level15Star1Jedi", true);
		core.OnLevelFinish(false);
		// The 3 stays both in memory and after a restart, so a lower count never replaces a higher
		// one.
		Assert.Equal(3, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT2_4, ALLEGIANCE.JEDI));
		StandIn.Reset();
		BuildTree();
		_data.LoadAllData();
		Assert.Equal(3, Level(DATA_PARAM.LVL_STARS, MISSION.CORUSCANT2_4, ALLEGIANCE.JEDI));
	}

	[Fact]
	public void KillsRaiseTheRankUpToNineAndLeavingTheLevelSavesIt()
	{
		_data.LoadAllData();
		GameObject monitor = new GameObject(GameDefines._cNameRankMonitor);
		monitor.AddComponent<RankMonitor>();
		// The first frame runs the monitor before any kills are added.
		StandIn.RunFrame();

		// 10 kills per rank: 9 kills leave rank 1, and the tenth raises it to 2.
		GlobalInGameData._pKillCount += 9;
		StandIn.RunFrame();
		Assert.Equal(1, GlobalInGameData._pRankPlayerCurrent);
		GlobalInGameData._pKillCount += 1;
		StandIn.RunFrame();
		Assert.Equal(2, GlobalInGameData._pRankPlayerCurrent);

		// rank nine is the last
		GlobalInGameData._pRankPlayerCurrent = 9;
		GlobalInGameData._pKillCount += 100;
		StandIn.RunFrame();
		Assert.Equal(9, GlobalInGameData._pRankPlayerCurrent);

		// Destroying the monitor ends rank monitoring on the next frame and saves the rank, which
		// the restart reads back as 9.
		UnityEngine.Object.Destroy(monitor);
		StandIn.RunFrame();
		Assert.False(GlobalInGameData._pIsMonitoringRank);
		StandIn.Reset();
		BuildTree();
		_data.LoadAllData();
		Assert.Equal(9, GlobalInGameData._pRankPlayerCurrent);
	}

	[Fact]
	public void CheatCodesUnlockLevelsAndSetFlags()
	{
		// CheckEnteredCode returns the cheat's name, or _cInvalidString for an unknown entry such
		// as the three-digit one below.
		CheatMonitor cheats = CheatMonitor._pInstance;

		// The unlock cheat opens CORUSCANT_4 on the Sith side and BONUS_2 on the Jedi side but
		// leaves TATOOINE_1 shut. It writes the progression save at once, as the PlayerPrefs text
		// shows.
		Assert.Equal("LEVELS_UNLOCKED", cheats.CheckEnteredCode(new[] { 1, 6, 1, 2 }));
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.CORUSCANT_4, ALLEGIANCE.SITH));
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.BONUS_2, ALLEGIANCE.JEDI));
		Assert.Equal(0, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.TATOOINE_1, ALLEGIANCE.JEDI));
		Assert.True(GlobalInGameData._pHasUnlockedBonusMissions);
		Assert.Contains("\"CORUSCANT_4\"><node name=\"planet\" value=\"CORUSCANT\" /><node name=\"progJedi\"><node name=\"lvlUnlocked\" value=\"1\" />",
			PlayerPrefs.GetString("yodaCron2013_levelProgression_local"));

		Assert.Equal("DOUBLE_DAMAGE", cheats.CheckEnteredCode(new[] { 1, 2, 3, 4 }));
		Assert.Equal("STUDS", cheats.CheckEnteredCode(new[] { 1, 5, 0, 5 }));
		Assert.Equal("INVINCIBILITY", cheats.CheckEnteredCode(new[] { 7, 3, 1, 4 }));
		// With double damage and studs on, the multiplier is 2 and the starting studs are 200.
		Assert.Equal(2f, cheats.CheatDamageMultiplier());
		Assert.Equal(200, cheats.CheatStartingStuds());
		Assert.Equal(GameDefines._cInvalidString, cheats.CheckEnteredCode(new[] { 1, 2, 3 }));

		// leaving a level turns the play cheats off; the unlock stays
		cheats.DisableAllCheats();
		// The multiplier goes back to 1.
		Assert.Equal(1f, cheats.CheatDamageMultiplier());
		Assert.False(cheats.HasCheatBeenActivated(CheatMonitor.CHEAT.INVINCIBLE));
		Assert.True(cheats.HasCheatBeenActivated(CheatMonitor.CHEAT.LEVELS_UNLOCKED));
	}

	[Fact]
	public void DeveloperCodesStayEditorOnlyAndEasyReplacesHard()
	{
		CheatMonitor cheats = CheatMonitor._pInstance;
		// Levels are unlocked first, so a relock would show as CORUSCANT_2 going back to 0.
		cheats.CheckEnteredCode(new[] { 1, 6, 1, 2 });

		// relock, unlock all and god mode are developer codes: in a player they are not codes at all
		Assert.Equal(GameDefines._cInvalidString, cheats.CheckEnteredCode(new[] { 6, 6, 6, 4 }));
		Assert.Equal(1, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.CORUSCANT_2, ALLEGIANCE.JEDI));
		Assert.Equal(GameDefines._cInvalidString, cheats.CheckEnteredCode(new[] { 6, 6, 6, 2 }));
		Assert.Equal(0, Level(DATA_PARAM.LVL_UNLOCKED, MISSION.TATOOINE_1, ALLEGIANCE.JEDI));
		Assert.Equal(GameDefines._cInvalidString, cheats.CheckEnteredCode(new[] { 6, 6, 6, 3 }));
		Assert.False(GlobalInGameData._pGodModeAll);

		Assert.Equal("HARD_MODE", cheats.CheckEnteredCode(new[] { 2, 5, 1, 2 }));
		// Hard mode gives a damage multiplier of 0.5. Easy mode then turns hard mode off and gives
		// 2.
		Assert.Equal(0.5f, cheats.CheatDamageMultiplier());
		Assert.Equal("EASY_MODE", cheats.CheckEnteredCode(new[] { 0, 7, 0, 4 }));
		Assert.False(cheats.HasCheatBeenActivated(CheatMonitor.CHEAT.HARD_MODE));
		Assert.Equal(2f, cheats.CheatDamageMultiplier());
	}

	static void ResetCheats()
	{
		// Reflection on the private static field _instance, set to null.
		typeof(CheatMonitor).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void AudioPlaysMusicPerMenuAndMissionSoundsFadesAndMutes()
	{
		SoundManager sound = MakeSoundManager();
		GameObject go = sound.gameObject;

		GlobalInGameData.restartMenuMusic();
		// The track follows side and mode: the Jedi menu track here, then one per mission below.
		Assert.Equal("mu_menu_jedi", sound.CurrentMusic);

		GlobalInGameData._pCurrentMission = MISSION.CORUSCANT_4;
		sound.StartMissionMusic();
		Assert.Equal("mu_L04_jedi_temple_vault", sound.CurrentMusic);
		GlobalInGameData._pCurrentMission = MISSION.TATOOINE_1;
		sound.StartMissionMusic();
		Assert.Equal("mu_L05_desert", sound.CurrentMusic);

		// one-shots: a 3D sound is not replayed within 0.1 s; GUI and HUD sounds play on their own sources
		StandIn.RunFrames(5);
		sound.PlayOneShot3DSound("sfx_blast", Vector3.one);
		sound.PlayOneShot3DSound("sfx_blast", Vector3.one);
		sound.PlayOneShotSoundGui("gu_back_01");
		sound.PlayOneShotSoundHud("hu_mission_complete");
		Assert.Equal(1, Playing(go, "sfx_blast"));
		Assert.Equal(1, Playing(go, "gu_back_01"));
		Assert.Equal(1, Playing(go, "hu_mission_complete"));

		// a GUI sound at its own volume leaves the next one at the effects volume; at most four identical 3D sounds
		sound.volumeSFX = 0.8f;
		sound.PlayOneShotSoundGui("gu_back_01", 0.25f, true);
		sound.PlayOneShotSoundGui("gu_back_01");
		AudioSource back = Array.Find(go.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == "gu_back_01");
		Assert.Equal(0.8f * 0.75f, back.volume, 3);
		StandIn.RunFrames(5);
		// Six blasts four frames apart each pass the replay gap, but no more than four play at
		// once.
		for (int i = 0; i < 6; i++)
		{
			sound.PlayOneShot3DSound("sfx_blast", Vector3.one);
			StandIn.RunFrames(4);
		}
		Assert.Equal(4, Playing(go, "sfx_blast"));

		sound.FadeMusicOut(0.5f);
		// The 0.5 s fade must stop the music within 30 frames.
		Assert.True(StandIn.RunUntil(() => !sound.CurrentMusicPlaying, 30));

		// While muted, stand-alone music does not start and every source is muted except the one
		// named LoopingAudio.
		sound.Mute = true;
		sound.PlayMusicStandAlone(AudioClip.Create("jingle", 44100, 1, 44100, false, false));
		Assert.False(sound.CurrentMusicPlaying);
		Assert.All(go.GetComponentsInChildren<AudioSource>(), s => Assert.True(s.mute || s.gameObject.name == "LoopingAudio"));
	}

	/// The sound manager as the game's prefab holds it, with one clip of each kind.
	static SoundManager MakeSoundManager()
	{
		GameObject go = new GameObject("SoundManager");
		// Built inactive so the clip lists are set before the component's Awake runs on
		// SetActive(true).
		go.SetActive(false);
		SoundManager sound = go.AddComponent<SoundManager>();
		sound.allSFXClips = new[] { AudioClip.Create("sfx_blast", 44100, 1, 44100, false, false) };
		sound.allGuiClips = new[] { AudioClip.Create("gu_back_01", 44100, 1, 44100, false, false) };
		sound.allHudClips = new[] { AudioClip.Create("hu_mission_complete", 44100, 1, 44100, false, false) };
		go.SetActive(true);
		return sound;
	}

	static int Playing(GameObject soundManager, string clip)
	{
		int n = 0;
		foreach (AudioSource s in soundManager.GetComponentsInChildren<AudioSource>())
		{
			// Counts sources under the manager that are playing the named clip.
			if (s.isPlaying && s.clip != null && s.clip.name == clip) n++;
		}
		return n;
	}

	[Fact]
	public void PoolsLendAndTakeBackAndLoadersInstantiateResources()
	{
		GameObject fx = new GameObject("healingFX");
		// Makes fx loadable by the name healingFX.
		StandIn.RegisterResource("healingFX", fx);
		GameObject poolGo = new GameObject("PrefabPool");
		poolGo.SetActive(false);
		PrefabPool pool = poolGo.AddComponent<PrefabPool>();
		// A pool of two: a third GetObject gives null until one is freed.
		pool.prefabList = new[] { new PrefabPool.PrefabSpawnerInfo { sourcePrefab = fx, poolSize = 2 } };
		poolGo.SetActive(true);

		GameObject a = PrefabPool.Instance.GetObject("healingFX", new Vector3(1, 2, 3), Quaternion.identity);
		GameObject b = PrefabPool.Instance.GetObject("healingFX", Vector3.zero, Quaternion.identity);
		Assert.Null(PrefabPool.Instance.GetObject("healingFX", Vector3.zero, Quaternion.identity));
		Assert.True(a.activeSelf && b.activeSelf && a != b);
		// A lent object has no parent and sits at the given position. FreeObject deactivates it
		// and puts it back under the pool, and the next GetObject hands the same object out again.
		Assert.Null(a.transform.parent);
		Assert.Equal(new Vector3(1, 2, 3), a.transform.position);
		PrefabPool.Instance.FreeObject(a);
		Assert.False(a.activeSelf);
		Assert.Same(poolGo.transform, a.transform.parent);
		Assert.Same(a, PrefabPool.Instance.GetObject("healingFX", Vector3.zero, Quaternion.identity));

		// a level's resource loaders: the high-priority list first, then the others
		StandIn.RegisterResource("Lifebar", new GameObject("LifebarPrefab"));
		StandIn.RegisterResource("Sparks", new GameObject("SparksPrefab"));
		GameObject level = new GameObject("LevelLoader");
		level.SetActive(false);
		ResourceLoader low = level.AddComponent<ResourceLoader>();
		low.resourceNames = new[] { "Sparks" };
		ResourceLoader high = level.AddComponent<ResourceLoader>();
		// The high-priority list includes a name with no resource, and its load still completes.
		high.resourceNames = new[] { "Lifebar", "Missing" };
		high.highPriorityList = true;
		AdditiveSceneLoaderOnStart scenes = level.AddComponent<AdditiveSceneLoaderOnStart>();
		// An empty list, so no scenes are loaded.
		scenes.levelNames = new string[0];
		level.SetActive(true);
		Assert.True(StandIn.RunUntil(() => high.LoadComplete && low.LoadComplete, 60));
		// Loaded resources are instantiated under the resource name: Lifebar is found, not
		// LifebarPrefab.
		Assert.NotNull(GameObject.Find("Lifebar"));
		Assert.NotNull(GameObject.Find("Sparks"));

		// a prefab loader puts its prefab at the spawn point when signalled
		GameObject spawn = new GameObject("SpawnHere");
		spawn.transform.position = new Vector3(4, 0, 2);
		StandIn.RegisterResource("Turret", new GameObject("Turret"));
		PrefabLoader loader = new GameObject("TurretLoader").AddComponent<PrefabLoader>();
		loader.prefab = Resources.Load("Turret") as GameObject;
		loader.spawnPoint = "SpawnHere";
		// With no receivers, the load-complete signal goes nowhere.
		loader.onLoadComplete = new SignalSender { receivers = new ReceiverItem[0] };
		// OnSignal spawns the copy named Turret(Clone) at SpawnHere's position (4, 0, 2).
		loader.SendMessage("OnSignal");
		Assert.Equal(new Vector3(4, 0, 2), GameObject.Find("Turret(Clone)").transform.position);
	}

	[Fact]
	public void WebHooksAndTheGatesStayInForce()
	{
		// the shipped config keeps the restricted partner version: no sign-in, Coruscant only
		Assert.True(GlobalInGameData._pIsPartnerVersion);
		Assert.False(GlobalInGameData._pUseLegoId);
		Assert.False(GameDefines.IsMissionImplemented(MISSION.TATOOINE_1));

		// calls out to the page go through the configured javascript namespace
		_root.getChild("config").getChild("javascriptNamespace").Text = "yoda";
		TextWriter console = Console.Out;
		StringWriter page = new StringWriter();
		// ExternalCall output is caught from Console, which is restored in finally even if the
		// call throws.
		Console.SetOut(page);
		try { ExternalMessageHandler.ExternalCall("OnLevelEnd", 3); }
		finally { Console.SetOut(console); }
		Assert.Contains("Application.ExternalCall: yoda.OnLevelEnd(3)", page.ToString());

		// a DeepThought object off its trusted domains destroys itself
		GameObject dt = new GameObject("DeepThought");
		dt.SetActive(false);
		DeepThoughtBehaviour behaviour = dt.AddComponent<DeepThoughtBehaviour>();
		behaviour.allowAllDomains = false;
		behaviour.trustedDomains = new[] { "http://games.example.com/" };
		dt.SetActive(true);
		// Unity's == reports a destroyed object as null, so this checks that activation destroyed
		// it.
		Assert.True(dt == null);
	}
}
