/// <summary>
/// Script responsible for controlling the HUD screen.
/// </summary>

using UnityEngine;

/// <summary>
/// Drives the in-game HUD each frame: the rank panel, deferred squad moves, the currency counter,
/// the level timer and the blinking map button. It also slides the tutorial and achievement boxes
/// between their off-screen and on-screen marker positions, and listens for achievement completions
/// to show the achievement box.
/// </summary>
public class ScreenControllerHud : ScreenController, AchievementSystem.IAchievementListener
{
	/// <summary>
	/// Assigned in OnInitialiseInherited, so it holds whichever HUD was initialised most recently.
	/// </summary>
	public static ScreenControllerHud Instance;

	public GUIEd_Object _pauseButton_Ed;
	public GUIEd_Object mapButton;
	public GUIEd_Object mapButtonFlash;
	public GUIEd_Object currencyCounter;
	public GUIEd_Object tutorialBox;
	public GUIEd_Object tutorialText;
	public GUIEd_Object tutorialOnscreenMarker;
	public GUIEd_Object tutorialOffscreenMarker;
	public GUIEd_Object achievementBox;
	public GUIEd_Object achievementBoxText;
	public GUIEd_Object achievementOnScreenMarker;
	public GUIEd_Object achievementOffScreenMarker;

	public GUIEd_Object leftSithShield;
	public GUIEd_Object rightSithShield;
	public GUIEd_Object leftJediShield;
	public GUIEd_Object rightJediShield;
	
	public GUIEd_Object timerText;

	const float _cCrossButtonScaleRange = 0.2f;
	
	/// <summary>
	/// Time.time value after which the map button flash overlay toggles next; OnUpdateInherited
	/// pushes it 0.4 s ahead at each toggle.
	/// </summary>
	float _nextButtonFlashTime;
	bool _makeMapButtonFlash = false;
	public bool _pMakeMapButtonFlash
	{
		get 
		{ 
			return _makeMapButtonFlash; 
		}
		set
		{
			// Clearing the flag also hides the flash overlay, so the blinking can never stop while
			// the overlay is still showing.
			_makeMapButtonFlash = value;

			if(!value && mapButtonFlash != null)
			{
				mapButtonFlash.gameObject.SetActive(false);
			}
		}
	}

	#region rank stuff
	public RankElements rankElements;
	[System.Serializable]
	public class RankElements
	{
		public GUIEd_Object 	_wholePanelEd;
		public GUIEd_Object 	_enemyKilledTextEd;
		public GUIEd_Object 	_enemyToKillTextEd;
		public GUIEd_Object 	_progressBarEd;
		/// <summary>
		/// The progress bar's width when it was first found, taken as the width of a full bar; the
		/// current width is a fraction of this value.
		/// </summary>
		internal float 		_barFullWidth;
		/// <summary>
		/// Sized by the rank count, so entry i is the image for rank i + 1.
		/// </summary>
		public GUIEd_Object[] 	_rankImagesCurrentEd = new GUIEd_Object[GlobalDefines.SaveData._cNumSithRanks];
		public GUIEd_Object[] 	_rankImagesNextEd = new GUIEd_Object[GlobalDefines.SaveData._cNumSithRanks];

		internal GUIObject 		_wholePanel;
		internal GUIObject 		_enemyKilledText;
		internal GUIObject 		_enemyToKillText;
		internal GUIObject 		_progressBar;
		internal GUIObject[] 	_rankImagesCurrent = new GUIObject[GlobalDefines.SaveData._cNumSithRanks];
		internal GUIObject[] 	_rankImagesNext = new GUIObject[GlobalDefines.SaveData._cNumSithRanks];
	}
	#endregion




	bool _tweeningTutorial = false;
	bool _visibleTutorial = false;

	bool _tweeningAchi = false;
	bool _visibleAchi = false;

	const float tutorialBoxTweenTime = 0.2f;
	const float achiBoxTweenTime = 0.2f;
	const float achiDisplayTime = 3.0f;
	
	
	/// <summary>
	/// Set by OnTutorialBoxTouch so that a move recorded in the same frame is dropped rather than
	/// sent to the squad.
	/// </summary>
	bool _hudButtonClicked = false;
	public bool _pHudButtonClicked
	{
		get{return _hudButtonClicked;}
		set{_hudButtonClicked = value;}
	}

