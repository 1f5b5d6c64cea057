/// <summary>
/// Script responsible for controlling the legal splash screens.
/// </summary>

using UnityEngine;

public class ScreenControllerLegalSplash : ScreenController 
{
	[System.Serializable]
	public class SplashElements
	{
		public bool _reverseAlpha;
		public GUIEd_Object[] _objects_Ed;
		internal GUIObject[] _objects;
	}
	public SplashElements[] _screens;
	
	enum STATE
	{
		SCREENS,
		MOVIE,
		DONE
	};

	const float _cScreenDisplayTime = 3.0f;
	const string _cIntroMoveName = "IntroMovie";
	
	int _numScreens = 0;
	int _currentScreenIndex;
	float _time;

	STATE _stateCurrent = STATE.SCREENS;

	/// <summary>
	/// Override function called to initialise the screen.
	/// </summary>
	protected override void OnInitialiseInherited()
	{

	}
	
	/// <summary>
	/// Override function called when the screen is being activated.
	/// </summary>
	protected override void OnScreenActivatedInherited()
	{
		// How many screens are we going to display?
		_numScreens = 0;
		if(_screens != null)
		{
			_numScreens = _screens.Length;
		}
		
		// Start at time = 0
		_time = 0;
		
		// Display 1st screen
		_currentScreenIndex = 0;
		SwitchToState(((_numScreens > 0) ? STATE.SCREENS : STATE.MOVIE));
		
		// Display this screen
		SetGuiObjects();
	}
	
	/// <summary>
	/// Override function called when another screen is requesting 
	/// that the current screen is deactivated.
	/// </summary>
	protected override void OnScreenDeactivatedInherited()
	{
	}
	
	/// <summary>
	/// Override function called when a location within the front end flow graph has changed.
	/// </summary>
	/// <param name='info'>
	/// Information about the new location.
	/// </param>
	protected override void OnLocationChangeInherited(string[] info)
	{
		// Make sure game is not frozen
		FreezeGame(false);
	}
	
	/// <summary>
	/// Override function called to update the screen.
	/// </summary>
	protected override void OnUpdateInherited()
	{
		switch(_stateCurrent)
		{
		case STATE.SCREENS:
			// Update the legal screens
			UpdateScreens();
			break;
		case STATE.MOVIE:
			// Update the intro movie
			UpdateMovie();
			break;
		default:
		case STATE.DONE:
			// Follow link, we're done
			FollowLink("SelectSide", true);
			break;
		}
	}

	void SwitchToState(STATE stateNew)
	{
		switch(_stateCurrent)
		{
		case STATE.SCREENS:
			// Nothing to do
			break;
		case STATE.MOVIE:
			break;
		}
		
		_stateCurrent = stateNew;
		switch(_stateCurrent)
		{
		case STATE.SCREENS:
			// Nothing to do
			break;
		case STATE.MOVIE:
			// Play the intro movie
			PlayMovie(_cIntroMoveName);
			break;
		case STATE.DONE:
			break;
		}
	}
	
	void UpdateScreens()
	{
		_time += Time.deltaTime;
		if(_time >= _cScreenDisplayTime)
		{
			_time = 0;
			_currentScreenIndex++;
			SetGuiObjects();
		}
		
		if(_currentScreenIndex >= _numScreens)
		{
			// No more screens, play the movie
			SwitchToState(STATE.MOVIE);
			return;
		}
    }
	
	void UpdateMovie()
	{
		if(_pMoviePlaying == false)
		{
			// Follow link, no more screens
			SwitchToState(STATE.DONE);
		}
	}
	
	void SetGuiObjects()
	{
		if(_numScreens > 0)
		{
			int screenIndex = -1;
			foreach(SplashElements _s in _screens)
			{
				screenIndex++;
				if(_s == null)
				{
					continue;
				}
				if(_s._objects == null)
				{
					continue;
				}
				for(int i=0;i<_s._objects.Length;++i)
				{					
					if(_s._objects[i] == null)
					{
						continue;
					}
					_s._objects[i].active = (screenIndex == _currentScreenIndex);
				}
			}
		}

	}
	protected override void OnFindGuiObjects()
	{
		if(_screens == null)
		{
			return;
		}
		foreach(SplashElements _s in _screens)
		{
			if(_s == null)
			{
				continue;
			}
			if(_s._objects_Ed == null)
			{
				continue;
			}
			if(_s._objects_Ed.Length == 0)
			{
				continue;
			}
			if(_s._objects == null)
			{
				_s._objects = new GUIObject[_s._objects_Ed.Length];
			}
			for(int _i = 0; _i < _s._objects_Ed.Length;++_i)
			{
				FindSingleGuiObject(ref _s._objects_Ed[_i], ref _s._objects[_i]);
			}
		}

	}
}
