/*
 * Drives the mission-won results screen. On location change it plays the mission's outro movie
 * with a popup and fills three goal rows. Each row gets a localisation key and shows its positive
 * or negative backgrounds according to the stored star stat for that goal. The per-frame update
 * waits for the movie flag to clear, then restarts menu music and closes the popup. Leaving the
 * screen can show a one-time rate-app prompt. Next goes to the achievements screen first when new
 * achievements exist, otherwise to planet or mission select.
 */
using System;
using UnityEngine;

using GlobalDefines;

public class ScreenControllerGameResultsWin : ScreenController
{	

	// +++++++++ START LOCALISATION VARIABLES +++++++++
	[Serializable]
	public class GoalElements
	{
		public GUIEd_Object _goalDescs_Ed;
		
		public GUIEd_Object[] _backPositive_Ed;
		public GUIEd_Object[] _backNegative_Ed;
		
		internal GUIObject _goalDescs;
		
		internal GUIObject[] _backPositive;
		internal GUIObject[] _backNegative;
	}
	public GoalElements[] _goalElements;
	// ++++++++ END LOCALISATION VARIABLES ++++++++
	
	private bool _waitingForMovie;	
	
	// ++++++++ START INHERITED UNIQUE METHODS ++++++++
	protected override void OnInitialiseInherited()
	{
	
	}	
	
	protected override void OnScreenActivatedInherited()
	{
	}	
	
	protected override void OnScreenDeactivatedInherited()
	{
	}

	protected override void OnScreenLeave()
	{
		base.OnScreenLeave();
		
		if (GlobalInGameData._pRateAppPrompt == true)
		{
			// The flag is cleared before the prompt is requested so it is asked for at most once
			// per set.
			GlobalInGameData._pRateAppPrompt = false;
			
			Facades<UserAccountFacade>.Instance.RateApp("Other/RateThisGameTitle", "Other/RateThisGame", "SaveFlow/Yes", "SaveFlow/No",
				UserAccountFacade.RateAppType.ShowOnce);
		}
	}
		
	protected override void OnLocationChangeInherited(string[] info)
	{
		_waitingForMovie = true;
		// Slot 1 of the movie table is this screen's movie, while the briefing screen uses slot 0.
		string movieName = GameDefines._cMovieNames[(int)GlobalInGameData._pCurrentMission , 1, (int)ActorAllegiance._pPlayerAllegiance];
		if( PlayMovie( movieName  ) )
		{
			OnPopUp(true);
		}
		
		// get some other stuffs... 
		string sideTemp = ActorAllegiance._pPlayerAllegiance.ToString();
		string sideTemp2 = ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? "Jedi" : "Sith";
		// When _pJustUnlockedNewPlanet is set, the planet type one below _pCurrentPlanet is used
		// for the keys; otherwise the current planet is used.
		string planetTemp = GlobalDefines.GameDefines.GetPlanetNameFromType(GlobalInGameData._pJustUnlockedNewPlanet == true ? GlobalInGameData._pCurrentPlanet-1 : GlobalInGameData._pCurrentPlanet);
		string missionNameTemp = sideTemp + "_" + planetTemp + GlobalInGameData._pMissionSubIndex.ToString();
		int currentmissionTemp = (int)GlobalInGameData._pCurrentMission + 1;
		
		string missionStatString = "level"+currentmissionTemp.ToString()+"Star";
		
		for(int i = 0; i < 3; i++)
		{
			// Same stat naming as the brief screen, for example mission value 0 and goal three on
			// the Jedi side gives "level1Star3Jedi".
			string missionStatNameTemp = missionStatString + (i+1)+ sideTemp2;
			bool goalResult = AchievementSystem.Instance.stats.GetStatBoolean(missionStatNameTemp);
			Debug.Log("Stat: " + missionStatString + " met = " + goalResult);
			SetGoal(i, goalResult, missionNameTemp + "_" + (i+1));
		}
	}

	protected override void OnUpdateInherited()
	{
		// _waitingForMovie is set on every location change, so this runs once per visit after the
		// movie ends, or on the first update if none started.
		if(_waitingForMovie == true &&  CheckFlag(ScreenController.SCREENFLAG.MoviePlaying) == false)
		{
			//HACK for returning main menu music after coming back from a battle
			GlobalInGameData.restartMenuMusic();
			_waitingForMovie = false;
			OnPopUp(false);
		}
	}