	/// <summary>
	/// The tween begin, target and start fields hold marker y offsets and Time.realtimeSinceStartup
	/// values, which UpdateTween reads each frame.
	/// </summary>
	float _tweenTargetTutorial;
		
	float _tweenBeginTutorial;
	
	float _startTimeTutorial;

	float _tweenTargetAchi;
	
	float _tweenBeginAchi;
	
	float _startTimeAchi;

	/// <summary>
	/// -1 means no achievement display countdown is running; any other value is the real time at
	/// which the box finished sliding on screen.
	/// </summary>
	float _startTimeAchiDisplay = -1.0f;

	GUIObject _crossButton;
	public GUIEd_Object _crossButtonEd;

	public bool _hudDebugRendering = true;
	
	/// <summary>
	/// The last sender passed to OnMove; OnUpdateInherited consumes it on its next visible update
	/// and then clears it.
	/// </summary>
	GUIEd_Object _moveSender;
	
	TutorialSystem _tutorialSystem;
	public TutorialSystem _pTutorialSystem
	{
		get{return _tutorialSystem;}
		set{_tutorialSystem = value;}
	}

	public GUIEd_Object[] tutorialTrooperAvatar;
	public GUIEd_Object[] tutorialPoggleAvatar;
	public GUIEd_Object[] tutorialAckbarAvatar;

	SquadController _squadController;

	/// <summary>
	/// Override function called to initialise the screen.
	/// </summary>
	protected override void OnInitialiseInherited()
	{
		// Save off persistent instance
		Instance = this;
		
		// Deactivate rendering of the tutorial info box
		tutorialBox.gameObject.SetActive(false);
		achievementBox.gameObject.SetActive(false);
		
		// The squad controller must sit on the same GameObject, because OnUpdateInherited passes
		// accepted moves to it.
		_squadController = GetComponent<SquadController>();
		
		if(AchievementSystem.Instance != null)
		{
			// Balanced by the unregister call in OnDestroy.
			AchievementSystem.Instance.RegisterForNotifications(this);
		}
	}
	
	/// <summary>
	/// Override function called when the screen is being activated.
	/// </summary>
	protected override void OnScreenActivatedInherited()
	{
		// All speaker avatars start hidden; ShowTutorialBox decides which one appears when a
		// message is shown.
		for(int i = 0; i < tutorialPoggleAvatar.Length; i++)
		{
			tutorialPoggleAvatar[i].gameObject.SetActive(false);
		}
		
		for(int i = 0; i < tutorialTrooperAvatar.Length; i++)
		{
			tutorialTrooperAvatar[i].gameObject.SetActive(false);
		}
		
		for(int i = 0; i < tutorialAckbarAvatar.Length; i++)
		{
			tutorialAckbarAvatar[i].gameObject.SetActive(false);
		}
	

		// Only the shields matching the player's side are shown; any other allegiance value leaves
		// them as they were.
		switch(ActorAllegiance._pPlayerAllegiance)
		{
		case GlobalDefines.ALLEGIANCE.JEDI:
		leftSithShield.gameObject.SetActive(false);
		rightSithShield.gameObject.SetActive(false);
		leftJediShield.gameObject.SetActive(true);
		rightJediShield.gameObject.SetActive(true);
		break;
		case GlobalDefines.ALLEGIANCE.SITH:
		leftSithShield.gameObject.SetActive(true);
		rightSithShield.gameObject.SetActive(true);
		leftJediShield.gameObject.SetActive(false);
		rightJediShield.gameObject.SetActive(false);
		break;
		}

		// The map button is hidden when rank monitoring or the up-scrolling shooter is active. The
		// level timer is only refreshed while this button is active, so it stops updating in those
		// modes as well.
		if(GlobalInGameData._pIsMonitoringRank || GlobalInGameData._pUpScrollingShooter)
		{
			HideMapButton();
		}
		else
		{
			ShowMapButton();
		}
		if(GlobalInGameData._pIsMonitoringRank == false)
		{
			if(rankElements != null)
			{
				if(rankElements._wholePanel.active != false)
				{
					rankElements._wholePanel.active = false;
				}
			}
		}

		// On return from the game brief, the last tutorial message is shown again.
		if(Facades<FlowFacade>.Instance.PreviousLocation == "GameBrief")
		{
			if(TutorialSystem.Instance != null)
			{
				TutorialSystem.Instance.ShowLastMessage();
			}
		}

		// Refreshed on every activation, because the per-frame update only rewrites the counter
		// when the currency is flagged dirty.
		currencyCounter.textid = GlobalInGameData._pCurrency.ToString();
		_pMakeMapButtonFlash = false;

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
		// Ensure the game is unpaused
		FreezeGame(false);
	}
	
