/*
 * Runs the main mission picker, showing one planet at a time. The screen keeps its own planet
 * index: it is copied from GlobalInGameData on entry and moved by the left and right arrows across
 * unlocked planets. SetGuiElements redraws the name, completion percent, mission buttons and bonus
 * buttons for that index. Play buttons only record the choice and follow a link. OnScreenLeave
 * then writes planet, mission and level name to GlobalInGameData and saves the last mission played
 * for the player's allegiance. The editor-only combat arena path skips that commit.
 */
using UnityEngine;
using Object=UnityEngine.Object;

public class ScreenControllerMissionSelect : ScreenController
{   	
	//Ed Objects
	public GUIEd_Object _planetNameLbl_Ed;
	public GUIEd_Object _percentTxt_Ed;
	
	public GUIEd_Object _combatArenaButton_Ed;
	public GUIEd_Object _leftButton_Ed;
	public GUIEd_Object _rightButton_Ed;
	public GUIEd_Object _pulsingImage_Ed;
	
	//mission play
	public MissionElement[] _missionBtns = new MissionElement[4];
	public BonusMissionElement[] _bonusMissionBtns = new BonusMissionElement[2];
	
	//internals
	private GUIObject _planetNameLbl = null;
	private GUIObject _percentTxt;
	private GUIObject _combatArenaButton = null;
	private GUIObject _leftButton = null;
	private GUIObject _rightButton = null;
	private GUIObject _pulsingImage = null;
	
	/// <summary>
	/// The pulse runs the icon alpha between this value and 1.
	/// </summary>
	private const float _cMinPulseIconAlpha = 0.25f;
	
	/// <summary>
	/// This is a local copy of the planet index. It is written back to GlobalInGameData only in
	/// OnScreenLeave.
	/// </summary>
	private int _currentPlanetIndex = 0;
	/// <summary>
	/// This holds a MISSION enum as an int and is turned back into the enum when leaving.
	/// </summary>
	private int _missionSelected = 0;
	
	/// <summary>
	/// The combat arena button sets this flag, each screen entry clears it, and OnScreenLeave
	/// checks it to pick the combat level instead of the selected mission.
	/// </summary>
	private bool _combatArenaRequested = false;
	
	/// <summary>
	/// SetGuiElements derives this from whether Tatooine is unlocked. The pulse decision in
	/// OnLocationChangeInherited reads it.
	/// </summary>
	private bool _moreThanOnePlanetUnlocked = false;
	
	//pulse icon if 0 unlocked
	private bool _pulseMissionIcon = false;
	
	protected override void OnInitialiseInherited()
	{
	}
	
	protected override void OnScreenActivatedInherited ()
	{
		
	}
	
	protected override void OnScreenDeactivatedInherited ()
	{
	}
	
	protected override void OnLocationChangeInherited(string[] info)
	{
		GlobalInGameData.restartMenuMusic();
		_combatArenaRequested = false;
		_currentPlanetIndex = GlobalInGameData._pCurrentPlanetIndex;
		// This must run before the pulse check below, because it refreshes
		// _moreThanOnePlanetUnlocked.
		SetGuiElements(false);
		//determine pulse icon
		_pulseMissionIcon = false;
		// The icon pulses only while the arrows are hidden, the CORUSCANT_2 start flag is read
		// successfully, and that flag is 0.
		if(!_moreThanOnePlanetUnlocked && GlobalInGameData._pGameDataFacade.ManageLevelData(false,GameDataFacade.DATA_PARAM.DATA_START_LEVELS,ref GlobalDefines.GameDefines._globalDummyValue,GlobalDefines.MISSION.CORUSCANT_2))
		{
			_pulseMissionIcon = (GlobalDefines.GameDefines._globalDummyValue.getNumber() == 0);
		}
		
		if(_pulsingImage != null)
		{
			// Alpha is reset to full, so an icon that stops pulsing does not stay partly faded.
			_pulsingImage.alphaInShader = 1f;
		}
	}
		
	protected override void OnUpdateInherited()
	{
		if(_pulsingImage != null && _pulseMissionIcon)
		{
			//pulse alpha between the minimum and 1
			_pulsingImage.alphaInShader = _cMinPulseIconAlpha + ((1 - _cMinPulseIconAlpha) * (Mathf.Sin(Time.realtimeSinceStartup * 5f) + 1f) * 0.5f);
		}
	}
		
	//BUTTON LOGIC - referenced through button events in the editor
	
