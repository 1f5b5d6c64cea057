/*
 * Provides the shared base for menu screens: it resolves editor-placed GUI objects into runtime
 * ones, drives a per-frame update gated by bit flags, and handles the common buttons (audio,
 * sign-in, help, back, exit). Screens are driven in a set order: OnScreenActivated (which lazily
 * calls Initialise), then OnLocationChange, then Update each frame while visible, and
 * OnScreenDeactivated when hidden. Each step does its shared work and then calls a subclass hook.
 * Static members coordinate the full-screen fade, and one static flag carries a "screen was
 * blackened by a movie" state from PlayMovie to the next screen's OnLocationChange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(GUIEd_Screen))]
public abstract class ScreenController : MonoBehaviour
{
	#region enums
	/// <summary>
	/// Values are distinct powers of two, so any mix can be held at once in _screenFlags and tested
	/// with a bitwise AND.
	/// </summary>
	[Flags]
	protected enum SCREENFLAG
	{
		IsInitialised = 1,			// this screen has already been initialised
		IsVisible = 2,				// this screen is currently the active screen
		FirstUpdateOnShown = 4,		// this is the first update after being shown (location change passed)
		FirstUpdateEver = 8,		// this is the very first update - concept of not yet being initialised
		MoviePlaying = 16,			// a movie is playing
		UpdateEvenIfNotVisible = 32,// gets update even if screen not visible
	}
	#endregion


	#region structs
	/// <summary>
	/// Pairs an editor-placed object with its runtime GUIObject for alpha and animation control;
	/// every animation call quietly does nothing while the editor reference is unassigned.
	/// </summary>
	[Serializable]
	public class ElementFxData
	{
		public GUIEd_Object _element_Ed;
		internal GUIObject _element;
		internal float _speed = 1;
		private float _alpha = 1;
	
		public bool _pPlaying
		{
			get
			{
				return GetAnimPlaying();
			}
		}
		public float _pAlpha
		{
			get
			{
				return _alpha;
			}
			// The value is cached even with no runtime element, and the shader is only written
			// when the value actually differs from what it already holds.
			set
			{
				_alpha = value;

				if(_element != null)
				{
					if(_element.alphaInShader != _alpha)
					{
						_element.alphaInShader = _alpha;
					}
				}
			}
		}
		internal void Play()
		{
			if(_element_Ed != null)
			{
				_element_Ed.OnPlayAnimation(_speed);
			}
		}
		internal float GetAnimParametric()
		{
			if(_element_Ed != null)
			{
				return _element_Ed.OnGetAnimParametric();
			}
			// Callers get the shared invalid sentinel rather than zero, so "no element" can be
			// told apart from an animation that is at its start.
			return GlobalDefines.GameDefines._cInvalidFloat;
		}
		internal bool GetAnimPlaying()
		{
			if(_element_Ed != null)
			{
				return _element_Ed.OnGetAnimPlaying();
			}
			return false;
		}
		/// <summary>
		/// Stopping before rewinding leaves the animation halted at its start instead of running on
		/// from the beginning.
		/// </summary>
		internal void Rewind()
		{
			Stop();

			if(_element_Ed != null && _element_Ed.animation != null)
			{
				_element_Ed.OnRewindAnimation();
			}
		}
		internal void Stop()
		{
			if(_element_Ed != null && _element_Ed.animation != null)
			{
				_element_Ed.OnStopAnimation();
			}
		}
		/// <summary>
		/// The lookup happens only while the runtime element is still null, so repeated calls after
		/// a successful resolve cost nothing.
		/// </summary>
		internal void FindGuiObjects(ScreenController parent)
		{
			if(parent == null)
			{
				return;
			}

			//element images
			if(_element_Ed != null && _element == null)
			{
				parent.FindSingleGuiObject(ref this._element_Ed, ref this._element);
			}
		}
	}

	/// <summary>
	/// Inspector data for one bonus-mission entry: fixed four-slot arrays of missions and images
	/// plus the runtime objects resolved from them.
	/// </summary>
	[Serializable]
	public class BonusMissionElement
	{
		public GUIEd_Object _wholeButton_Ed;
		public GUIEd_Object _jediButton_Ed;
		public GUIEd_Object _sithButton_Ed;
		public GUIEd_Object _letterText_Ed;
		public GUIEd_Object _lockedIcon_Ed;
		public GlobalDefines.MISSION[] _missionToLaunch = new GlobalDefines.MISSION[4];
		public GUIEd_Object[] _images_Ed = new GUIEd_Object[4];
		internal bool _unlocked;
		internal GUIObject _wholeButton;
		internal GUIObject _jediButton;
		internal GUIObject _sithButton;
		internal GUIObject _letterText;
		internal GUIObject _lockedIcon;
		internal GUIObject[] _images;
		internal List<string> _buttonGoNames = new List<string>(2);
	}
	#endregion	

	#region statics
	/// <summary>
	/// Reads false when no fade controller exists, so callers never have to null-check it
	/// themselves.
	/// </summary>
	public static bool _pIsScreenFading
	{
		get
		{
			if(ScreenControllerFadeIn._pInstance != null)
			{
				return ScreenControllerFadeIn._pInstance._pIsFading;
			}
			return false;
		}
	}
	/// <summary>
	/// Set by PlayMovie after blackening the screen and cleared by the next OnLocationChange once
	/// it has started the fade out; being static, it crosses from one screen instance to another.
	/// </summary>
	private static bool _screenBlackend = false;

	private static GUIScreenDock _fadeInScreenDock = null;
	/// <summary>
	/// The dock is looked up lazily and cached; a failed lookup leaves the field null, so the
	/// lookup is retried on each access.
	/// </summary>
	private static GUIScreenDock _pFadeInScreenDock
	{
		get
		{
			if(_fadeInScreenDock == null)
			{
				_fadeInScreenDock = Facades<GUILayoutFacade>.Instance.GetDock("FadeIn");
			}
			return _fadeInScreenDock;
		}
	}
	
	/// <summary>
	/// Scratch holder for the dock found by CheckAndFollowLink.
	/// </summary>
	private static GUIScreenDock _dummyDock = null;
	#endregion
	
	protected GUIEd_Screen _screenInspectorScript;
	protected GameDataFacade _gameData;

	[SerializeField]
	protected GUIEd_Object _versionText_Ed;
	[SerializeField]
	protected GUIEd_Object _helpButton_Ed;
	[SerializeField]
	protected GUIEd_Object _fullScreenButton_Ed;
	[SerializeField]
	protected GUIEd_Object _audioOnButton_Ed;
	[SerializeField]
	protected GUIEd_Object _audioOffButton_Ed;
	[SerializeField]
	protected GUIEd_Object _legoSignInButton_Ed;
	[SerializeField]
	protected GUIEd_Object _exitBtn_Ed;
	[SerializeField]
	protected GUIEd_Object[] _jediElementsStatic_Ed;
	[SerializeField]
	protected GUIEd_Object[] _sithElementsStatic_Ed;
	[SerializeField]
	protected GUIEd_Object[] _signInElementsStatic_Ed;
	[SerializeField]
	protected GUIEd_Object[] _hideOnPopUps_Ed;

	private float _timeOfScreenShown;
	private GUIObject _versionText;
	private GUIObject _helpButton;
	private GUIObject _fullScreenButton;
	private GUIObject _audioOnButton;
	private GUIObject _audioOffButton;
	private GUIObject _legoSignInButton;
	private GUIObject _exitBtn;
	private GUIObject[] _jediElementsStatic;
	private GUIObject[] _sithElementsStatic;
	private GUIObject[] _signInElementsStatic;
	private GUIObject[] _hideOnPopUps;

	/// <summary>
	/// Starts at zero, so a new screen is neither initialised nor visible until the lifecycle calls
	/// set those bits.
	/// </summary>
	private SCREENFLAG _screenFlags;
	/// <summary>
	/// Remembers the music to resume after a movie; an empty string means nothing was playing, and
	/// StopMovie then leaves the music off.
	/// </summary>
	private string _musicThatWas = GlobalDefines.GameDefines._cInvalidString;

	#region accessors

	protected bool _pMoviePlaying
	{
		get
		{
			return CheckFlag(SCREENFLAG.MoviePlaying);
		}
	}
	/// <summary>
	/// Uses real time because OnLocationChange sets the time scale to 0, which would stop scaled
	/// time. Input is ignored for 0.1 s after showing, e.g. shown at 5.00 s, a press at 5.05 s is
	/// rejected and one at 5.10 s is accepted.
	/// </summary>
	protected bool _pAllowButtonInput
	{
		get
		{
			return ((Time.realtimeSinceStartup - _timeOfScreenShown) >= 0.1f);
		}
	}
	protected float _pTimeSinceScreenShown
	{
		get
		{
			return (Time.realtimeSinceStartup - _timeOfScreenShown);
		}
	}

	#endregion
	
	/// <summary>
	/// UpdateEvenIfNotVisible is cleared before the subclass hook runs, so a subclass may switch it
	/// back on inside OnInitialiseInherited. IsInitialised is set afterwards, so the hook always
	/// sees an uninitialised screen.
	/// </summary>
	public void Initialise()
	{
		_screenInspectorScript = gameObject.GetComponent<GUIEd_Screen>();

		if(_screenInspectorScript != null)
		{
			FindGuiObjects();
		}

		SetFlag(SCREENFLAG.UpdateEvenIfNotVisible, false);
		OnInitialiseInherited();
		SetFlag(SCREENFLAG.IsInitialised, true);
		SetFlag(SCREENFLAG.FirstUpdateOnShown, false);

		// The version label is filled with a fixed text each time Initialise runs.
		if(_versionText != null)
		{
			_versionText.guiText = string.Format("v{0}", "26");
		}

		// The sign-in button starts hidden and non-interactive; OnLocationChange decides later
		// whether it should show.
		if(_legoSignInButton != null)
		{
			_legoSignInButton.active = false;
			_legoSignInButton.interactive = false;
		}
	}

	/// <summary>
	/// Runs only while the screen is visible or has opted in; Initialise is called here too in case
	/// Update runs before OnScreenActivated.
	/// </summary>
	private void Update()
	{
		if(!CheckFlag(SCREENFLAG.IsVisible) && !CheckFlag(SCREENFLAG.UpdateEvenIfNotVisible))
		{
			return;
		}

		if(!CheckFlag(SCREENFLAG.IsInitialised))
		{
			Initialise();
		}

		if(CheckFlag(SCREENFLAG.MoviePlaying))
		{
			UpdateMovie();
		}

		OnUpdateInherited();
		// Cleared after the subclass hook, so OnUpdateInherited can still see FirstUpdateOnShown
		// on the first frame after a location change.
		SetFlag(SCREENFLAG.FirstUpdateOnShown, false);

		if(CheckFlag(SCREENFLAG.FirstUpdateEver))
		{
			ToggleFlag(SCREENFLAG.FirstUpdateEver);
		}
	}

	/// <summary>
	/// Called each time the screen becomes the current location; the subclass hook runs last, so it
	/// can override any visibility the shared code sets here.
	/// </summary>
	public void OnLocationChange(string[] info)
	{
		// Restores every hide-on-popup element in case a popup was left open on an earlier visit.
		OnPopUp(false);
		_timeOfScreenShown = Time.realtimeSinceStartup;
		SetFlag(SCREENFLAG.FirstUpdateOnShown, true);
		GlobalInGameData._pHudShown = false;
		GlobalInGameData._pBuildScreenActive = false;
		
		// Any allegiance other than JEDI counts as the other side, so each static element group is
		// shown for exactly one of the two cases.
		bool playerIsJedi = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI);

		if(_jediElementsStatic != null)
		{
			foreach(GUIObject guiObj in _jediElementsStatic)
			{
				if(guiObj == null)
				{
					continue;
				}
				guiObj.active = playerIsJedi;
			}
		}
		if(_sithElementsStatic != null)
		{
			foreach(GUIObject guiObj in _sithElementsStatic)
			{
				if(guiObj == null)
				{
					continue;
				}
				guiObj.active = !playerIsJedi;
			}
		}
		if(Facades<UserAccountFacade>.Instance != null)
		{
			bool signedIn = Facades<UserAccountFacade>.Instance.isSignedIn;
			if(_signInElementsStatic != null)
			{
				foreach(GUIObject guiObj in _signInElementsStatic)
				{
					if(guiObj == null)
					{
						continue;
					}
					// Sign-in elements show only when the sign-in feature is enabled and the user
					// is not yet signed in; without the account facade they keep their current
					// state.
					guiObj.active = (GlobalInGameData._pUseLegoId && (signedIn == false));
				}
			}
		}

		// Fades out from the black left by a movie played on the previous screen, then clears the
		// shared flag so this happens only once.
		if(_screenBlackend)
		{
			ShowFadeOut();
			_screenBlackend = false;
		}
		if(_fullScreenButton != null)
		{
			_fullScreenButton.active = false;
		}
		if(_exitBtn != null)
		{
			_exitBtn.active = true;
		}
		// The audio-on button is shown while sound is muted, and the audio-off button while it is
		// not, so only the button that changes the current state is visible.
		if(SoundManager.Instance != null)
		{
			if(_audioOnButton != null)
			{
				_audioOnButton.active = SoundManager.Instance.Mute;
			}
			if(_audioOffButton != null)
			{
				_audioOffButton.active = !SoundManager.Instance.Mute;
			}
		}
		if(_legoSignInButton != null)
		{
			_legoSignInButton.active = !Facades<UserAccountFacade>.Instance.isSignedIn && GlobalInGameData._pUseLegoId;
			_legoSignInButton.interactive = !Facades<UserAccountFacade>.Instance.isSignedIn && GlobalInGameData._pUseLegoId;
		}

		// Menus pause gameplay; OnScreenLeave undoes this when the screen is left through back or
		// a link.
		FreezeGame(true);

		OnLocationChangeInherited(info);
	}

	public void OnScreenActivated()
	{
		_gameData = GlobalInGameData._pGameDataFacade;
		if(!CheckFlag(SCREENFLAG.IsInitialised))
		{
			Initialise();
		}

		OnScreenActivatedInherited();
		// The subclass hook runs before the screen is marked visible, so Update cannot reach
		// OnUpdateInherited before activation work is done.
		SetFlag(SCREENFLAG.IsVisible, true);
	}
	public void OnScreenDeactivated()
	{
		OnScreenDeactivatedInherited();
		SetFlag(SCREENFLAG.IsVisible, false);
	}
	
	/// <summary>
	/// The output is reset to null first, so an unassigned editor object always leaves a null
	/// runtime object. An assigned one that has no runtime object is logged as an error.
	/// </summary>
	protected void FindSingleGuiObject(ref GUIEd_Object edObj, ref GUIObject obj)
	{
		obj = null;
		if(edObj != null)
		{
			obj = edObj._object;
			
			if(obj == null)
			{
				Debug.LogError("ScreenController::FindGUiObjects() - " + edObj.name + " Set Cant be found.");
			}
		}
	}

	/// <summary>
	/// The fade dock is activated before the fade starts, so the fade overlay is on screen when it
	/// begins to animate.
	/// </summary>
	public static void ShowFadeOut()
	{
		if(_pFadeInScreenDock != null)
		{
			_pFadeInScreenDock.active = true;
		}

		if(ScreenControllerFadeIn._pInstance != null)
		{
			ScreenControllerFadeIn._pInstance.FadeOut();
		}
	}
	public static void ShowFadeIn()
	{
		if(_pFadeInScreenDock != null)
		{
			_pFadeInScreenDock.active = true;
		}

		if(ScreenControllerFadeIn._pInstance != null)
		{
			ScreenControllerFadeIn._pInstance.FadeIn();
		}
	}

	public virtual void OnUserSignedIn()
	{
		if(_legoSignInButton == null)
		{
			return;
		}

		_legoSignInButton.active = false;
		_legoSignInButton.interactive = false;
	}

	/// <summary>
	/// Swaps which audio button is shown and unmutes; the two handlers mirror each other, so
	/// exactly one button stays active.
	/// </summary>
	protected virtual void OnAudioOnPressed()
	{
		if(_audioOnButton != null)
		{
			_audioOnButton.active = false;
		}
		if(_audioOffButton != null)
		{
			_audioOffButton.active = true;
		}
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.Mute = false;
		}
	}
	protected virtual void OnAudioOffPressed()
	{
		if(_audioOnButton != null)
		{
			_audioOnButton.active = true;
		}
		if(_audioOffButton != null)
		{
			_audioOffButton.active = false;
		}
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.Mute = true;
		}
	}
	protected virtual void OnHelpPressed()
	{
		Debug.LogWarning("needs functionality");
	}
	protected virtual void OnFullScreenPressed()
	{
	}
	protected virtual void OnButtonHover()
	{
		SoundManager.Instance.PlayOneShotSoundGui("gu_hover_over");
	}
	protected virtual void OnButtonLeave()
	{
	}
	protected virtual void OnButtonPress()
	{
	}
	/// <summary>
	/// Screens whose clone name matches either of these play no release sound. Range(0, 2) on
	/// integers returns 0 or 1, so the sound is "gu_select_01" or "gu_select_02".
	/// </summary>
	protected virtual void OnButtonRelease()
	{
		if(this._screenInspectorScript.name == "EnterCode(Clone)")
		{
			return;
		}
		if(this._screenInspectorScript.name == "UnitBuildScreen(Clone)")
		{
			return;
		}
		int randomIntX = UnityEngine.Random.Range(0, 2);
		string soundNameX = "gu_select_0" + (randomIntX + 1);
		SoundManager.Instance.PlayOneShotSoundGui(soundNameX, 0.25f, true);
	}
	protected virtual void OnBackButtonRelease()
	{
	}
	protected virtual void OnLockedButtonRelease()
	{
	}
	/// <summary>
	/// Does nothing when the sign-in feature is off; otherwise it checks connectivity first, and
	/// the answer arrives in OnLegoPressed_online.
	/// </summary>
	protected virtual void OnLegoPressed()
	{
		if(!GlobalInGameData._pUseLegoId)
		{	
			return;
		}
		ExternalMessageHandler.Instance.RequestInternetConnection(OnLegoPressed_online);
	}
	private void OnLegoPressed_online(bool online)
	{
		// When offline, it shows an alert whose accept button is labelled with the localised OK
		// text and wired to the connection-request handler; sign-in is not attempted.
		if(online == false)
		{
			LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.name = localisationFacade.GetStringOrEmpty("DIALOG/OK");
			ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
			ExternalMessageHandler.Instance.ShowAlert(localisationFacade.GetStringOrEmpty("SaveFlow/LEGOIDSave"), localisationFacade.GetStringOrEmpty("SaveFlow/FeatureNeedsInternet"));
		}
		else
		{
			PostLegoPressed();
		}
	}
	private void PostLegoPressed()
	{
		Facades<UserAccountFacade>.Instance.SignIn();
	}
	/// <summary>
	/// The game is unfrozen first; the back sound and navigation then happen only when both the
	/// flow facade and the sound manager exist.
	/// </summary>
	protected virtual void OnBackPressed()
	{
		OnScreenLeave();

		if(Facades<FlowFacade>.Instance != null && SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayOneShotSoundGui("gu_back_01");
			Facades<FlowFacade>.Instance.GoBack(string.Empty);
		}
	}
	protected virtual void OnScreenLeave()
	{
		FreezeGame(false);
	}

	#region find-gui-objects

	/// <summary>
	/// The runtime arrays are built with the same length as their editor arrays, so indexes line up
	/// one to one. An empty or missing editor array gives a null runtime array, which every user of
	/// these arrays checks for.
	/// </summary>
	private void FindGuiObjects()
	{
		FindSingleGuiObject(ref _versionText_Ed, ref _versionText);
		FindSingleGuiObject(ref _helpButton_Ed, ref _helpButton);	
		FindSingleGuiObject(ref _fullScreenButton_Ed, ref _fullScreenButton);
		FindSingleGuiObject(ref _audioOnButton_Ed, ref _audioOnButton);
		FindSingleGuiObject(ref _audioOffButton_Ed, ref _audioOffButton);
		FindSingleGuiObject(ref _legoSignInButton_Ed, ref _legoSignInButton);
		FindSingleGuiObject(ref _exitBtn_Ed, ref _exitBtn);

		if(_jediElementsStatic_Ed != null && _jediElementsStatic_Ed.Length > 0)
		{
			_jediElementsStatic = new GUIObject[_jediElementsStatic_Ed.Length];
			for(int i = 0; i < _jediElementsStatic_Ed.Length; ++i)
			{	
				FindSingleGuiObject(ref _jediElementsStatic_Ed[i], ref _jediElementsStatic[i]);
			}
		}
		else
		{
			_jediElementsStatic = null;
		}
		if(_sithElementsStatic_Ed != null && _sithElementsStatic_Ed.Length > 0)
		{
			_sithElementsStatic = new GUIObject[_sithElementsStatic_Ed.Length];
			for(int i = 0; i < _sithElementsStatic_Ed.Length; ++i)
			{	
				FindSingleGuiObject(ref _sithElementsStatic_Ed[i], ref _sithElementsStatic[i]);
			}
		}
		else
		{
			_sithElementsStatic = null;
		}
		if(_signInElementsStatic_Ed != null && _signInElementsStatic_Ed.Length > 0)
		{
			_signInElementsStatic = new GUIObject[_signInElementsStatic_Ed.Length];
			for(int i = 0; i < _signInElementsStatic_Ed.Length; ++i)
			{	
				FindSingleGuiObject(ref _signInElementsStatic_Ed[i], ref _signInElementsStatic[i]);
			}
		}
		else
		{
			_signInElementsStatic = null;
		}
		if(_hideOnPopUps_Ed != null && _hideOnPopUps_Ed.Length > 0)
		{
			_hideOnPopUps = new GUIObject[_hideOnPopUps_Ed.Length];
			for(int i = 0; i < _hideOnPopUps_Ed.Length; ++i)
			{	
				FindSingleGuiObject(ref _hideOnPopUps_Ed[i], ref _hideOnPopUps[i]);
			}
		}
		else
		{
			_hideOnPopUps = null;
		}

		OnFindGuiObjects();
	}
	/// <summary>
	/// A null slot is skipped, and an empty or missing list returns early.
	/// </summary>
	protected virtual void OnPopUp(bool popUpOpened)
	{
		if(_hideOnPopUps == null || _hideOnPopUps.Length <= 0)
		{
			return;
		}

		foreach(GUIObject guiObject in _hideOnPopUps)
		{
			if(guiObject == null)
			{
				continue;
			}

			guiObject.active = !popUpOpened;
		}
	}

	#endregion


	protected abstract void OnScreenActivatedInherited();
	protected abstract void OnScreenDeactivatedInherited();
	protected abstract void OnInitialiseInherited();
	protected abstract void OnUpdateInherited();
	protected abstract void OnFindGuiObjects();
	protected abstract void OnLocationChangeInherited(string[] info);


	/// <summary>
	/// Skips navigation when either facade is missing or the link is the current location.
	/// </summary>
	public static void CheckAndFollowLink(string linkName)
	{
		if(Facades<GUILayoutFacade>.Instance == null)
		{
			return;
		}
		if(Facades<FlowFacade>.Instance == null)
		{
			return;
		}
		if(Facades<FlowFacade>.Instance.CurrentLocation == linkName)
		{
			return;
		}

		bool fade = false;
		// A dock with no screen ends the call without navigating. A missing dock fades only in
		// mono-screen mode; otherwise the dock's own fadeIntoScreen setting decides.
		_dummyDock = Facades<GUILayoutFacade>.Instance.GetDock(linkName);
		if(_dummyDock != null)
		{
			if(_dummyDock.MonoScreen == null)
			{
				return;
			}
			fade = _dummyDock.MonoScreen.fadeIntoScreen;
		}
		else if(GUILayoutFacade.IS_MONO_SCREEN_MODE)
		{
			fade = true;
		}

		if(fade)
		{
			if(fade || ScreenControllerFadeIn._pInstance._pIsFading || ScreenControllerFadeIn._pInstance._pCurrentFadeAlpha != 0)
			{
				ShowFadeOut();
			}
		}

		if(Facades<FlowFacade>.Instance != null)
		{
			Facades<FlowFacade>.Instance.FollowLink(linkName);	
		}
	}
	/// <summary>
	/// By default the current screen is left first, which unfreezes the game before navigating.
	/// </summary>
	protected void FollowLink(string linkName, bool leavingCurrentScreen = true)
	{
		if(leavingCurrentScreen)
		{
			OnScreenLeave();
		}
		CheckAndFollowLink(linkName);
	}

	/// <summary>
	/// Only switches between exactly 1 and 0, so a time scale set elsewhere to another value, such
	/// as 0.5, is left as it is.
	/// </summary>
	protected void FreezeGame(bool freeze)
	{
		if(freeze)
		{
			if(Time.timeScale == 1)
			{
				Time.timeScale = 0;
			}
		}
		else
		{
			if(Time.timeScale == 0)
			{
				Time.timeScale = 1;
			}
		}
	}

	/// <summary>
	/// Partner builds and the invalid-name sentinel skip playback before any tracking or music
	/// change happens.
	/// </summary>
	protected bool PlayMovie(string movieName)
	{
		if(GlobalInGameData._pIsPartnerVersion)
		{
			return false;
		}
		if(movieName == GlobalDefines.GameDefines._cInvalidString)
		{
			return false;
		}
		Facades<TrackingFacade>.Instance.setMetricData("video", movieName);
		Facades<TrackingFacade>.Instance.LogCustomMetric("StartVideo");
		
		if(SoundManager.Instance != null)
		{
			_musicThatWas = (SoundManager.Instance.CurrentMusicPlaying) ? SoundManager.Instance.CurrentMusic : string.Empty;
			SoundManager.Instance.StopMusic();
		}

		Facades<TrackingFacade>.Instance.setMetricData("videoStartLabel", "Video - " + movieName);
		Facades<TrackingFacade>.Instance.setMetricData("videoEndLabel", "Video End - " + movieName);
		Facades<TrackingFacade>.Instance.LogCustomMetric("StartAVideo");

		// Outside the editor the screen is blackened and the static flag set, so the next screen's
		// OnLocationChange fades back in from black.
		if(Application.isEditor == false)
		{
			if(ScreenControllerFadeIn._pInstance != null)
			{
				ScreenControllerFadeIn._pInstance.Blacken();
				_screenBlackend = true;
			}
		}

		if(Application.isEditor == false)
		{
			// The ".mp4" extension is added to the given name here, and "blank.mp4" is played
			// straight after the requested movie.
			string testingMovieName = movieName + ".mp4";
			
			if(Handheld.PlayFullScreenMovie(testingMovieName, Color.black, FullScreenMovieControlMode.CancelOnInput))
			{
				Debug.Log("MOVIE PLAYED - " + testingMovieName);
			}
		
			if(Handheld.PlayFullScreenMovie("blank.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput))
			{
				Debug.Log("MOVIE PLAYED - " + "blank.mp4");
			}
		}

		// Music restore, end tracking and asset unloading always run here, whether or not a movie
		// played.
		StopMovie();
		return false;
	}
	/// <summary>
	/// Playing music again depends on _musicThatWas being non-empty, so music that was off before
	/// the movie stays off.
	/// </summary>
	protected void StopMovie()
	{
		if(SoundManager.Instance != null && _musicThatWas != string.Empty)
		{
			SoundManager.Instance.PlayMusic(_musicThatWas);
		}

		SetFlag(SCREENFLAG.MoviePlaying, false);
		Facades<TrackingFacade>.Instance.LogCustomMetric("EndVideo");
		Facades<TrackingFacade>.Instance.LogCustomMetric("EndAVideo");

		Resources.UnloadUnusedAssets();
	}

	private void UpdateMovie()
	{
	}

	/// <summary>
	/// Looks up the core controller by its shared name each time and asks it to confirm quitting;
	/// with no such object the press does nothing.
	/// </summary>
	public void OnExitPressed()
	{
		GameObject coreObj = GameObject.Find(GlobalDefines.GameDefines._cNameScriptCoreController);
		if(coreObj != null)
		{
			ScriptCoreController core = coreObj.GetComponent<ScriptCoreController>();
			if(core != null)
			{
				core.AskIfUserWantsToQuit();
			}
			coreObj = null;
			core = null;
		}
	}

	protected void ChangeGUIObjectTexture(GUIObject objectToChange, string resourcesLocation)
	{
		if(objectToChange == null)
		{
			return;
		}
		ChangeGUIObjectTexture(objectToChange.monoObject, resourcesLocation);
	}
	/// <summary>
	/// Loads the texture by resource path; a missing asset is logged in debug builds only and
	/// leaves the object unchanged.
	/// </summary>
	protected void ChangeGUIObjectTexture(GUIEd_Object objectToChange, string resourcesLocation)
	{
		Texture2D newTexture = null;
		if(newTexture == null)
		{
			newTexture = Resources.Load(resourcesLocation) as Texture2D;
		}

		if(newTexture == null)
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log ("ScreenController::ChangeGUIObjectTexture - Cannot change GUI texture. Unable to find texture [" + resourcesLocation + "] in resources.");
			}
			return;
		}

		ChangeGUIObjectTexture(objectToChange, (Texture)newTexture);
	}
	/// <summary>
	/// Both GUIObject overloads forward to the editor object behind the runtime object.
	/// </summary>
	protected void ChangeGUIObjectTexture(GUIObject objectToChange, Texture newTexture)
	{
		if(objectToChange == null)
		{
			return;
		}
		ChangeGUIObjectTexture(objectToChange.monoObject, newTexture);
	}
	protected void ChangeGUIObjectTexture(GUIEd_Object objectToChange, Texture newTexture)
	{
		if(objectToChange == null)
		{
			return;
		}
		
		// The runtime image is set and the editor image mirrored, then image data is created if
		// absent and reinitialised so the new texture takes effect.
		objectToChange._object.SetImageAsset(newTexture);
		objectToChange.image = newTexture;
		objectToChange._object.CheckForImageData();
		objectToChange._object.imageData.Initialise(true);
	}
		
	protected bool CheckFlag(SCREENFLAG flag)
	{
		return ((_screenFlags & flag) != 0) ? true : false;
	}
	protected void ToggleFlag(SCREENFLAG flag)
	{
		_screenFlags ^= flag;
	}
	/// <summary>
	/// Toggles only on a mismatch, so setting a flag to its current value does nothing; e.g. with
	/// flags 3, SetFlag(IsVisible, true) keeps 3, and SetFlag(IsVisible, false) gives 1.
	/// </summary>
	protected void SetFlag(SCREENFLAG flag, bool set)
	{
		if(CheckFlag(flag) != set)
		{
			ToggleFlag(flag);
		}
	}

	/// <summary>
	/// Fades in, waits two seconds of scaled time, then fades out.
	/// </summary>
	private IEnumerator MobileVideoScreenDelay()
	{
		ShowFadeIn();
		yield return new WaitForSeconds(2);
		ShowFadeOut();
	}
}
