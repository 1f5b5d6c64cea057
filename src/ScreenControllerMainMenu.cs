/*
 * Drives the main menu screen: each button handler checks _pAllowButtonInput and then follows a
 * named flow link, while location changes refresh the title, visible buttons and cool stuff state
 * from GlobalInGameData. A shared _pCoolStuffFlash flag ties the handlers to the per-frame update.
 * Leaving through Play, Continue or mini missions sets it, pressing cool stuff clears it, and
 * OnUpdateInherited pulses the cool stuff icon while it is set. OnFindGuiObjects must resolve the
 * editor objects into their GUIObject fields before SetGuiElements or the update can touch them,
 * since both skip null objects.
 */
using UnityEngine;

public class ScreenControllerMainMenu : ScreenController {
    // Data.
	private const string jediTitle = "JEDITITLE";
	/// <summary>
	/// Along with jediTitle, this is the title label text chosen by player allegiance in
	/// SetGuiElements.
	/// </summary>
	private const string sithTitle = "SITHTITLE";
	private const float _cMinCoolStuffIconAlpha = 0.25f;
	
    // GUI Object References
    public Color	_buttonFadeCol;
    /// <summary>
    /// Editor-assigned objects; OnFindGuiObjects resolves each into the matching private GUIObject
    /// below, and the rest of the class works on those.
    /// </summary>
    public GUIEd_Object _continueBtn_Ed = null;
    public GUIEd_Object _miniMissionBtn_Ed = null;
    public GUIEd_Object _unlockCodeBtn_Ed = null;
	public GUIEd_Object _coolStuffBtn_Ed = null;
	public GUIEd_Object _coolStuffIcon_Ed = null;
	public GUIEd_Object[] _coolStuffFadeOuts_Ed = null;
    public GUIEd_Object _achiBtn_Ed = null;
	public GUIEd_Object _titleString_Ed = null;

    private GUIObject _continueBtn = null;
    private GUIObject _miniMissionBtn = null;
    private GUIObject _unlockCodeBtn = null;
	private GUIObject _coolStuffBtn = null;
	private GUIObject _coolStuffIcon = null;
	private GUIObject _achiBtn = null;
	private GUIObject _titleString = null;

    //==========================================================================
    //   ScreenController interface
    //==========================================================================

    protected override void OnInitialiseInherited()
    {
        // Nothing yet!
    }

    protected override void OnScreenActivatedInherited()
    {
        // Nothing yet!
    }

    protected override void OnScreenDeactivatedInherited()
    {
        // Nothing yet!
    }

    /// <summary>
    /// Every location change re-reads the progress flags, so the buttons reflect state that changed
    /// while other screens were shown.
    /// </summary>
    protected override void OnLocationChangeInherited(string[] info)
    {
		SetGuiElements();
	}

    protected override void OnUpdateInherited()
    {
		// Does nothing when cool stuff is off or the icon was not found, leaving the alpha as last
		// set.
		if (GlobalInGameData._pCoolStuffUse && _coolStuffIcon != null)
		{
			if (GlobalInGameData._pCoolStuffFlash)
			{
				// Sine maps into 0..1 and then into 0.25..1, so the icon never fully vanishes. At
				// sin = -1 alpha is 0.25, at sin = 0 it is 0.625, and one cycle takes about 1.57
				// s. Real time is used, so the pulse keeps running when Time.timeScale is 0.
				_coolStuffIcon.alphaInShader = 0.25f + 0.75f * ( (Mathf.Sin(Time.realtimeSinceStartup * 4f) + 1f) * 0.5f );
			}
			else
			{
				_coolStuffIcon.alphaInShader = 1f;
			}
		}
    }

    //==========================================================================
    //   Public methods
    //==========================================================================

    public void OnSelectSidePressed()
    {
        // Each handler returns early while the base class blocks input, so a press during a
        // transition follows no link.
        if (!_pAllowButtonInput)
            return;
        FollowLink("SelectSide");
    }

    public void OnEnterCodePressed()
    {
        if (!_pAllowButtonInput)
            return;
        FollowLink("EnterCode");
    }

    public void OnCoolStuffPressed()
    {
        if (!_pAllowButtonInput)
            return;
		// With cool stuff disabled the press does nothing and the flash flag is left unchanged.
		if (!GlobalInGameData._pCoolStuffUse)
			return;
		
		// The flag is cleared before the connection check answers, so the pulse stops on the next
		// update either way.
		GlobalInGameData._pCoolStuffFlash = false;
		
		// See if we're connected to the internet.  If we are, show the cool stuff prompt; if not,
		// tell the user they need to be online to see it.
		ExternalMessageHandler.Instance.RequestInternetConnection(OnCoolStuffPressedCallback);
    }

    /// <summary>
    /// Receives the connectivity result: offline shows a localised alert, online follows the
    /// popUpQuestion link.
    /// </summary>
    private void OnCoolStuffPressedCallback(bool online)
    {
		if (!online)
		{
			LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
			if (localisation != null)
			{
				// The accept button is labelled with the localised OK and wired to
				// OnConnectRequestMessage, and the refuse name is set to null before ShowAlert is
				// called.
				ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
				ExternalMessageHandler.Instance.userNotificationCallback_accept.name = localisation.GetStringOrEmpty("DIALOG/OK");
				ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
				ExternalMessageHandler.Instance.ShowAlert(localisation.GetStringOrEmpty("COOLSTUFF/BIOS_TITLE"), localisation.GetStringOrEmpty("COOLSTUFF/HINT"));
			}
			// Offline always returns here, even when no localisation facade exists and no alert is
			// shown.
			return;
		}
		
        FollowLink("popUpQuestion");
    }

