using UnityEngine;


public class ScreenControllerBuilding : ScreenController
{
	#region Const Variables

	private const float _cRotDegrees = 60.0f;
	private const float _cRotTimeBetween = 0.5f;

	#endregion

	#region Public Variables

	public string[] _hintTextIds;

	public GUIEd_Object _spinner_Ed;
	public GUIEd_Object _hintLabel_Ed;

	#endregion

	#region Private Variables

	private bool _levelHasStartedLoading;
	private bool _levelHasFinishedLoading;

	private float _timeOfLastRot;

	private GUIObject _spinner;
	private GUIObject _hintLabel;

	#endregion

	#region Screen Controller Base Function Overloads

	protected override void OnInitialiseInherited() {}

	protected override void OnScreenActivatedInherited() {}

	protected override void OnScreenDeactivatedInherited() {}

	protected override void OnLocationChangeInherited(string[] info)
	{
		_levelHasStartedLoading = false;
		_levelHasFinishedLoading = false;
		GlobalInGameData._pPreInitialisedCharacters = false;

		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.StopMusic();
		}

		_timeOfLastRot = Time.realtimeSinceStartup;
		
		if(_hintLabel != null)
		{	
			if(_hintTextIds == null ||
			   _hintTextIds.Length <= 0)
			{
				_hintLabel.active = false;
			}
			else
			{
				_hintLabel.active = true;
				int hintIndex =  Random.Range(0, _hintTextIds.Length);
				if(_hintTextIds[hintIndex] == "HINT_LEVELS_UNLOCKED")
				{
	                GlobalInGameData._pGameDataFacade.ManageLevelData(false, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.TATOOINE_4);
	                if(GlobalDefines.GameDefines._globalDummyValue.getNumber() == 0)
					{
						hintIndex = Random.Range(0, 9);
	                }
	            }
	            _hintLabel.guiText = _hintTextIds[hintIndex];
			}
		}

		if (GlobalDefines.GameDefines.IsFirstMissionOnPlanet(GlobalInGameData._pCurrentMission))
		{
			// store global dummy value
			GlobalDefines.GameDefines._globalDummyValue.setNumber(0);

			//Check whether the NEXT level has been unlocked - if not record a tracking event
			GlobalInGameData._pGameDataFacade.ManageLevelData(false, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalInGameData._pCurrentMission + 1);

			if (GlobalDefines.GameDefines._globalDummyValue.getNumber() == 0)
			{
				Facades<TrackingFacade>.Instance.LogCustomMetric("Unlock"+GlobalInGameData._pCurrentPlanet);
			}

        }

		if (GlobalInGameData._pCurrentMission < GlobalDefines.MISSION.TATOOINE_4 && GlobalInGameData._pCurrentMission != GlobalDefines.MISSION.CORUSCANT2_4)
		{
			// store global dummy value
			GlobalDefines.GameDefines._globalDummyValue.setNumber(1);

			//turn on the next level in the game data for this user
			GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalInGameData._pCurrentMission + 1);
		}

		//Unlock the first mission of EACH implemented planet
		GlobalDefines.GameDefines._globalDummyValue.setNumber(1);
		
		//Geonosis
		if(GlobalDefines.GameDefines.IsPlanetImplemented(GlobalDefines.PLANET.GEONOSIS))
		{
			GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.GEONOSIS_1);
		}

		//Tatooine
		if(GlobalDefines.GameDefines.IsPlanetImplemented(GlobalDefines.PLANET.TATOOINE))
		{
			GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.TATOOINE_1);
		}

		//Coruscant2
		if(GlobalDefines.GameDefines.IsPlanetImplemented(GlobalDefines.PLANET.CORUSCANT2))
		{
			GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.CORUSCANT2_1);
		}

		GlobalInGameData._pHasPlayedAMission = true;

		//save the player data for this user!
		GlobalInGameData._pGameDataFacade.Save(GlobalDefines.GameDefines._cSaveTarget_LevelProg);
		// a new mission: clear the last one's counters and timer, start it in the core (which clears the
		// checkpoint list before the level's build points register), then start loading the level
		// (the screen's AdditiveSceneLoader loads GlobalInGameData._pLevelToLoad)
		GlobalInGameData.ResetGameData();
		GameObject core = GameObject.Find(GlobalDefines.GameDefines._cNameScriptCoreController);
		if(core != null) core.SendMessage("OnLevelStart");
		SendMessage("OnSignal", SendMessageOptions.DontRequireReceiver);
		_levelHasStartedLoading = (GlobalInGameData._pLevelLoading == true);
	}

	protected override void OnUpdateInherited()
	{
		if(this.CheckFlag(ScreenController.SCREENFLAG.IsVisible) == false)
		{
			return;
		}

		if(Time.realtimeSinceStartup - _timeOfLastRot >= _cRotTimeBetween)
		{
			if(_spinner_Ed != null)
			{
				_spinner_Ed.imagerot -= _cRotDegrees;
				_spinner_Ed.PollImageProperties();
				_spinner_Ed.PollBounds();
				_spinner_Ed._object.onChange("imagerot");
				_spinner_Ed._object.Refresh();
			}
			_timeOfLastRot = Time.realtimeSinceStartup;
		}

		if(_levelHasStartedLoading == false)
		{
			_levelHasStartedLoading = (GlobalInGameData._pLevelLoading == true);
		}
		else if(_levelHasStartedLoading == true && _levelHasFinishedLoading == false)
		{
			if(GlobalInGameData._pLevelLoading == false)
			{
				_levelHasFinishedLoading = true;
				Time.timeScale = 0;	// freeze time so we don't miss the intro cut-scene!
			}
		}
		else if(_levelHasFinishedLoading == true)
		{
			if(GlobalInGameData._pPreInitialisedCharacters == false)
			{
				CreateCharacterPoolInstances();
				GlobalInGameData._pPreInitialisedCharacters = true;
			}

			// need to call garbage collector to free up memory up from the expensive operations
			// which we just did of loading the level in and out so that we don't go out-of-memory
			System.GC.Collect();

			FollowLink("Game", true);
		}
	}

	void CreateCharacterPoolInstances()
	{
		int[] characterInstancesNeeded = new int[60];
		SpawnController.CollatePreLevelLaunchCharacterList(ref characterInstancesNeeded);
		BuildPoint.CollatePreLevelLaunchCharacterList(ref characterInstancesNeeded);

		int charTypeIndex = -1;
		foreach(int instancesRequired in characterInstancesNeeded)
		{
			++charTypeIndex;
			if(instancesRequired <= 0)
			{
				continue;
			}

			for(int instanceLoop = 0; instanceLoop < instancesRequired; ++instanceLoop)
			{
				CharacterPool._pInstance.PreMakeCharacterOfType((GlobalDefines.CHARACTER)charTypeIndex);
			}
		}
	}

	protected override void OnFindGuiObjects()
	{
		FindSingleGuiObject(ref _hintLabel_Ed, ref _hintLabel);
		FindSingleGuiObject(ref _spinner_Ed, ref _spinner);
	}

	#endregion

	#region Public Button Delegate Methods

	public void OnShow()
	{}

	public void OnHide()
	{}

	#endregion
}
