/*
 * Keeps one controller object alive across scene loads that ticks the player and AI squads and the
 * checkpoint monitor each frame, and brackets each level with start and finish handling.
 * OnLevelStart enables movement, starts mission music, clears checkpoints and sends start metrics.
 * OnLevelFinish counts stars from achievement stats, stores a higher star count in level
 * progression through GameDataFacade, may advance to the next planet and saves, then clears
 * squads, pools and the camera before loading the "Empty" scene. Escape in Update asks the player
 * to confirm quitting.
 */
using UnityEngine;

public class ScriptCoreController : MonoBehaviour 
{
	#region Public Functions
    public void Awake()
    {
		// Needed because OnLevelFinish loads another scene; without it this object, and with it
		// the squad updates below, would be destroyed on that load.
		DontDestroyOnLoad(gameObject);
		gameObject.name = GlobalDefines.GameDefines._cNameScriptCoreController;
		Debug.Log( "ScriptCoreController Created...................." );
		
		// Setting some defaults - this is where we change these, not in prefabs or Actor class
		SquadPlayer._pInstance._pMaxTargetersPerTarget = GlobalDefines.GameDefines._cSquadMaxTargetersPlayer;
		// Targeter limits for both squads are set once here, at creation.
		SquadAi._pInstance._pMaxTargetersPerTarget = GlobalDefines.GameDefines._cSquadMaxTargetersAi;
    }
	
    void Start()
    {
    }

	void OnDestroy()
	{
	}

	public void OnLevelStart() {
		// allow movement inside the level
		GlobalInGameData._pCanMove = true;
		// mark as in level, used for customised behaviour within UI
		GlobalInGameData._pIsInLevel = true;
		// Starts music
		SoundManager.Instance.StartMissionMusic();
		
		// clear checkpoint list once we've started the level
		CheckpointMonitor._pInstance.ClearCheckpointList();
		
		//this is where we send custom metrics to analysis 
		Facades<TrackingFacade>.Instance.setMetricData("planet", "" + GlobalInGameData._pCurrentPlanet);
		Facades<TrackingFacade>.Instance.setMetricData("mission", "" + GlobalInGameData._pCurrentMission);
		
		Facades<TrackingFacade>.Instance.setMetricData("missionLabel", "Mission - " + GlobalInGameData._pCurrentMission);
		
		//------ send metrics
		Facades<TrackingFacade>.Instance.LogCustomMetric("StartMission");
		Facades<TrackingFacade>.Instance.LogCustomMetric("Start" + GlobalInGameData._pCurrentPlanet);
		Facades<TrackingFacade>.Instance.LogCustomMetric("StartAMission");
	}
	