    public void OnAchievementsPressed()
    {
        if (!_pAllowButtonInput)
            return;
        FollowLink("Achievements");
    }

    public void OnMiniLevelPressed()
    {
        if (!_pAllowButtonInput)
            return;
		
		// Setting the flag on the way out makes the icon pulse when the menu is next updated.
		GlobalInGameData._pCoolStuffFlash = true;
		
        FollowLink("MiniMissionSelect");
    }

    public void OnContinueGamePressed()
    {
        if (!_pAllowButtonInput)
            return;
		
		GlobalInGameData._pCoolStuffFlash = true;
		
        int requestedMissionNo = GlobalInGameData._pContinueMission;

        // Clamps the stored mission into 0.._cLastMissionIndex: -3 becomes 0, and anything above
        // the last index becomes that index.
        if (requestedMissionNo < 0)
            requestedMissionNo = 0;
        else if (requestedMissionNo > GlobalDefines.GameDefines._cLastMissionIndex)
            requestedMissionNo = GlobalDefines.GameDefines._cLastMissionIndex;

        GlobalDefines.MISSION newMission = (GlobalDefines.MISSION)requestedMissionNo;
        GlobalInGameData._pCurrentPlanet = GlobalDefines.GameDefines.GetPlanetTypeFromMissionType(newMission);
        GlobalInGameData._pCurrentMission = newMission;

        // The level name array is indexed with the clamped mission, so the index stays inside the
        // clamp's range.
        GlobalInGameData._pLevelToLoad = GlobalDefines.GameDefines._cMissionLevelNames[(int)GlobalInGameData._pCurrentMission];
        if (GlobalInGameData._pGameDataFacade != null)
        {
            // Last level played is stored under a separate key per side, so Jedi and Sith each
            // keep their own continue point.
            GameDataFacade.DATA_PARAM allegianceParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI) ? GameDataFacade.DATA_PARAM.LAST_LEVEL_PLAYED_JEDI : GameDataFacade.DATA_PARAM.LAST_LEVEL_PLAYED_SITH;

            // The mission number travels as a float through the shared _globalDummyValue, which is
            // passed by ref to ManageGameData. The menu data target is then saved immediately.
            GlobalDefines.GameDefines._globalDummyValue.setNumber((float)newMission);
            GlobalInGameData._pGameDataFacade.ManageGameData(true, allegianceParam, ref GlobalDefines.GameDefines._globalDummyValue);
			GlobalInGameData._pGameDataFacade.Save(GlobalDefines.GameDefines._cSaveTarget_MenuData);
        }

        FollowLink("BuildingScreen");
    }

    public void OnPlayPressed()
    {
        if (!_pAllowButtonInput)
            return;
		
		GlobalInGameData._pCoolStuffFlash = true;
		
		// _pUsePlanetSelectScreen picks between two routes into mission choice.
		if (GlobalInGameData._pUsePlanetSelectScreen)
        	FollowLink("PlanetSelect");
		else
        	FollowLink("MissionSelect");
    }

    public void OnCreditsPressed()
    {
        FollowLink("Credits");
    }

    //==========================================================================
    //   Utility methods
    //==========================================================================

    private void SetGuiElements(bool justButtons = false)
    {
		if (_titleString != null)
		{
			// Sets the title text to one of the two constants depending on the player's
			// allegiance.
			_titleString.guiText = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI) ? jediTitle : sithTitle;
		}
        // Continue appears only once a mission has been played, and mini missions only once bonus
        // missions are unlocked.
        if (_continueBtn != null)
            _continueBtn.active = GlobalInGameData._pHasPlayedAMission;

        if (_miniMissionBtn != null)
            _miniMissionBtn.active = GlobalInGameData._pHasUnlockedBonusMissions;
		
		if (_coolStuffBtn != null)
		{
			// The cool stuff button is made non-interactive rather than hidden when cool stuff is
			// off, and its fade-out overlays are tinted instead.
			_coolStuffBtn.interactive = GlobalInGameData._pCoolStuffUse;
			
			if (_coolStuffFadeOuts_Ed != null)
			{
				foreach (GUIEd_Object fade in _coolStuffFadeOuts_Ed)
				{
					if (fade == null)
						continue;
					
					// All four corners get the same colour: white when enabled, _buttonFadeCol
					// when not. PollVertexColors is called after the corners change; null entries
					// are skipped.
					fade.bottomRight = fade.bottomLeft = fade.topRight = fade.topLeft = GlobalInGameData._pCoolStuffUse ? Color.white : _buttonFadeCol;
					
					fade.PollVertexColors();
				}
			}
		}
    }

    protected override void OnFindGuiObjects()
    {
        // Each call passes both fields by ref, filling the runtime object from its editor
        // counterpart.
        FindSingleGuiObject(ref _continueBtn_Ed, ref _continueBtn);
        FindSingleGuiObject(ref _miniMissionBtn_Ed, ref _miniMissionBtn);
        FindSingleGuiObject(ref _unlockCodeBtn_Ed, ref _unlockCodeBtn);
		FindSingleGuiObject(ref _coolStuffBtn_Ed, ref _coolStuffBtn);
		FindSingleGuiObject(ref _coolStuffIcon_Ed, ref _coolStuffIcon);
        FindSingleGuiObject(ref _achiBtn_Ed, ref _achiBtn);
		FindSingleGuiObject(ref _titleString_Ed, ref _titleString);
    }
}
