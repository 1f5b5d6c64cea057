/*
 * Drives the mission briefing screen. On activation it builds localisation keys for each goal from
 * the player's allegiance, the planet name and the mission sub-index, and shows either the stud
 * goal or the time goal depending on the mission. It also picks the button set and the star ticks
 * by whether the screen was reached from the pause menu. Pressing play from outside the pause menu
 * starts the briefing movie and sets _waitingForVideo. The per-frame update then polls until the
 * movie flag clears and follows the link to BuildingScreen.
 */
using UnityEngine;

using GlobalDefines;

public class ScreenControllerGameBrief : ScreenController
{
	

	// +++++++++ START LOCALISATION VARIABLES +++++++++
	public GUIEd_Object[] _goalDescriptions_Ed;
	public GUIEd_Object _goalStud_Ed;
	public GUIEd_Object _goalTime_Ed;
	public GUIEd_Object flowButtonsNormal;
	public GUIEd_Object flowButtonsDuringGameplay;
	private string _allegianceString;
	private string _planetString;
	private string _missionString;
	private GUIObject[] _goalDescriptions;
	private GUIObject _goalStud;
	private GUIObject _goalTime;
	// +++++++++ END LOCALISATION VARIABLES +++++++++
	
	
	// +++++++ START RESULT TICKS/CROSSES VARIABLES +++++++
	public GUIEd_Object[] _ticks;
	public GUIEd_Object[] _crosses;
	public GUIEd_Object[] _blanks;
	
	// ++++++++ END RESULT TICKS/CROSSES VARIABLES ++++++++
	
	private bool _waitingForVideo;
	
	// ++++++++ START INHERITED UNIQUE METHODS ++++++++
	protected override void OnInitialiseInherited()
	{
	
	}	
	
	protected override void OnScreenActivatedInherited()
	{
		// load in the correct mission briefings
		_allegianceString = ActorAllegiance._pPlayerAllegiance.ToString();
		_planetString = GameDefines.GetPlanetNameFromType ( GlobalInGameData._pCurrentPlanet );
		
		// The key is allegiance, underscore, planet name, then the sub-index with no separator;
		// each goal text then appends "_" and its 1-based number, so the second goal gets
		// _missionString + "_2".
		_missionString = _allegianceString + "_" + _planetString + GlobalInGameData._pMissionSubIndex.ToString();
		
		for(int i = 0; i < _goalDescriptions.Length; i++)
		{
			// Null editor entries are skipped when objects are resolved, which leaves null slots
			// here.
			if  (_goalDescriptions[i] != null)
			{
				_goalDescriptions[i].guiText = _missionString + "_" + (i+1).ToString();
			}
		}
		
		// Only CORUSCANT_3 and TATOOINE_4 show the stud goal; every other mission shows the time
		// goal instead.
		if(
			GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.CORUSCANT_3 
			|| GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.TATOOINE_4			)
		{
			if(_goalStud != null)
			{
			 	_goalStud.visible = true;
			}
			
			if(_goalTime != null)
			{
				_goalTime.visible = false;
			}
		}
		else
		{
			if(_goalStud != null)
			{
				_goalStud.visible = false;
			}
			
			if(_goalTime != null)
			{
				_goalTime.visible = true;
			}
		}
		
		// The pause check is repeated in each button handler; both pause location names count as
		// coming from gameplay.
		bool fromPause = Facades<FlowFacade>.Instance.PreviousLocation == "Pause" || Facades<FlowFacade>.Instance.PreviousLocation == "Pause_MOBILE";
		flowButtonsNormal.gameObject.SetActive(!fromPause);
		flowButtonsDuringGameplay.gameObject.SetActive(fromPause);
		
		// only show ticks if we have the star
		int currentmissionTemp = (int)GlobalInGameData._pCurrentMission + 1;
		string sideTemp = ActorAllegiance._pPlayerAllegiance.ToString();
		string sideTemp2 = ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? "Jedi" : "Sith";
		string planetTemp = GameDefines.GetPlanetNameFromType(GlobalInGameData._pCurrentPlanet);
		string missionNameTemp = sideTemp + "_" + planetTemp + GlobalInGameData._pMissionSubIndex.ToString();
		
		// Worked example: a mission enum value of 4 gives "level5Star", and star two for the Sith
		// side becomes "level5Star2Sith".
		string missionStatString = "level"+currentmissionTemp.ToString()+"Star";

		
		
		// Exactly three stars are handled, so _ticks and _crosses must each hold at least three
		// entries.
		for(int i = 0; i < 3; i++)
		{
			string missionStatNameTemp = missionStatString + (i+1)+ sideTemp2;
			bool justAcquiredProgression = false;
			switch(i)
			{
				// Star flags earned in the current run count only when the screen is opened from
				// pause, because they may not be in the stored stats yet.
				case 0:	if(fromPause)	{justAcquiredProgression = GlobalInGameData._pThisMissionStar1;}	break;
				case 1:	if(fromPause)	{justAcquiredProgression = GlobalInGameData._pThisMissionStar2;}	break;
				case 2:	if(fromPause)	{justAcquiredProgression = GlobalInGameData._pThisMissionStar3;}	break;
			}
			
			bool starProgressInMission = AchievementSystem.Instance.stats.GetStatBoolean(missionStatNameTemp) || justAcquiredProgression;
			
			_ticks[i].gameObject.SetActive(starProgressInMission);
			// Crosses are always hidden, so a missing star simply shows no tick.
			_crosses[i].gameObject.SetActive(false);
		}
		
		for(int i = 0; i < _blanks.Length; i++)
		{
			if (_blanks[i] != null)
			{
				// Blank slots show only outside gameplay, the opposite of the during-gameplay
				// buttons.
				_blanks[i].gameObject.SetActive(!fromPause);
			}
		}
	}
	