	/// <summary>
	/// The restart flag only decides whether cheats are turned off further down.
	/// </summary>
	public void OnLevelFinish(bool _isLevelRestarting = false) {
		// cant move outside a level
		GlobalInGameData._pIsInLevel = false;
		
		// clear tutorial box
		if(ScreenControllerHud.Instance != null) {
			ScreenControllerHud.Instance.HideTutorialBox();
			ScreenControllerHud.Instance.HideAchievementBox();
		}
		
		// Save any unlocked achievements
		if(AchievementSystem.Instance != null) {
			AchievementSystem.Instance.SaveData();
		}

		// While rank monitoring is on, the star and progression logic is skipped and only the rank
		// monitor saves.
		if( GlobalInGameData._pIsMonitoringRank != true )
		{
			if( GlobalInGameData._pGameDataFacade != null )
			{
				string pAllegianceString = ActorAllegiance._pPlayerAllegiance.ToString();
				string pTutorialString = "Sith";
				if( ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI )
				{
					pTutorialString = "Jedi";
				}
				string pCurrentPlanetStr = GlobalDefines.GameDefines.GetPlanetNameFromType(GlobalInGameData._pCurrentPlanet);
				GlobalDefines.PLANET pFinishedPlanet = GlobalInGameData._pCurrentPlanet;

				// Example: for the mission at enum index 4 playing as Jedi, the stats checked are
				// "level5Star1Jedi" to "level5Star3Jedi"; any allegiance other than JEDI uses the
				// "Sith" suffix.
				string pDataName = "level" + ((int)GlobalInGameData._pCurrentMission+1).ToString() + "Star";
				int iNumberOfStars = 0;
				for( int i = 0; i < 3; i++ )
				{
					string pStarResultName = pDataName + (i + 1) + pTutorialString;
					bool bStarEarned = AchievementSystem.Instance.stats.GetStatBoolean( pStarResultName );
					if( bStarEarned == true )
					{
						iNumberOfStars += 1;
					}
				}

				int _numStarsCurrentSave = 0;
				// If the lookup fails, the saved count stays 0, so any stars earned will be
				// written.
				if( GlobalInGameData._pGameDataFacade.ManageLevelData( false, GameDataFacade.DATA_PARAM.LVL_STARS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalInGameData._pCurrentMission ) )
				{
					_numStarsCurrentSave = (int)GlobalDefines.GameDefines._globalDummyValue.getNumber(); 
				}
				// Stars only ever rise: saved 2 and earned 1 writes nothing, saved 1 and earned 3
				// writes 3.
				if( _numStarsCurrentSave < iNumberOfStars )
				{
					GlobalDefines.GameDefines._globalDummyValue.setNumber(iNumberOfStars); 
					GlobalInGameData._pGameDataFacade.ManageLevelData( true, GameDataFacade.DATA_PARAM.LVL_STARS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalInGameData._pCurrentMission );
				}
				if( GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.CORUSCANT_3 )
				{
					// Only the first time this mission earns any stars (saved 0, now above 0) sets
					// the rate prompt flag.
					if( _numStarsCurrentSave <= 0 && iNumberOfStars > 0  )
					{
						GlobalInGameData._pRateAppPrompt = true;
					}
				}
				// Progress is saved only when at least one star was earned and the mission index
				// is at or below _cLastMissionIndex.
				if( iNumberOfStars > 0 && (int)GlobalInGameData._pCurrentMission <= GlobalDefines.GameDefines._cLastMissionIndex )
				{
					// unlock the new planet if we just finished the last level on this planet
					if( GlobalInGameData._pCurrentMission != GlobalDefines.MISSION.CORUSCANT2_4 && GlobalDefines.GameDefines.IsLastMissionOnPlanet( GlobalInGameData._pCurrentMission ) )
					{
						GlobalInGameData._pJustUnlockedNewPlanet = true;
						// Moves to the next value in the PLANET enum, so this relies on planets
						// being declared in play order; CORUSCANT2_4 is excluded from this
						// advance.
						GlobalInGameData._pCurrentPlanet = GlobalInGameData._pCurrentPlanet + 1;
						GlobalInGameData._pContinueMission = (int)GlobalDefines.GameDefines.GetFirstMissionOnPlanet( GlobalInGameData._pCurrentPlanet );
					}
				
					// save progress after updating xml with anything related to this mission
					GlobalInGameData._pGameDataFacade.Save( GlobalDefines.GameDefines._cSaveTarget_LevelProg );
					// The new-achievements flag is copied before the menu data save.
					GlobalInGameData._pHasUnlockedAchievement = GlobalInGameData._pHasNewAchievments;
					GlobalInGameData._pGameDataFacade.Save( GlobalDefines.GameDefines._cSaveTarget_MenuData );	
				}
				// UnlockBonusLevelsForCurrentMission sets the unlock value to 1 for each child of
				// the current mission's bonusUnlocks node whose name contains "bonus", then marks
				// bonus missions as unlocked.
				if( iNumberOfStars > 0 && (int)GlobalInGameData._pCurrentMission <= GlobalDefines.GameDefines._cLastMissionIndex )
				{
					// ONLY unlock bonus missions for main 15 missions
					GlobalInGameData._pGameDataFacade.UnlockBonusLevelsForCurrentMission();
				}
				

				//------ send metrics
				Facades<TrackingFacade>.Instance.LogCustomMetric("EndMission");
				Facades<TrackingFacade>.Instance.setMetricData("stars", iNumberOfStars.ToString());
				Facades<TrackingFacade>.Instance.LogCustomMetric("Complete" + pFinishedPlanet);
			}
		}
		else
		{
			// In rank mode, the rank monitor's data is saved instead.
			GlobalInGameData._pRankMonitor.SaveData();
		}
		
		
		// turn off all cheats if were not restarting immediately
		if(!_isLevelRestarting && GlobalInGameData._pIsMonitoringRank == false) {
			// Cheats stay on across an immediate restart and in rank mode.
			CheatMonitor._pInstance.DisableAllCheats();
		}

        // Save state
        if (Facades<UserAccountFacade>.Instance.isSignedIn) 
		{
            // Only signed-in users have their account state saved.
            Facades<UserAccountFacade>.Instance.SaveState();
        }

        // If foundry exists reset the tutorial state
        if (TutorialSystem.Instance != null)
        {
            TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.UNSET);
        }