	/// <summary>
	/// Override function called to update the screen.
	/// </summary>
	protected override void OnUpdateInherited()
	{
		// Only update when active
		if(CheckFlag(SCREENFLAG.IsVisible) == false)
		{
			return;
		}

		UpdateRankElements();

		// A move is handled one update after OnMove records it. If a HUD button was clicked in the
		// meantime, or the build screen is open, the move is discarded. The click flag and the
		// sender are reset in both branches, so one move is never replayed.
		if(!_pHudButtonClicked && !GlobalInGameData._pBuildScreenActive && _moveSender != null)
		{
			_squadController.OnValidMove(_moveSender);
			_pHudButtonClicked = false;
			_moveSender = null;
		}
		else if(_moveSender != null)
		{
			_pHudButtonClicked = false;
			_moveSender = null;
		}


		// BIG HACK: In order to restrict mission select until the gameplay controller initialises
		// we flag when the hud has been shown so things can be forced once it has stopped
		GlobalInGameData._pHudShown = true;

		if(GlobalInGameData._pCurrencyDirty && currencyCounter != null)
		{
			currencyCounter.textid = GlobalInGameData._pCurrency.ToString();

		}

		if(_tweeningAchi)
		{
			// UpdateTween returns the new y offset and clears _tweeningAchi once the slide has
			// finished.
			achievementBox._object.bounds.yoffset = UpdateTween(_startTimeAchi, achiBoxTweenTime, achievementBox, _tweenBeginAchi, _tweenTargetAchi, ref _tweeningAchi, ref _visibleAchi, achievementOffScreenMarker._object.bounds.yoffset, achievementOnScreenMarker._object.bounds.yoffset);

			// The display countdown starts only when a slide ends at the on-screen marker. A hide
			// slide ends off screen, so it does not restart the countdown.
			if(!_tweeningAchi && achievementOnScreenMarker._object.bounds.yoffset == _tweenTargetAchi)
			{
				_startTimeAchiDisplay = Time.realtimeSinceStartup;
			}

		}

		// After 3 s on screen the box starts sliding off. The sentinel is then reset so that the
		// hide is triggered only once.
		if(_startTimeAchiDisplay != -1.0f)
		{
			if(	Time.realtimeSinceStartup - _startTimeAchiDisplay >= achiDisplayTime)
			{
				HideAchievementBox();
				_startTimeAchiDisplay = -1;
			}
		}

		// If we are tweening, tween
		if(_tweeningTutorial)
		{
			tutorialBox._object.bounds.yoffset = UpdateTween(_startTimeTutorial, tutorialBoxTweenTime, tutorialBox, _tweenBeginTutorial, _tweenTargetTutorial, ref _tweeningTutorial, ref _visibleTutorial, tutorialOffscreenMarker._object.bounds.yoffset, tutorialOnscreenMarker._object.bounds.yoffset);
		}
		
		if(mapButton != null && mapButton.gameObject.activeInHierarchy)
		{
			// Whole seconds since the level started. For example, 3725 s gives 3725/3600 → 1,
			// (3725/60) % 60 = 2.08 → 2, and 3725 % 60 = 5, so the label reads "01:02:05".
			float inGameTimer = 	Mathf.Round(Time.time - GlobalInGameData._pLevelStartTime); 
			string timeLabel = 		string.Format("{0:00}:{1:00}:{2:00}", Mathf.Floor(inGameTimer / 3600.0f), Mathf.Floor((inGameTimer / 60.0f) % 60.0f), Mathf.Floor(inGameTimer % 60.0f));
			timerText.textid = timeLabel;

			if(_pMakeMapButtonFlash && mapButtonFlash != null && Time.time > _nextButtonFlashTime)
			{
				// Toggling every 0.4 s gives a full on-off blink period of 0.8 s.
				_nextButtonFlashTime = Time.time + 0.4f;
				mapButtonFlash.gameObject.SetActive(!mapButtonFlash.gameObject.activeInHierarchy);
			}
		}
	}

