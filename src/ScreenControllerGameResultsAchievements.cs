using UnityEngine;

using GlobalDefines;

public class ScreenControllerGameResultsAchievements : ScreenController
{
	[System.Serializable]
	public class AchiElement
	{
		public GUIEd_Object _wholeElement_Ed;
		public GUIEd_Object _title_Ed;
		public GUIEd_Object _desc_Ed;
		public GUIEd_Object _jediLogo_Ed;
		public GUIEd_Object _sithLogo_Ed;
		public GUIEd_Object[] _notCurrentlyUsed_Ed;
		internal GUIObject _wholeElement;
		internal GUIObject _title;
		internal GUIObject _desc;	
		internal GUIObject _jediLogo;
		internal GUIObject _sithLogo;
		internal GUIObject[] _notCurrentlyUsed;
	}
	public AchiElement[] _achElements = new AchiElement[3];
	public GUIEd_Object _carouselLeft_Ed;
	public GUIEd_Object _carouselRight_Ed;
	
	private int _pageCurrent;
	private int _pageNumAchisPer;
	private int _pageTotal;
	private int _numAchis;
	private GUIObject _carouselLeft;
	private GUIObject _carouselRight; 
	private Achievement _dummyAchi;
	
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
	
	protected override void OnLocationChangeInherited(string[] info)
	{	
		//turn the sound back on HACK!
		GlobalInGameData.restartMenuMusic();
		
		// get the number of achievements we have
		if(GlobalInGameData._achievementsThisLevel != null)
		{
			_numAchis = GlobalInGameData._achievementsThisLevel.Count;
		}
		else
		{
			_numAchis = 0;
		}
		
		
		//Skip screen if we havent got any newly completed achievements
		if(_numAchis <= 0 || _achElements == null || _achElements.Length <= 0)
		{
			// if its the first time we have completed a battle with a planet, and its gotten us to a new planet
			if(GlobalInGameData._pJustUnlockedNewPlanet && GlobalInGameData._pUsePlanetSelectScreen)
			{
				GlobalInGameData._pJustUnlockedNewPlanet = false;
				FollowLink ("PlanetSelect", true);
			}
			else
			{
				FollowLink ("MissionSelect", true);
			}
			return;
		}
		
		_pageNumAchisPer = _achElements.Length;
		
		// total amount of pages is how many achievements we have, divide by how many we display per page
		_pageCurrent = 1;
		_pageTotal = Mathf.CeilToInt((float)_numAchis / (float)_pageNumAchisPer);
		//update the elements on the gui
		SetGuiElements();
	}