	//*****combat arena btn
	public void OnCombatArenaPressed()
	{
		// Outside the editor the press does nothing, matching the button being shown only in the
		// editor.
		if(!Application.isEditor)
		{
			return;
		}
		
		_combatArenaRequested = true;
		
		FollowLink("BuildingScreen", true);
	}
	
	//*****play level btn
	public void OnMissionPlayPressed(GUIEd_Object btnPressed)
	{
		if(_missionBtns == null || _missionBtns.Length <= 0)
		{
			return;
		}
		
		bool found = false;
		foreach(MissionElement mObj in _missionBtns)
		{
			if(mObj == null)
			{
				continue;
			}
			if(!mObj._unlocked)
			{
				continue;
			}
			
			// Mission entries match on the single whole-button name, unlike bonus entries, which
			// match on a list.
			if(mObj._buttonGoName != btnPressed.gameObject.name)
			{
				continue;
			}
			
			// Only the choice is stored here; the globals are written in OnScreenLeave.
			_missionSelected = (int)mObj._missionToLaunch[_currentPlanetIndex];
			
			found = true;
			break;
		}
		
		if(found)
		{
			FollowLink("GameBrief", true);
		}
	}
	
	//*****play bonus level btn
	public void OnBonusMissionPlayPressed(GUIEd_Object btnPressed)
	{
		if(_bonusMissionBtns == null || _bonusMissionBtns.Length <= 0)
		{
			return;
		}
		
		bool found = false;
		foreach(BonusMissionElement bObj in _bonusMissionBtns)
		{
			if(bObj == null)
			{
				continue;
			}
			if(!bObj._unlocked)
			{
				continue;
			}
			
			if(!bObj._buttonGoNames.Contains(btnPressed.gameObject.name))
			{
				continue;
			}
			
			//check for platform restriction for this mission
			if(!GlobalDefines.GameDefines.IsMissionAvailableOnPlatform(bObj._missionToLaunch[_currentPlanetIndex]))
			{
				OnPopUp(true);
				FollowLink("popUpBonus");
				return;
			}

			_missionSelected = (int)bObj._missionToLaunch[_currentPlanetIndex];
			
			found = true;
			break;
		}
		
		if(found)
		{
			FollowLink("MiniLevel_Brief", true);
		}
	}
	
	//left and right
	public void OnRightPressed()
	{
		bool found = false;
		
		// This steps forward with wraparound until a planet reports unlocked. With, say, five
		// planets and index 4, the next planet tried is 0.
		while(!found)
		{
			_currentPlanetIndex += 1;
			if(_currentPlanetIndex >= (int)GlobalDefines.PLANET.NUM_PLANETS)
			{
				_currentPlanetIndex = 0;
			}
			
			found = GlobalInGameData._pGameDataFacade.IsPlanetUnlocked((GlobalDefines.PLANET)_currentPlanetIndex);
		}
		
		SetGuiElements();
	}
	
	public void OnLeftPressed()
	{
		bool found = false;
		
		while(!found)
		{
			// This steps backward with wraparound, so with five planets index 0 moves to 4 and
			// then on to earlier planets until an unlocked one is found.
			_currentPlanetIndex -= 1;
			if(_currentPlanetIndex < 0)
			{
				_currentPlanetIndex = (int)GlobalDefines.PLANET.NUM_PLANETS - 1;
			}
			
			found = GlobalInGameData._pGameDataFacade.IsPlanetUnlocked((GlobalDefines.PLANET)_currentPlanetIndex);
		}
		
		SetGuiElements();
	}
	