	/// <summary>
	/// Tweens a box between its off screen and on screen positions.
	/// </summary>
	/// <returns>
	/// The new vertical offset of the box.
	/// </returns>
	float UpdateTween(float startTime, float duration, GUIEd_Object theBox, float begin, float target, ref bool isTweening, ref bool isVisible, float offPos, float onPos)
	{
		// Calculate time delta scalar
		float s = (Time.realtimeSinceStartup - startTime) / duration;
		// s is the elapsed fraction of the slide. For example, a 0.2 s slide checked 0.1 s after
		// it started gives s = 0.5, which places the box halfway between begin and target.
		float position = target;

		// Check to see if scalar is at the end
		if(s >= 1.0f)
		{
			// Tweening over
			isTweening = false;

			// We are doing a close so hide the object
			if(target == offPos)
			{
				// A finished closing slide deactivates the whole box, which is why the Show
				// methods reactivate it before each slide.
				theBox.gameObject.SetActive(false);
				isVisible = false;
			}
			else
			{
				// A finished opening slide enables the renderers again here as well, covering the
				// case where the slide completed before any in-between frame could enable them.
				MeshRenderer[] childRenderers = theBox.gameObject.GetComponentsInChildren<MeshRenderer>();

				// Set all children renderers to render
				for(int n = 0; n < childRenderers.Length; n++)
				{
					childRenderers[n].enabled = true;
				}
			}
		}
		else
		{
			// Calculate new position based on scalar
			position = Mathf.Lerp(begin, target, s);

			// Check target
			if(isVisible == false && target == onPos)
			{
				// Render hidden children
				MeshRenderer[] childRenderers = theBox.gameObject.GetComponentsInChildren<MeshRenderer>();

				// Set all children renderers to render
				for(int n = 0; n < childRenderers.Length; n++)
				{
					childRenderers[n].enabled = true;
				}

				// Show* disabled these renderers, so the box stays invisible until its first tween
				// step has positioned it. The flag makes this happen only once per opening slide.
				isVisible = true;
			}
		}

		return position;
	}

	void UpdateRankElements()
	{
		// Nothing is drawn until OnFindGuiObjects has found the panel.
		if(rankElements._wholePanel == null)
		{
			return;
		}
		int _rank = GlobalInGameData._pRankPlayerCurrent;
		if(GlobalInGameData._pIsMonitoringRank == false)
		{
			if(rankElements._wholePanel.active != false)
			{
				rankElements._wholePanel.active = false;
			}
			return;
		}

		if(rankElements._wholePanel.active != true)
		{
			rankElements._wholePanel.active = true;
		}

		if(rankElements._enemyKilledText != null)
		{
			rankElements._enemyKilledText.guiText = GlobalInGameData._pRankEnemiesKilled.ToString();
		}

		if(rankElements._enemyToKillText != null)
		{
			rankElements._enemyToKillText.guiText = GlobalInGameData._pRankEnemiesToKill.ToString();
		}

		if(rankElements._progressBar != null)
		{
			// At the top rank there is no next rank to progress toward, so the bar is emptied.
			if(_rank == GlobalDefines.SaveData._cNumSithRanks)
			{
				rankElements._progressBar.bounds.width = 0f;
			}
			else
			{
				// For example, a full width of 200 with 3 of 10 enemies killed gives 200 × 0.3 =
				// 60.
				float _progWidth = rankElements._barFullWidth * ((float)GlobalInGameData._pRankEnemiesKilled / (float)GlobalInGameData._pRankEnemiesToKill);
				rankElements._progressBar.bounds.width = _progWidth;
			}
		}
		int _index = 0;
		foreach(GUIObject _tIt in rankElements._rankImagesCurrent)
		{
			// The index is incremented before the null check, so null entries still count as
			// positions. Entry 0 is shown for rank 1, entry 1 for rank 2, and so on.
			_index++;
			if(_tIt == null)
			{
				continue;
			}
			_tIt.active = (_index == _rank);
		}
		_index = 0;
		// The "next" images show rank + 1. At the top rank no entry in a _cNumSithRanks-sized
		// array matches, so every one is hidden.
		int _newrank = _rank + 1;
		foreach(GUIObject _tIt in rankElements._rankImagesNext)
		{
			_index++;
			if(_tIt == null)
			{
				continue;
			}
			_tIt.active = (_index == _newrank);
		}
	}