	protected override void OnUpdateInherited()
	{

	}
	// ++++++++ END INHERITED UNIQUE METHODS ++++++++
	
	
	// +++++++++ START HELPER FUNCTIONS +++++++++
	private void SetGuiElements()
	{
		// carousel
		//if we are on the first page, remove the left carousel
		if(_carouselLeft != null)
		{
			//if we are on the first page, we need to remove the left carousel
			if(_pageTotal <= 1 || _pageCurrent == 1)
			{
				_carouselLeft.active = false;
			}
			else
			{
				_carouselLeft.active = true;
			}
		}
		
		if(_carouselRight != null)
		{
			//if we are on the last page, we need to remove the right carousel
			if(_pageTotal <= 1 || _pageCurrent == _pageTotal)
			{
				_carouselRight.active = false;
			}
			else
			{
				_carouselRight.active = true;
			}
		}	
		
		// for our 3 display spaces, set up the achievement for that index
		int indexStart = (_pageCurrent - 1) * _pageNumAchisPer; // find out where in the index to start when accessing the achievements vector - 
		int numLeft = Mathf.Min(_numAchis - indexStart, _pageNumAchisPer);
		if(numLeft == 0)
		{
			Debug.LogWarning("ScreenControllerGameResultsAchievements::SetGuiElements - none on this page!!??");
		}

		for(int i = 0; i < _pageNumAchisPer; i++)
		{
			if(_achElements[i] == null)
			{
				continue;
			}
			
			if(i+1 > numLeft)
			{
				if(_achElements[i]._wholeElement != null)
				{
					_achElements[i]._wholeElement.active = false;
				}
				continue;
			}

		
			if(_achElements[i]._wholeElement != null)
			{
				_achElements[i]._wholeElement.active = true;
			}
			if( _achElements[i]._jediLogo != null )
				_achElements[i]._jediLogo.active = ( ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI );		
			if( _achElements[i]._sithLogo != null )
				_achElements[i]._sithLogo.active = ( ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.SITH );;
			
			if(AchievementSystem.Instance != null)
			{
				_dummyAchi = AchievementSystem.Instance.GetAchievement( GlobalInGameData._achievementsThisLevel[indexStart + i] );
				if(_dummyAchi != null)
				{
					if(_achElements[i]._title != null)
					{
						_achElements[i]._title.guiText = _dummyAchi.GetMetaString(GlobalDefines.GameDefines._cMetaDataStringName);
					}
					if(_achElements[i]._desc != null)
					{
						_achElements[i]._desc.guiText = _dummyAchi.GetMetaString(GlobalDefines.GameDefines._cMetaDataStringDesc);
					}
				}
			}
			
			if(_achElements[i]._notCurrentlyUsed != null && _achElements[i]._notCurrentlyUsed.Length > 0)
			{
				foreach(GUIObject element in _achElements[i]._notCurrentlyUsed)
				{
					if(element == null)
					{
						continue;
					}
					element.active = false;
				}
			}
		}
	}
	// +++++++++ END HELPER FUNCTIONS +++++++++
	
	
	// +++++++++ START GUI OBJECT FUNCTIONS +++++++++
	protected override void OnFindGuiObjects()
	{
		FindSingleGuiObject(ref _carouselLeft_Ed, ref _carouselLeft);		
		FindSingleGuiObject(ref _carouselRight_Ed, ref _carouselRight);
		if(_achElements != null && _achElements.Length > 0)
		{
			foreach(AchiElement element in _achElements)
			{
				if(element == null)
				{
					continue;
				}
				FindSingleGuiObject(ref element._wholeElement_Ed, ref element._wholeElement);		
			
				if(element._title_Ed != null)
				{
					element._title_Ed._pOverrideLocalisationRoot = GameDefines._cLocalisationOverride_Achievements;
				
					FindSingleGuiObject(ref element._title_Ed, ref element._title);
				}
			
				if(element._desc_Ed != null)
				{
					element._desc_Ed._pOverrideLocalisationRoot = GameDefines._cLocalisationOverride_Achievements;
				
					FindSingleGuiObject(ref element._desc_Ed, ref element._desc);		
				}
				
				FindSingleGuiObject(ref element._jediLogo_Ed, ref element._jediLogo);		
				FindSingleGuiObject(ref element._sithLogo_Ed, ref element._sithLogo);	
				
				if(element._notCurrentlyUsed_Ed == null || element._notCurrentlyUsed_Ed.Length <= 0)
				{
					element._notCurrentlyUsed = null;
				}
				else
				{
					element._notCurrentlyUsed = new GUIObject[element._notCurrentlyUsed_Ed.Length];
					for(int i = 0; i < element._notCurrentlyUsed_Ed.Length; i++)
					{
						FindSingleGuiObject(ref element._notCurrentlyUsed_Ed[i], ref element._notCurrentlyUsed[i]);	
					}
				}
			}
		}
	}
	
	// carousel buttons 
	private void OnRight()
	{
		if(_pageTotal <= 1)
		{
			return;
		}
		
		_pageCurrent = Mathf.Clamp(_pageCurrent+1, 0, _pageTotal);
		
		//update the elements on the gui
		SetGuiElements();
	}
	
	private void OnLeft()
	{	
		if(_pageTotal <= 1)
		{
			return;
		}
		_pageCurrent = Mathf.Clamp(_pageCurrent-1, 0, _pageTotal);
		
		//update the elements on the gui
		SetGuiElements();
	}
	
	
	// main buttons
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
		// if its the first time we have completed a battle with a planet, and its gotten us to a new planet
		if(GlobalInGameData._pJustUnlockedNewPlanet && GlobalInGameData._pUsePlanetSelectScreen)
		{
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