	protected override void OnScreenDeactivatedInherited()
	{
	
	}
	
	protected override void OnUpdateInherited()
	{
		// This fires once the movie started by OnPlayPressed is no longer playing; the flag is
		// cleared first so the link is followed only once.
		if(_waitingForVideo && CheckFlag(ScreenController.SCREENFLAG.MoviePlaying) == false)
		{
			_waitingForVideo = false; 
			//reset popup
			OnPopUp(false);
			FollowLink("BuildingScreen", true);
		}
	}
	
	protected override void OnLocationChangeInherited(string[] info)
	{
		// Changing location drops any pending wait so a later screen does not jump to
		// BuildingScreen.
		_waitingForVideo = false;
	}
	
	protected override void OnFindGuiObjects()
	{
		if(_goalDescriptions_Ed == null)
		{
			_goalDescriptions = null;
		}
		else
		{
			_goalDescriptions = new GUIObject[_goalDescriptions_Ed.Length];
			for(int i = 0; i < _goalDescriptions_Ed.Length; i++)
			{
				if(_goalDescriptions_Ed[i] == null)
				{
					continue;
				}
				FindSingleGuiObject(ref _goalDescriptions_Ed[i], ref _goalDescriptions[i]);	
			}
		}
		
		if(_goalStud_Ed == null)
		{
			_goalStud = null;
		}
		else
		{
			FindSingleGuiObject(ref _goalStud_Ed, ref _goalStud);	
		}
		
		if(_goalTime_Ed == null)
		{
			_goalTime = null;
		}
		else
		{
			FindSingleGuiObject(ref _goalTime_Ed, ref _goalTime);	
		}
	}
	// ++++++++ END INHERITED UNIQUE METHODS ++++++++	
	
	
	// +++++++++ START GUI OBJECT FUNCTIONS +++++++++	
	public void OnPlayPressed()
	{

		
		if (Facades<FlowFacade>.Instance.PreviousLocation == "Pause" || Facades<FlowFacade>.Instance.PreviousLocation == "Pause_MOBILE")
		{
			FollowLink("Game", true);
		}
		else
		{
			// The flag is set even if PlayMovie returns false, in which case no popup opens and
			// the next update follows the link straight away.
			_waitingForVideo = true; 
			// Movie table index is [mission, 0, allegiance]; slot 0 holds the briefing movie, and
			// the results screen uses slot 1.
			string movieName2 = GameDefines._cMovieNames[(int)GlobalInGameData._pCurrentMission , 0, (int)ActorAllegiance._pPlayerAllegiance];
			if( PlayMovie( movieName2  ) )
			{
				OnPopUp(true);
			}
		}
	}
	
	protected override void OnBackPressed()
	{
		OnScreenLeave();
	
		//play back sound
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayOneShotSoundGui("gu_back_01");
		}
		// Previous Page
		if(Facades<FlowFacade>.Instance.PreviousLocation == "Pause" || Facades<FlowFacade>.Instance.PreviousLocation == "Pause_MOBILE")
		{
			FollowLink("Game", true);
		}
		else
		{
			FollowLink("MissionSelect", true);
		}
	}	
	
	public void OnSkipPressed()
	{
		if (Facades<FlowFacade>.Instance.PreviousLocation == "Pause" || Facades<FlowFacade>.Instance.PreviousLocation == "Pause_MOBILE")
		{
			FollowLink("Game", true);
		}
	}	
	// +++++++++ END GUI OBJECT FUNCTIONS +++++++++		
}