	void OnMove(GUIEd_Object sender)
	{
		if(!_pAllowButtonInput)
		{
			return;
		}
		if(GlobalInGameData._pBuildScreenActive)
		{
			return;
		}
		// Only records the sender; the move is applied or discarded by OnUpdateInherited.
		_moveSender = sender;
	}
	
	public void OnPausePressed()
	{
		if(!_pAllowButtonInput)
		{
			return;
		}
		
		if(TutorialSystem.Instance != null)
		{
			// While the tutorial system forbids HUD interaction, the pause press is ignored.
			if(!TutorialSystem.Instance.StateAllowsHudInteraction())
			{
				return;
			}
		}
		
		FollowLink("Pause_MOBILE", true);
	}
	
	public void OnTutorialBoxTouch()
	{
		if(!_pAllowButtonInput)
		{
			return;
		}
		if (CheckFlag(SCREENFLAG.IsVisible) == false)
		{
			return;
		}

		if(!tutorialBox.gameObject.activeInHierarchy)
		{
			return;
		}
		if(GlobalInGameData._pBuildScreenActive)
		{
			return;
		}
		
		// Flags the click so that any move recorded this frame is cancelled in OnUpdateInherited.
		_pHudButtonClicked = true;
		if(TutorialSystem.Instance != null)
		{
			TutorialSystem.Instance.OnTutorialBoxTouch();
		}
	}
	