	protected override void OnScreenLeave ()
	{
		base.OnScreenLeave ();
		
		// The combat arena path sets only the level name. It leaves the planet, the mission and
		// the saved last level untouched.
		if(_combatArenaRequested)
		{
			GlobalInGameData._pLevelToLoad = "CombatArena";
			return;
		}
		
		GlobalInGameData._pCurrentPlanetIndex = _currentPlanetIndex;
		GlobalInGameData._pCurrentMission = (GlobalDefines.MISSION)_missionSelected;
		GlobalInGameData._pLevelToLoad = GlobalDefines.GameDefines._cMissionLevelNames[(int)GlobalInGameData._pCurrentMission];
		
		if(GlobalInGameData._pGameDataFacade != null)
		{
			// The last level played is stored under a separate key for each allegiance.
			GameDataFacade.DATA_PARAM paramToChange = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI) ? GameDataFacade.DATA_PARAM.LAST_LEVEL_PLAYED_JEDI : GameDataFacade.DATA_PARAM.LAST_LEVEL_PLAYED_SITH;
			// The value goes through the shared dummy value: the true flag writes it, and the menu
			// data target is then saved.
			GlobalDefines.GameDefines._globalDummyValue.setNumber(_missionSelected);
			GlobalInGameData._pGameDataFacade.ManageGameData(true,paramToChange,ref GlobalDefines.GameDefines._globalDummyValue);
			GlobalInGameData._pGameDataFacade.Save(GlobalDefines.GameDefines._cSaveTarget_MenuData);
		}
	}
	
	protected override void OnBackPressed()
	{
		if(SoundManager.Instance != null){
			SoundManager.Instance.PlayOneShotSoundGui("gu_back_01");
		}
		
		if(GlobalInGameData._pUsePlanetSelectScreen)
		{
		    // Back leads to the planet picker or the main menu, depending on the global flag.
		    FollowLink("PlanetSelect",true);
		}
		else
		{
			FollowLink("MainMenu",true);
		}
	}
	
	public override void OnUserSignedIn()
	{
		base.OnUserSignedIn();
		
		SetGuiElements(false);
	}
	
	private void SetGuiElements(bool justButtons=false)
	{
		if(_pulsingImage != null)
		{
			// Each redraw starts the pulsing icon at full alpha. OnUpdateInherited lowers it again
			// only while a pulse is wanted.
			_pulsingImage.alphaInShader = 1f;
		}
		
		if(_planetNameLbl != null)
		{
			_planetNameLbl.guiText = GlobalDefines.GameDefines.GetPlanetNameFromType((GlobalDefines.PLANET)_currentPlanetIndex);
		}
		
		if(_percentTxt != null)
		{
			if(GlobalInGameData._pGameDataFacade != null)
			{
				// The completion value is printed followed by a percent sign. For example, 40
				// shows as "40%".
				_percentTxt.guiText = GlobalInGameData._pGameDataFacade.WorkOutPlanetCompletion((GlobalDefines.PLANET)_currentPlanetIndex).ToString() + "%";
			}
		}
		
		if(_combatArenaButton != null)
		{
			_combatArenaButton.active = Application.isEditor;
		}
		
		// Both arrows depend only on Tatooine being unlocked.
		_moreThanOnePlanetUnlocked = GlobalInGameData._pGameDataFacade.IsPlanetUnlocked(GlobalDefines.PLANET.TATOOINE); //so this will determine whether it can arrow over to geo
		
		if(_leftButton != null)
		{
			_leftButton.active = _moreThanOnePlanetUnlocked;
		}
		if(_rightButton != null)
		{
			_rightButton.active = _moreThanOnePlanetUnlocked;
		}
		
		//bonus buttons
		if(_bonusMissionBtns != null)
		{
			foreach(BonusMissionElement bObj in _bonusMissionBtns)
			{
				if(bObj == null)
				{
					continue;
				}
				
				// A NO_MISSION slot hides the whole button and skips the rest, leaving _unlocked
				// as it was.
				if(bObj._missionToLaunch[_currentPlanetIndex] == GlobalDefines.MISSION.NO_MISSION)
				{
					//disable
					if(bObj._wholeButton != null){
						bObj._wholeButton.active = false;
					}
					continue;
				}
				
				// A failed read keeps the previous _unlocked value. A partner version may then
				// re-lock a mission that is restricted on this platform.
				if(GlobalInGameData._pGameDataFacade.ManageLevelData(false,GameDataFacade.DATA_PARAM.DATA_START_LEVELS,ref GlobalDefines.GameDefines._globalDummyValue,bObj._missionToLaunch[_currentPlanetIndex]))
				{
					bObj._unlocked = (GlobalDefines.GameDefines._globalDummyValue.getNumber() == 1);
					
					//check for values on platform restricted bonus missions
					if(bObj._unlocked && GlobalInGameData._pIsPartnerVersion && !GlobalInGameData._pShowLockedBonusMissions)
					{
						bObj._unlocked = GlobalDefines.GameDefines.IsMissionAvailableOnPlatform(bObj._missionToLaunch[_currentPlanetIndex]);
					}
				}
				
				if(bObj._wholeButton != null)
				{
					bObj._wholeButton.active = true;
					bObj._wholeButton.interactive = bObj._unlocked;
				}
				if(bObj._jediButton != null)
				{
					bObj._jediButton.active = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI);
				}
				if(bObj._sithButton != null)
				{
					bObj._sithButton.active = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.SITH);
				}
				if(bObj._letterText != null)
				{
					bObj._letterText.active = bObj._unlocked;
					if(bObj._unlocked)
					{
						bObj._letterText.guiText = GlobalDefines.GameDefines.GetLetterIdentifierForMission(bObj._missionToLaunch[_currentPlanetIndex]);
					}
				}
				if(bObj._lockedIcon != null)
				{
					bObj._lockedIcon.active = !bObj._unlocked;
				}
				// Bonus images switch only when the array covers every planet. Only the image at
				// the current planet index is shown.
				if(bObj._images != null && bObj._images.Length >= (int)GlobalDefines.PLANET.NUM_PLANETS)
				{
					int imgIdx = 0;
					for(imgIdx=0; imgIdx<bObj._images.Length; imgIdx++)
					{
						if(bObj._images[imgIdx] == null)
						{
							continue;
						}
						
						bObj._images[imgIdx].active = (imgIdx == _currentPlanetIndex);
					}
				}
			}
		}
		
		if(_missionBtns != null)
		{
			foreach(MissionElement mObj in _missionBtns)
			{
				if(mObj == null)
				{
					continue;
				}
				
				if(mObj._missionToLaunch[_currentPlanetIndex] == GlobalDefines.MISSION.NO_MISSION)
				{
					//disable
					if(mObj._wholeButton != null){
						mObj._wholeButton.active = false;
					}
					continue;
				}
				
				// This uses the same start-levels read as the bonus entries, with no platform
				// check.
				if(GlobalInGameData._pGameDataFacade.ManageLevelData(false,GameDataFacade.DATA_PARAM.DATA_START_LEVELS,ref GlobalDefines.GameDefines._globalDummyValue,mObj._missionToLaunch[_currentPlanetIndex]))
				{
					mObj._unlocked = (GlobalDefines.GameDefines._globalDummyValue.getNumber() == 1);
				}
				
				if(mObj._wholeButton != null)
				{
					mObj._wholeButton.active = true;
					mObj._wholeButton.interactive = mObj._unlocked;
				}
				if(mObj._locked != null)
				{
					mObj._locked.active = !mObj._unlocked;
				}
				
				// This reads the star count for the mission and lights that many stars from the
				// left. With 2 stars earned and 3 slots, slots 0 and 1 light up. A failed read
				// counts as 0, so no stars light.
				if(mObj._stars != null && mObj._stars.Length > 0)
				{
					int starCount = 0;
					
					//get stars
					if(GlobalInGameData._pGameDataFacade.ManageLevelData(false,GameDataFacade.DATA_PARAM.LVL_STARS,ref GlobalDefines.GameDefines._globalDummyValue,mObj._missionToLaunch[_currentPlanetIndex]))
					{
						starCount = (int)GlobalDefines.GameDefines._globalDummyValue.getNumber();
					}
					
					//set
					for(int s=0; s<mObj._stars.Length; s++)
					{
						if(mObj._stars[s] == null)
						{
							continue;
						}
						else
						{
							mObj._stars[s].active = (s < starCount);
						}
					}
				}
				
				// Mission images need only a non-empty array, unlike bonus images.
				if(mObj._images != null && mObj._images.Length > 0)
				{
					int imgIdx = 0;
					for(imgIdx=0; imgIdx<mObj._images.Length; imgIdx++)
					{
						if(mObj._images[imgIdx] == null)
						{
							continue;
						}
						
						mObj._images[imgIdx].active = (imgIdx == _currentPlanetIndex);
					}
				}
			}
		}
	}
	
	protected override void OnFindGuiObjects()
	{
		_planetNameLbl = null;
		if(_planetNameLbl_Ed != null)
		{
			// The planet name label resolves its text under the achievements localisation root,
			// which is set before the lookup.
			_planetNameLbl_Ed._pOverrideLocalisationRoot = GlobalDefines.GameDefines._cLocalisationOverride_Achievements;
			FindSingleGuiObject(ref _planetNameLbl_Ed, ref _planetNameLbl);
		}
		
		FindSingleGuiObject(ref _percentTxt_Ed, ref _percentTxt);
		
		FindSingleGuiObject(ref _combatArenaButton_Ed, ref _combatArenaButton);
		
		FindSingleGuiObject(ref _leftButton_Ed, ref _leftButton);		
		FindSingleGuiObject(ref _rightButton_Ed, ref _rightButton);
		
		FindSingleGuiObject(ref _pulsingImage_Ed, ref _pulsingImage);
		
		//mission buttons buttons
		if(_missionBtns != null)
		{
			foreach(MissionElement mObj in _missionBtns)
			{
				if(mObj == null)
				{
					continue;
				}
				
				FindSingleGuiObject(ref mObj._wholeButton_Ed, ref mObj._wholeButton);
				
				FindSingleGuiObject(ref mObj._locked_Ed, ref mObj._locked);
				
				if(mObj._stars_Ed == null || mObj._stars_Ed.Length == 0)
				{
					mObj._stars = null;
				}
				else
				{
					// The runtime array matches the editor array's length. A null editor slot
					// leaves a null runtime slot, which SetGuiElements skips.
					mObj._stars = new GUIObject[mObj._stars_Ed.Length];
					for(int i=0; i<mObj._stars_Ed.Length; i++)
					{
						if(mObj._stars_Ed[i] == null)
						{
							continue;
						}
						FindSingleGuiObject(ref mObj._stars_Ed[i], ref mObj._stars[i]);
					}
				}
				
				if(mObj._images_Ed == null || mObj._images_Ed.Length == 0)
				{
					mObj._images = null;
				}
				else
				{
					mObj._images = new GUIObject[mObj._images_Ed.Length];
					for(int i=0; i<mObj._images_Ed.Length; i++)
					{
						if(mObj._images_Ed[i] == null)
						{
							continue;
						}
						FindSingleGuiObject(ref mObj._images_Ed[i], ref mObj._images[i]);
					}
				}
				
				// This name is what OnMissionPlayPressed compares presses against. Without a whole
				// button it gets the invalid-string marker.
				mObj._buttonGoName = mObj._wholeButton_Ed != null ? mObj._wholeButton_Ed.gameObject.name : GlobalDefines.GameDefines._cInvalidString;
			}
		}
		
		//bonus buttons
		if(_bonusMissionBtns != null)
		{
			foreach(BonusMissionElement mObj in _bonusMissionBtns)
			{
				if(mObj == null)
				{
					continue;
				}
				
				FindSingleGuiObject(ref mObj._wholeButton_Ed, ref mObj._wholeButton);
				
				FindSingleGuiObject(ref mObj._jediButton_Ed, ref mObj._jediButton);
				FindSingleGuiObject(ref mObj._sithButton_Ed, ref mObj._sithButton);
				FindSingleGuiObject(ref mObj._lockedIcon_Ed, ref mObj._lockedIcon);
				FindSingleGuiObject(ref mObj._letterText_Ed, ref mObj._letterText);
				
				// Names are appended on each lookup pass, so duplicates can build up. They do not
				// change the Contains test.
				if(mObj._jediButton_Ed != null)
				{
					mObj._buttonGoNames.Add(mObj._jediButton_Ed.gameObject.name);
				}
				if(mObj._sithButton_Ed != null)
				{
					mObj._buttonGoNames.Add(mObj._sithButton_Ed.gameObject.name);
				}
				
				if(mObj._images_Ed == null || mObj._images_Ed.Length == 0)
				{
					mObj._images = null;
				}
				else
				{
					mObj._images = new GUIObject[mObj._images_Ed.Length];
					for(int i=0; i<mObj._images_Ed.Length; i++)
					{
						if(mObj._images_Ed[i] == null)
						{
							continue;
						}
						FindSingleGuiObject(ref mObj._images_Ed[i], ref mObj._images[i]);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Serializable, so the public fields are filled in the inspector. The internal fields are
	/// filled at runtime by OnFindGuiObjects and SetGuiElements.
	/// </summary>
	[System.Serializable]
	public class MissionElement
	{
		/// <summary>
		/// This holds one mission per planet index. NO_MISSION hides the button for that planet.
		/// </summary>
		public GlobalDefines.MISSION[] _missionToLaunch = new GlobalDefines.MISSION[(int)GlobalDefines.PLANET.NUM_PLANETS];
		public GUIEd_Object _wholeButton_Ed;
		public GUIEd_Object _locked_Ed;
		
		/// <summary>
		/// Star slots light up in order up to the saved star count.
		/// </summary>
		public GUIEd_Object[] _stars_Ed = new GUIEd_Object[3];
		public GUIEd_Object[] _images_Ed = new GUIEd_Object[(int)GlobalDefines.PLANET.NUM_PLANETS];
		
		internal bool _unlocked = false;
		internal string _buttonGoName;
		
		internal GUIObject _wholeButton;
		internal GUIObject _locked;
		
		internal GUIObject[] _stars;
		internal GUIObject[] _images;
	}
}