	protected override void OnFindGuiObjects()
	{
		if(_goalElements != null)
		{
			foreach(GoalElements element in _goalElements)
			{
				if(element == null)
				{
					continue;
				}
				// Reset first so an element without an editor object is left null rather than
				// holding an object from an earlier lookup.
				element._goalDescs = null; 
				if(element._goalDescs_Ed != null)
				{
					// The override root is set on the editor object before it is resolved, so the
					// keys written by SetGoal are read under MISSIONBRIEF.
					element._goalDescs_Ed._pOverrideLocalisationRoot = "MISSIONBRIEF";	
					
					FindSingleGuiObject(ref element._goalDescs_Ed, ref element._goalDescs);
				}
				
				if(element._backNegative_Ed == null || element._backNegative_Ed.Length <= 0)
				{
					element._backNegative = null;
				}
				else
				{
					// The runtime array matches the editor array's length, so null editor entries
					// leave null slots that SetGoal skips.
					element._backNegative = new GUIObject[element._backNegative_Ed.Length];
					for(int i = 0; i < element._backNegative_Ed.Length; i++)
					{
						if(element._backNegative_Ed[i] == null)
						{
							continue;
						}

						FindSingleGuiObject(ref element._backNegative_Ed[i], ref element._backNegative[i]);	
					}
				}
				
				if(element._backPositive_Ed == null || element._backPositive_Ed.Length <= 0)
				{
					element._backPositive = null;
				}
				else
				{
					element._backPositive = new GUIObject[element._backPositive_Ed.Length];
					for(int i = 0; i < element._backPositive_Ed.Length; i++)
					{
						if(element._backPositive_Ed[i] == null)
						{
							continue;
						}
						FindSingleGuiObject(ref element._backPositive_Ed[i], ref element._backPositive[i]);	
					}
				}
			}
		}
	}

	// +++++++++ START HELPER FUNCTIONS +++++++++	
	private void SetGoal(int goal, bool positive, string text)
	{
		// Missing or short configuration is tolerated: for example, with two elements, goal index
		// 2 returns without changing anything.
		if(_goalElements == null)
		{
			return;
		}
		if(goal >= _goalElements.Length)
		{
			return;
		}
		if(_goalElements[goal] == null)
		{
			return;
		}

		if(_goalElements[goal]._goalDescs != null)
		{
			_goalElements[goal]._goalDescs.guiText = text;
		}

		if(_goalElements[goal]._backNegative != null)
		{
			foreach(GUIObject element in _goalElements[goal]._backNegative)
			{
				if(element == null)
				{
					continue;
				}
				// Negative and positive backgrounds are set to opposite states, so exactly one
				// group shows per goal.
				element.active = !positive;
			}
		}
				
		if(_goalElements[goal]._backPositive != null)
		{
			foreach(GUIObject element in _goalElements[goal]._backPositive)
			{
				if(element == null)
				{
					continue;
				}
				element.active = positive;
			}
		}					
	}
	// +++++++++ END HELPER FUNCTIONS +++++++++	
	
	// +++++++++ START GUI OBJECT FUNCTIONS +++++++++
	public void OnMainMenuPressed()
	{
		GlobalInGameData._pJustUnlockedNewPlanet = false;
		FollowLink ("MainMenu", true);
	}
	
	public void OnReplayPressed()
	{
		GlobalInGameData._pLevelToLoad = GlobalDefines.GameDefines._cMissionLevelNames[(int)GlobalInGameData._pCurrentMission];
		FollowLink ("BuildingScreen", true);
	}
	
	public void OnNextPressed()
	{
		if (GlobalInGameData._pHasNewAchievments == true)
		{
			// Pending achievements take priority; that screen then decides between planet select
			// and mission select itself.
			FollowLink ("GameResults_Achievements", true);
			return;
		}
		
		// if its the first time we have completed a battle with a planet, and its gotten us to a new planet
		if(GlobalInGameData._pJustUnlockedNewPlanet && GlobalInGameData._pUsePlanetSelectScreen)
		{
			// Cleared before leaving so later visits go to mission select instead of planet select
			// again.
			GlobalInGameData._pJustUnlockedNewPlanet = false;
			FollowLink ("PlanetSelect", true);
		}
		else
		{
			FollowLink ("MissionSelect", true);
		}
	}
	// +++++++++ END GUI OBJECT FUNCTIONS +++++++++		
}
