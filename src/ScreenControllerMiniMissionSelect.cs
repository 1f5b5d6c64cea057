/*
 * Runs a bonus-mission picker screen. OnFindGuiObjects turns the editor-side GUIEd_Object fields
 * into runtime GUIObjects and records the GameObject names of each bonus entry's buttons.
 * SetGuiElements runs on location change and on user sign-in. It clamps the player rank, shows the
 * matching rank image, and marks each bonus entry locked or unlocked from saved level data.
 * SetGuiElements reads only the runtime objects, so it shows nothing until the lookups have filled
 * them. When a button fires, OnMissionPlayPressed matches its name against the unlocked entries,
 * writes the mission and level name into GlobalInGameData and moves on to the brief screen.
 */
using UnityEngine;
using Object=UnityEngine.Object;

public class ScreenControllerMiniMissionSelect : ScreenController
{   	
	//Ed Objects
	public GUIEd_Object _currentRankLbl_Ed;
	public GUIEd_Object _comingSoonBonus4_Ed;
	public GUIEd_Object _comingSoonBonus5_Ed;
	/// <summary>
	/// Index i is shown when the player's rank is i+1, so entry 0 belongs to rank 1.
	/// </summary>
	public GUIEd_Object[] _rankImagesCurrentEd = new GUIEd_Object[9];
	//mission play
	public BonusMissionElement[] _bonusMissionBtns = new BonusMissionElement[5];
	//internals
	private GUIObject _currentRankLbl = null;
	private GUIObject[] _rankImagesCurrent = new GUIObject[9];
	private GUIObject _comingSoonBonus4 = null;
	private GUIObject _comingSoonBonus5 = null;
	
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
		// Every entry into the screen redraws all widgets, so rank and unlock state come fresh
		// from saved data.
		GlobalInGameData.restartMenuMusic();
		SetGuiElements(false);
	}
		
	protected override void OnUpdateInherited()
	{
	}
	
	protected override void OnBackPressed()
	{
		if(SoundManager.Instance != null){
			SoundManager.Instance.PlayOneShotSoundGui("gu_back_01");
		}
		
	    FollowLink("MainMenu",true);
	}
		
	//BUTTON LOGIC - referenced through button events in the editor
	//*****play level btn
	public void OnMissionPlayPressed(GUIEd_Object btnPressed)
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
			// A locked entry is skipped even if one of its buttons fires.
			if(!bObj._unlocked)
			{
				continue;
			}
			
			// _buttonGoNames holds both the Jedi and Sith button names added in OnFindGuiObjects,
			// so either button matches its entry.
			if(!bObj._buttonGoNames.Contains(btnPressed.gameObject.name))
			{
				continue;
			}
			
			//check for platform restriction for this mission
			if(!GlobalDefines.GameDefines.IsMissionAvailableOnPlatform(bObj._missionToLaunch[GlobalInGameData._pCurrentPlanetIndex]))
			{
				OnPopUp(true);
				FollowLink("popUpBonus");
				return;
			}
			
			GlobalInGameData._pCurrentMission = bObj._missionToLaunch[GlobalInGameData._pCurrentPlanetIndex];
			// The level name table is indexed by the mission enum's integer value.
			GlobalInGameData._pLevelToLoad = GlobalDefines.GameDefines._cMissionLevelNames[(int)GlobalInGameData._pCurrentMission];
			found = true;
			break;
		}
		
		if(found)
		{
			FollowLink("MiniLevel_Brief", true);
		}
	}
		
	public override void OnUserSignedIn()
	{
		base.OnUserSignedIn();
		
		SetGuiElements(false);
	}
	
	private void SetGuiElements(bool justButtons=false)
	{
		if(_currentRankLbl != null)
		{
			// This clamps the rank into 1..9 and writes it back to the global. For example, 0
			// becomes 1 and 12 becomes 9, so the rank-1 index below stays inside the nine text
			// ids.
			if(GlobalInGameData._pRankPlayerCurrent <= 0)
			{
				GlobalInGameData._pRankPlayerCurrent = 1;
			}
			else if(GlobalInGameData._pRankPlayerCurrent > 9)
			{
				GlobalInGameData._pRankPlayerCurrent = 9;
			}
			_currentRankLbl.guiText = GlobalDefines.GameDefines._cRankTextIdNames[GlobalInGameData._pRankPlayerCurrent-1];
		}
		
		if(_rankImagesCurrent != null)
		{
			// currentIdx is incremented before the compare, so the first image pairs with rank 1.
			// With rank 3, only the third image is active.
			int currentIdx = 0;
			foreach(GUIObject btnObj in _rankImagesCurrent)
			{
				currentIdx++;
				if(btnObj == null)
				{
					continue;
				}
				btnObj.active = (currentIdx == GlobalInGameData._pRankPlayerCurrent);
			}
		}
		
		if(_bonusMissionBtns != null)
		{
			foreach(BonusMissionElement bObj in _bonusMissionBtns)
			{
				if(bObj == null)
				{
					continue;
				}
				
				// This reads the start-levels flag into the shared dummy value for slot 0 of the
				// entry. _unlocked changes only when the read succeeds; otherwise it keeps its
				// last value. Unlock state and the letter use slot 0, while launching uses the
				// current planet's slot.
				if(GlobalInGameData._pGameDataFacade.ManageLevelData(false,GameDataFacade.DATA_PARAM.DATA_START_LEVELS,ref GlobalDefines.GameDefines._globalDummyValue,bObj._missionToLaunch[0]))
				{
					bObj._unlocked = (GlobalDefines.GameDefines._globalDummyValue.getNumber() == 1);
					
					//check for values on platform restricted bonus missions
					if(bObj._unlocked && GlobalInGameData._pIsPartnerVersion && !GlobalInGameData._pShowLockedBonusMissions)
					{
						bObj._unlocked = GlobalDefines.GameDefines.IsMissionAvailableOnPlatform(bObj._missionToLaunch[GlobalInGameData._pCurrentPlanetIndex]);
					}
				}
				
				if(bObj._wholeButton != null)
				{
					bObj._wholeButton.active = true;
					// The button stays visible but takes input only when unlocked.
					bObj._wholeButton.interactive = bObj._unlocked;
				}
				if(bObj._jediButton != null)
				{
					// Only the button for the player's current allegiance is shown.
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
						bObj._letterText.guiText = GlobalDefines.GameDefines.GetLetterIdentifierForMission(bObj._missionToLaunch[0]);
					}
				}
				if(bObj._lockedIcon != null)
				{
					bObj._lockedIcon.active = !bObj._unlocked;
				}
			}
		}
		
		// A coming-soon marker appears while its planet is not implemented.
		if(_comingSoonBonus4 != null)
		{
			_comingSoonBonus4.active = !GlobalDefines.GameDefines.IsPlanetImplemented(GlobalDefines.PLANET.GEONOSIS);
		}
		if(_comingSoonBonus5 != null)
		{
			_comingSoonBonus5.active = !GlobalDefines.GameDefines.IsPlanetImplemented(GlobalDefines.PLANET.CORUSCANT2);
		}
	}
	
	protected override void OnFindGuiObjects()
	{
		_currentRankLbl = null;
		if(_currentRankLbl_Ed != null)
		{
			// The override root is set before the lookup, so it is already in place on the object
			// that FindSingleGuiObject receives.
			_currentRankLbl_Ed._pOverrideLocalisationRoot = GlobalDefines.GameDefines._cLocalisationOverride_PlayerRank;
			FindSingleGuiObject(ref _currentRankLbl_Ed, ref _currentRankLbl);
		}
		
		FindSingleGuiObject(ref _comingSoonBonus4_Ed, ref _comingSoonBonus4);	
		FindSingleGuiObject(ref _comingSoonBonus5_Ed, ref _comingSoonBonus5);	
		
		//play buttons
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
				
				// Names are appended on each call, so repeated lookups add duplicates. This leaves
				// the Contains test in OnMissionPlayPressed unchanged.
				if(mObj._jediButton_Ed != null)
				{
					mObj._buttonGoNames.Add(mObj._jediButton_Ed.gameObject.name);
				}
				if(mObj._sithButton_Ed != null)
				{
					mObj._buttonGoNames.Add(mObj._sithButton_Ed.gameObject.name);
				}
			}
		}
		
		// The runtime array is rebuilt to the editor array's length, or left null when that array
		// is empty.
		_rankImagesCurrent = null;
		if(_rankImagesCurrentEd != null && _rankImagesCurrentEd.Length > 0)
		{
			_rankImagesCurrent = new GUIObject[_rankImagesCurrentEd.Length];
			for(int i=0; i<_rankImagesCurrentEd.Length; i++)
			{
				FindSingleGuiObject(ref _rankImagesCurrentEd[i], ref _rankImagesCurrent[i]);
			}
		}
	}
}