		//--------------------   CLEARING DATA HACK
						// disable and remove all the actors
						SquadPlayer._pInstance.ClearAllMembers(true);
						SquadAi._pInstance.ClearAllMembers(true);
						// The squads are emptied and all actors freed, then the ammo, weapon and
						// character pools and the dummy-target actors, before the scene change.
						Actor.FreeAllActors();
						
                        AmmoPool._pInstance.ClearAmmoPool();
						
                        WeaponPool._pInstance.ClearWeaponPool();
						
                        CharacterPool._pInstance.ClearCharacterPool();

						ActorPool._pInstance.ClearActorPoolOfClassType( GlobalDefines.CLASS.DUMMY_TARGET );
		//--------------------   END - CLEARING DATA HACK
		
		if(GlobalInGameData._pActiveCamera != null) {
			Destroy(GlobalInGameData._pActiveCamera.gameObject);		
		}
		
		// return to the menu
			Application.LoadLevel("Empty");
	}
    
    private void Update()
    {
		// Both squads and the checkpoint monitor are ticked from here, so their updates run only
		// while this object exists.
		SquadPlayer._pInstance.Update();
		SquadAi._pInstance.Update();
		CheckpointMonitor._pInstance.Update();

        // The LEGO ID request is polled each frame only while config loading uses it and the
        // facade exists.
        if (GlobalInGameData._pLoadingConfigThroughLegoId && Facades<LEGOIDFacade>.Instance != null) Facades<LEGOIDFacade>.Instance.UpdateInternetRequest();

        // if 'esc' - then prompt to quit game
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AskIfUserWantsToQuit();
        }
    }

	private void FixedUpdate()
	{
		SquadPlayer._pInstance.FixedUpdate();
		SquadAi._pInstance.FixedUpdate();
	}

    public void AskIfUserWantsToQuit()
    {
        // "Yes" calls Application.Quit; "No" gets the empty method below as its callback.
        Facades<UserAccountFacade>.Instance.ShowUserNotification("SaveFlow/Confirm", "SaveFlow/Quit", "SaveFlow/Yes", Application.Quit, "SaveFlow/No", EmptyFunctionWithNoPurposeButToKeepTechHappy);
    }
    /// <summary>
    /// Gives the "No" choice a delegate to call; choosing it does nothing further.
    /// </summary>
    public void EmptyFunctionWithNoPurposeButToKeepTechHappy()
    {
    }

    private void OnDrawGizmos()
    {
        // Only the player squad draws gizmos.
        SquadPlayer._pInstance.OnDrawGizmos();
    }
	#endregion
}