	public void ShowAchievementBox()
	{

		_tweeningAchi = true;
		// Clearing the countdown means a new achievement arriving during display restarts the full
		// slide-in and 3 s display.
		_startTimeAchiDisplay = -1.0f;
		_tweenBeginAchi = achievementOffScreenMarker._object.bounds.yoffset;
		_tweenTargetAchi = achievementOnScreenMarker._object.bounds.yoffset;
		_startTimeAchi = Time.realtimeSinceStartup;

		// Activate the game object
		achievementBox.gameObject.SetActive(true);
		MeshRenderer[] childRenderers = achievementBox.gameObject.GetComponentsInChildren<MeshRenderer>();
		
		// Stop all children renderers from rendering
		for(int i = 0; i < childRenderers.Length; i++)
		{
			// Renderers stay off until UpdateTween's first step enables them.
			childRenderers[i].enabled = false;
		}
		
		// Initialise position
		achievementBox._object.bounds.yoffset = _tweenBeginAchi;

	}
	public void HideAchievementBox()
	{
		// Update flag
		_tweeningAchi = true;
		
		// Update tween start and end times
		_tweenTargetAchi = achievementOffScreenMarker._object.bounds.yoffset;
		// The hide slide always starts from the on-screen marker, whatever the box's current
		// offset. The box is deactivated only when UpdateTween completes the slide.
		_tweenBeginAchi = achievementOnScreenMarker._object.bounds.yoffset;
		_startTimeAchi = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Shows the tutorial box.
	/// </summary>
	public void ShowTutorialBox(bool useAckbar = false, bool usePoggle = false)
	{	

		// Update flag
		_tweeningTutorial = true;
		
		// Update tween start and end times
		_tweenBeginTutorial = tutorialOffscreenMarker._object.bounds.yoffset;
		_tweenTargetTutorial = tutorialOnscreenMarker._object.bounds.yoffset;
		_startTimeTutorial = Time.realtimeSinceStartup;

		// Activate the game object
		tutorialBox.gameObject.SetActive(true);
		MeshRenderer[] childRenderers = tutorialBox.gameObject.GetComponentsInChildren<MeshRenderer>();
		
		// Stop all children renderers from rendering
		for(int i = 0; i < childRenderers.Length; i++)
		{
			childRenderers[i].enabled = false;
		}
		
		// Initialise position
		tutorialBox._object.bounds.yoffset = _tweenBeginTutorial;
		SoundManager.Instance.PlayOneShotSoundHud("hu_tip_appear");
		
		// The argument order is swapped on purpose: ShowAvatar takes the Poggle flag first.
		ShowAvatar(usePoggle, useAckbar);
	}

	public bool IsTweening()
	{
		// Reports only the tutorial box slide, not the achievement box slide.
		return _tweeningTutorial;
	}

	/// <summary>
	/// Hides the tutorial box.
	/// </summary>
	public void HideTutorialBox()
	{

		
		// Update flag
		_tweeningTutorial = true;
		
		// Update tween start and end times
		_tweenTargetTutorial = tutorialOffscreenMarker._object.bounds.yoffset;
		_tweenBeginTutorial = tutorialOnscreenMarker._object.bounds.yoffset;
		_startTimeTutorial = Time.realtimeSinceStartup;
		
		SoundManager.Instance.PlayOneShotSoundHud("hu_tip_click");
	}
	
	/// <summary>
	/// Sets the tutorial text.
	/// </summary>
	/// <param name="id">
	/// The id of the text to set.
	/// </param>
	public void SetTutorialText(string id)
	{

		// Clearing the override makes the id resolve against the default localisation root, so a
		// root left over from an earlier message is not reused.
		tutorialText._pOverrideLocalisationRoot = null;
		tutorialText.textid = id;

	}

	public void SetTutorialText(string id, string rootoverride)

	{

		// The id is looked up under the given localisation root instead of the default.
		tutorialText._pOverrideLocalisationRoot = rootoverride;
		tutorialText.textid = id;
		
	}


	/// <summary>
	/// Called by the GUIEffects script when the map is pressed.
	/// </summary>
	private void OnMapButtonPressed()
	{
		// Make sure weA) should be here and B) the button should be active (it might have tweened off)
		if(!_pAllowButtonInput)
		{
			return;
		}

		// The flashing is cleared even when one of the checks below rejects the press.
		_pMakeMapButtonFlash = false;
		if(TutorialSystem.Instance != null)
		{
			if(!TutorialSystem.Instance.StateAllowsHudInteraction())
			{
				return;
			}
		}
        if (GlobalInGameData._pBuildScreenActive)
        {
            return;
        }
        // The button may be hidden, for example by HideMapButton, in which case the press is
        // ignored.
        if(!mapButton.gameObject.activeInHierarchy)
        {
			return;
        }
		SoundManager.Instance.PlayOneShotSoundHud("hu_open");
		FollowLink("Map", true);
	}

	public void OnStatChanged(string statName)
	{
		// Not interested
	}
	
	public void OnAchievementChanged(string achievementName, Achievement achi)
	{
		// Not interested
	}
	
	public void OnAchievementCompleted(string achievementName, Achievement achi)
	{
		ShowAchievementBox();
		// If the achievement carries a "NAME" meta string, that string is shown under the
		// achievements localisation override. Otherwise the achievement name itself is used as the
		// text id with the default root.
		string anniversaryAchievmentNameOverride = achi.GetMetaString("NAME");
		if(anniversaryAchievmentNameOverride == null)
		{
			achievementBoxText._pOverrideLocalisationRoot = null;
			achievementBoxText.textid = achievementName;
		}
		else
		{
			achievementBoxText._pOverrideLocalisationRoot = GlobalDefines.GameDefines._cLocalisationOverride_Achievements;
			achievementBoxText.textid = anniversaryAchievmentNameOverride;
		}
	}


	public bool HasGameObject()
	{

		return this.gameObject != null;
	}

	#region button mashing
	public void hidePauseButton()
	{
		if(_pauseButton_Ed != null)
		{
			_pauseButton_Ed.gameObject.SetActive(false);
		}

	}
	public void HideMapButton()
	{
		if(mapButton != null)
		{
			mapButton.gameObject.SetActive(false);
		}
	}
	public void ShowMapButton()
	{
		if(mapButton != null)
		{
			mapButton.gameObject.SetActive(true);
		}
	}

	public void showPauseButton()
	{
		if(_pauseButton_Ed != null)
		{
			_pauseButton_Ed.gameObject.SetActive(true);
		}
	}
	#endregion

	void ShowAvatar(bool usePoggle, bool useAckbar)
	{
		// With neither flag set, the named avatars are hidden and the static elements for the
		// player's allegiance are shown. When both flags are set, the Poggle branch wins.
		if(usePoggle == false && useAckbar == false)
		{
			for(int i = 0; i < tutorialPoggleAvatar.Length; i++)
			{
				tutorialPoggleAvatar[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < tutorialAckbarAvatar.Length; i++)
			{
				tutorialAckbarAvatar[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < tutorialTrooperAvatar.Length; i++)
			{
				tutorialTrooperAvatar[i].gameObject.SetActive(false);
			}
			
			
			bool isJedi = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI);
			
			for(int i = 0; i < _jediElementsStatic_Ed.Length; i++)
			{
				_jediElementsStatic_Ed[i].gameObject.SetActive(isJedi);
			}
			
			for(int i = 0; i < _sithElementsStatic_Ed.Length; i++)
			{
				_sithElementsStatic_Ed[i].gameObject.SetActive(!isJedi);
			}
		}
		else if(usePoggle == true)
		{
			for(int i = 0; i < tutorialAckbarAvatar.Length; i++)
			{
				tutorialAckbarAvatar[i].gameObject.SetActive(false);
			}
			
			
			for(int i = 0; i < _jediElementsStatic_Ed.Length; i++)
			{
				_jediElementsStatic_Ed[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < _sithElementsStatic_Ed.Length; i++)
			{
				_sithElementsStatic_Ed[i].gameObject.SetActive(false);
			}
			
			
			// For example, a Sith player on GEONOSIS_3 sees the trooper avatar instead of Poggle.
			bool isTrooperMission = ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.SITH && 
				GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.GEONOSIS_3;
			
			
			for(int i = 0; i < tutorialPoggleAvatar.Length; i++)
			{
				tutorialPoggleAvatar[i].gameObject.SetActive(!isTrooperMission);
			}
			for(int i = 0; i < tutorialTrooperAvatar.Length; i++)
			{
				tutorialTrooperAvatar[i].gameObject.SetActive(isTrooperMission);
			}
		}
		else if(useAckbar == true)
		{
			for(int i = 0; i < tutorialPoggleAvatar.Length; i++)
			{
				tutorialPoggleAvatar[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < tutorialTrooperAvatar.Length; i++)
			{
				tutorialTrooperAvatar[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < tutorialTrooperAvatar.Length; i++)
			{
				tutorialTrooperAvatar[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < tutorialAckbarAvatar.Length; i++)
			{
				tutorialAckbarAvatar[i].gameObject.SetActive(true);
			}
			
			for(int i = 0; i < _jediElementsStatic_Ed.Length; i++)
			{
				_jediElementsStatic_Ed[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < _sithElementsStatic_Ed.Length; i++)
			{
				_sithElementsStatic_Ed[i].gameObject.SetActive(false);
			} 
		}

	}

	protected override void OnFindGuiObjects()
	{
		// Each entry is looked up only while still null, so repeated calls keep objects that were
		// already found.
		if(rankElements._wholePanel == null)
		{
			FindSingleGuiObject(ref rankElements._wholePanelEd, ref rankElements._wholePanel);
		}

		if(rankElements._enemyKilledText == null)
		{
			FindSingleGuiObject(ref rankElements._enemyKilledTextEd, ref rankElements._enemyKilledText);
		}

		if(rankElements._enemyToKillText == null)
		{
			FindSingleGuiObject(ref rankElements._enemyToKillTextEd, ref rankElements._enemyToKillText);
		}
		if(rankElements._progressBar == null)
		{
			FindSingleGuiObject(ref rankElements._progressBarEd, ref rankElements._progressBar);
			// The full width is captured only on the call that first finds the bar. This comes
			// before UpdateRankElements starts resizing it, so later narrowed widths never
			// overwrite the full-bar value.
			if(rankElements._progressBar != null)
			{
				rankElements._barFullWidth = rankElements._progressBar.bounds.width;
			}
		}

		for(int _i = 0;_i < rankElements._rankImagesCurrentEd.Length;++_i)
		{
			if(rankElements._rankImagesCurrent[_i] == null)
			{
				FindSingleGuiObject(ref rankElements._rankImagesCurrentEd[_i], ref rankElements._rankImagesCurrent[_i]);
			}
		}

		for(int _i = 0;_i < rankElements._rankImagesNextEd.Length;++_i)
		{
			if(rankElements._rankImagesNext[_i] == null)
			{
				FindSingleGuiObject(ref rankElements._rankImagesNextEd[_i], ref rankElements._rankImagesNext[_i]);
			}
		}
		FindSingleGuiObject(ref _crossButtonEd, ref _crossButton);
	}

	void OnDestroy()
	{
		if(AchievementSystem.Instance != null)
		{
			// Stops achievement callbacks to this destroyed HUD.
			AchievementSystem.Instance.UnregisterForNotifications(this);
		}
	}
}
