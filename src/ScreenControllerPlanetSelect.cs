/*
 * Drives a planet-picker screen that shows the selected planet in a centre slot, with its
 * neighbours on a four-planet carousel to each side. The selected index lives in
 * GlobalInGameData._pCurrentPlanetIndex. The screen copies it on entry, re-reads it every update
 * and changes it in the left/right handlers, and each of these paths ends in SetGuiObjects, which
 * rebuilds the name, the slider icons and the three info slots. OnFindGuiObjects must run first,
 * since it turns the editor-side GUIEd_Object references into the runtime GUIObject fields that
 * SetGuiObjects reads; any left null are skipped. The centre slot decides whether Play is
 * accepted, and leaving on an unplayable planet restores the index held on entry before menu data
 * is saved.
 */
using UnityEngine;

public class ScreenControllerPlanetSelect : ScreenController {
    /// <summary>
    /// Editor reference for the planet name label, resolved in OnFindGuiObjects after its
    /// localisation root is set to the achievements override.
    /// </summary>
    public GUIEd_Object _currentPlanetName_Ed;

    /// <summary>
    /// Text id written into a shown coming-soon label in the normal version, with the label's
    /// localisation root override cleared.
    /// </summary>
    private const string _cTextId_New = "NEW";
    private const string _cTextId_CommingSoon = "COMING_SOON";
    /// <summary>
    /// Text id used instead in the partner version, where the label's localisation root is switched
    /// to the call-to-action override.
    /// </summary>
    private const string _cTextId_PlayAtLego = "WEB_BODY";

    /// <summary>
    /// Local copy of the global planet index; the slot properties below treat it as 0 to 3.
    /// </summary>
    private int     _currentPlanetIndex;
    /// <summary>
    /// Index captured on location change, written back to the global index by OnScreenLeave when
    /// the planet being left is not playable.
    /// </summary>
    private int     _initialPlanetIndex;
    /// <summary>
    /// True only when the centre planet is implemented and its locked icon is not shown; it gates
    /// OnPlayPressed and OnScreenLeave. It is only recomputed when the centre slot has a
    /// coming-soon text object.
    /// </summary>
    private bool    _currentPlanetValid;

    // Planet info elements (text fields etc.). Note, unity has restrictions on duplicate variable names per "line" so have to parameterise
    // them into an array.
    [System.Serializable]
    public class PlanetElements {
        /// <summary>
        /// Each _Ed field is an editor reference, and its internal GUIObject counterpart is filled
        /// by OnFindGuiObjects.
        /// </summary>
        public GUIEd_Object   _percentText_Ed;
        public GUIEd_Object   _comingSoonText_Ed;
        public GUIEd_Object   _lockedIcon_Ed;
        public GUIEd_Object[] _groupImages_Ed;
        /// <summary>
        /// Indexed by planet index: SetGuiObjects shows only the entry whose position equals the
        /// slot's planet, so four entries cover planets 0 to 3.
        /// </summary>
        public GUIEd_Object[] _planetImages_Ed = new GUIEd_Object[4];

        internal GUIObject   _percentText;
        internal GUIObject   _comingSoonText;
        internal GUIObject   _lockedIcon;
        internal GUIObject[] _groupImages;
        internal GUIObject[] _planetImages;
    }

    /// <summary>
    /// Slot 0 is left/top, 1 is centre, 2 is right/bottom; a missing or null entry makes
    /// SetGuiObjects skip that slot.
    /// </summary>
    public PlanetElements[] _planetElements = new PlanetElements[3];

    // Objects on screen
    private GUIObject _currentPlanetName;
    private GUIObject[] _sliderIcons;        // Expecting only 4 (5 would allow for carousel wrap around effect)
    /// <summary>
    /// Slider icon i is made active only when i equals the centre index, so each icon stands for
    /// one planet.
    /// </summary>
    public GUIEd_Object[] _sliderIcons_Ed = new GUIEd_Object[4];

    // Slider offset
    private int _pPlanetIndexCentre { get { return _currentPlanetIndex; } }
    /// <summary>
    /// Wraps left: index 0 gives 3, otherwise index - 1, e.g. 2 gives 1.
    /// </summary>
    private int _pPlanetIndexLeft   { get { int index = _currentPlanetIndex; if (index == 0) { return 3; } return index - 1; } }
    /// <summary>
    /// Wraps right: index 3 gives 0, otherwise index + 1, e.g. 1 gives 2.
    /// </summary>
    private int _pPlanetIndexRight  { get { int index = _currentPlanetIndex; if (index == 3) { return 0; } return index + 1; } }

    protected override void OnInitialiseInherited() {}
    protected override void OnScreenActivatedInherited() {}
    protected override void OnScreenDeactivatedInherited() {}

    /// <summary>
    /// Copies the global index, keeps it as the rollback value for OnScreenLeave, then refreshes
    /// the display.
    /// </summary>
    protected override void OnLocationChangeInherited(string[] info) {
        _currentPlanetIndex = GlobalInGameData._pCurrentPlanetIndex;
        _initialPlanetIndex = _currentPlanetIndex;

        SetGuiObjects();
    }

    /// <summary>
    /// Polls the global index so that a change made elsewhere also refreshes the screen; nothing is
    /// redrawn while the two match.
    /// </summary>
    protected override void OnUpdateInherited() {
        if (_currentPlanetIndex != GlobalInGameData._pCurrentPlanetIndex) {
            _currentPlanetIndex = GlobalInGameData._pCurrentPlanetIndex;
            SetGuiObjects();
        }
    }

    protected override void OnBackPressed() {
        if (SoundManager.Instance != null) {
            SoundManager.Instance.PlayOneShotSoundGui("gu_back_01");
        }

        FollowLink("MainMenu", true);
    }

    /// <summary>
    /// Changes the global index and copies it at once, so the display refreshes now and the next
    /// OnUpdateInherited sees equal values and does not redraw again.
    /// </summary>
    private void OnRightPressed() {
        SoundManager.Instance.PlayOneShotSoundGui("gu_carousel_planet");
        GlobalInGameData._pCurrentPlanetIndex++;
        _currentPlanetIndex = GlobalInGameData._pCurrentPlanetIndex;
        SetGuiObjects();
    }

    private void OnLeftPressed() {
        SoundManager.Instance.PlayOneShotSoundGui("gu_carousel_planet");
        GlobalInGameData._pCurrentPlanetIndex--;
        _currentPlanetIndex = GlobalInGameData._pCurrentPlanetIndex;
        SetGuiObjects();
    }

    /// <summary>
    /// Play is ignored while the centre planet is unimplemented or shown locked.
    /// </summary>
    protected void OnPlayPressed() {
        // ignore if it is the new comming soon planet
        if (!_currentPlanetValid) {
            return;
        }

        FollowLink("MissionSelect", true);
    }

    /// <summary>
    /// Runs the base leave first. It then rolls back to the entry index if the centre planet is not
    /// playable, so that planet is not kept as current, and saves menu data only when the facade
    /// exists.
    /// </summary>
    protected override void OnScreenLeave() {
        base.OnScreenLeave();

        if (!_currentPlanetValid) {
            GlobalInGameData._pCurrentPlanetIndex = _initialPlanetIndex;
        }

        if (GlobalInGameData._pGameDataFacade != null) {
            GlobalInGameData._pGameDataFacade.Save(GlobalDefines.GameDefines._cSaveTarget_MenuData);
        }
    }

    /// <summary>
    /// Lock state and completion come from the game data facade, so the slots are rebuilt once a
    /// user signs in.
    /// </summary>
    public override void OnUserSignedIn() {
        base.OnUserSignedIn();

        // Ensure planet progress is displayed correctly once user has signed in
        SetGuiObjects();
    }

    /// <summary>
    /// Fills the name and slider icons, then repeats the same steps for the left, centre and right
    /// planet. A coming-soon label is shown when the planet is new. The locked icon is shown when
    /// the planet is implemented, the build is not the partner version, and the planet is not
    /// unlocked. A flag that is true for an implemented planet that is not shown locked decides
    /// whether the percentage appears. Only the matching planet image is visible, and group images
    /// are hidden. Example: centre 1, implemented and unlocked, gives a valid planet and text such
    /// as "40%".
    /// </summary>
    private void SetGuiObjects() {

        // Planet name
        if (_currentPlanetName != null) {
            // The name comes from GlobalInGameData._pCurrentPlanet rather than from the index; as
            // with every text change in this file, onChange is then called with "textid".
            _currentPlanetName.guiText = GlobalDefines.GameDefines.GetPlanetNameFromType(GlobalInGameData._pCurrentPlanet);
            _currentPlanetName.onChange("textid");
        }

        // Sliders
        if (_sliderIcons != null && _sliderIcons.Length > 0) {
            for (int i = 0; i < _sliderIcons.Length; ++i) {
                if (_sliderIcons[i] == null) { continue; }

                _sliderIcons[i].active = (_pPlanetIndexCentre == i);
            }
        }

        // Planet info - left/top slot
        int slotIndex = 0;
        // Starts false, so when the slot has no coming-soon text object the percentage stays
        // hidden.
        bool leftOfCheck = false;

        if (_planetElements != null && _planetElements.Length >= slotIndex + 1 && _planetElements[slotIndex] != null) {

            // Coming soon text
            if (_planetElements[slotIndex]._comingSoonText != null) {
                _planetElements[slotIndex]._comingSoonText.active = GlobalDefines.GameDefines.IsPlanetNew((GlobalDefines.PLANET) _pPlanetIndexLeft);
                leftOfCheck = GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexLeft);

                // The text is only rewritten when the label is shown and its editor object exists,
                // because the localisation root override is set on that editor object.
                if (_planetElements[slotIndex]._comingSoonText.active && _planetElements[slotIndex]._comingSoonText_Ed != null) {
                    // Hide the NEW planet text and show play at Lego or NEW! depending on the version
                    if (GlobalInGameData._pIsPartnerVersion) {
                        _planetElements[slotIndex]._comingSoonText_Ed._pOverrideLocalisationRoot = GlobalDefines.GameDefines._cLocalisationOverride_CallToAction;
                        _planetElements[slotIndex]._comingSoonText.guiText = _cTextId_PlayAtLego;
                    } else {
                        _planetElements[slotIndex]._comingSoonText_Ed._pOverrideLocalisationRoot = null;
                        _planetElements[slotIndex]._comingSoonText.guiText = _cTextId_New;
                    }
                    _planetElements[slotIndex]._comingSoonText.onChange("textid");
                }
            }

            // Locked icon
            if (_planetElements[slotIndex]._lockedIcon != null) {
                // In the partner version the lock is never shown; otherwise it appears for an
                // implemented planet not unlocked under the default allegiance.
                _planetElements[slotIndex]._lockedIcon.active = (GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexLeft)
                                                                    && !GlobalInGameData._pIsPartnerVersion
                                                                    && !GlobalInGameData._pGameDataFacade.IsPlanetUnlocked((GlobalDefines.PLANET) _pPlanetIndexLeft, GlobalDefines.ALLEGIANCE.USE_DEFAULT));
                
                // A planet shown as locked never shows a percentage.
                leftOfCheck &= !_planetElements[slotIndex]._lockedIcon.active;
            }

            // Percentage
            if (_planetElements[slotIndex]._percentText != null) {
                // When shown, the percentage starts as a single space and becomes the completion
                // value plus "%" only if the planet is implemented and the facade exists, e.g. 40
                // gives "40%".
                if (!leftOfCheck) {
                    _planetElements[slotIndex]._percentText.active = false;
                } else {
                    _planetElements[slotIndex]._percentText.active = true;
                    _planetElements[slotIndex]._percentText.guiText = " ";

                    if (GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexLeft) && GlobalInGameData._pGameDataFacade != null) {
                        _planetElements[slotIndex]._percentText.guiText = GlobalInGameData._pGameDataFacade.WorkOutPlanetCompletion((GlobalDefines.PLANET) _pPlanetIndexLeft, GlobalDefines.ALLEGIANCE.USE_DEFAULT) + "%";
                    }
                }
            }

            // Planet images
            if (_planetElements[slotIndex]._planetImages != null) {
                for (int i = 0; i < _planetElements[slotIndex]._planetImages.Length; ++i) {
                    if (_planetElements[slotIndex]._planetImages[i] == null) { continue; }

                    // Only the image at the planet's own index is visible, e.g. left planet 3
                    // shows image 3 and hides images 0 to 2.
                    _planetElements[slotIndex]._planetImages[i].visible = (i == _pPlanetIndexLeft);
                }
            }

            // Group images
            if (_planetElements[slotIndex]._groupImages != null) {
                for (int i = 0; i < _planetElements[slotIndex]._groupImages.Length; ++i) {
                    if (_planetElements[slotIndex]._groupImages[i] == null) { continue; }

                    // Group images are hidden in every slot by this method.
                    _planetElements[slotIndex]._groupImages[i].visible = false;
                }
            }
        }

        // Planet info - center slot
        slotIndex = 1;
        if (_planetElements != null && _planetElements.Length >= slotIndex + 1 && _planetElements[slotIndex] != null) {

            // Coming soon text
            if (_planetElements[slotIndex]._comingSoonText != null) {
                // The centre slot is the only place _currentPlanetValid is set, first to whether
                // the planet is implemented.
                _currentPlanetValid = GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexCentre);
                _planetElements[slotIndex]._comingSoonText.active = GlobalDefines.GameDefines.IsPlanetNew((GlobalDefines.PLANET) _pPlanetIndexCentre);

                if (_planetElements[slotIndex]._comingSoonText.active && _planetElements[slotIndex]._comingSoonText_Ed != null) {
                    // Hide the NEW planet text and show play at Lego or NEW! depending on the version
                    if (GlobalInGameData._pIsPartnerVersion) {
                        _planetElements[slotIndex]._comingSoonText_Ed._pOverrideLocalisationRoot = GlobalDefines.GameDefines._cLocalisationOverride_CallToAction;
                        _planetElements[slotIndex]._comingSoonText.guiText = _cTextId_PlayAtLego;
                    } else {
                        _planetElements[slotIndex]._comingSoonText_Ed._pOverrideLocalisationRoot = null;
                        _planetElements[slotIndex]._comingSoonText.guiText = _cTextId_New;
                    }
                    _planetElements[slotIndex]._comingSoonText.onChange("textid");
                }
            }

            // Locked icon
            if (_planetElements[slotIndex]._lockedIcon != null) {
                _planetElements[slotIndex]._lockedIcon.active = (GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexCentre)
                                                                    && !GlobalInGameData._pIsPartnerVersion
                                                                    && !GlobalInGameData._pGameDataFacade.IsPlanetUnlocked((GlobalDefines.PLANET) _pPlanetIndexCentre, GlobalDefines.ALLEGIANCE.USE_DEFAULT));
                
                // A locked centre planet cannot be played, even when it is implemented.
                _currentPlanetValid &= !_planetElements[slotIndex]._lockedIcon.active;
            }

            // Percentage
            if (_planetElements[slotIndex]._percentText != null) {
                // The same percentage rule as the left slot, gated by _currentPlanetValid.
                if (!_currentPlanetValid) {
                    _planetElements[slotIndex]._percentText.active = false;
                } else {
                    _planetElements[slotIndex]._percentText.active = true;
                    _planetElements[slotIndex]._percentText.guiText = " ";

                    if (GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexCentre) && GlobalInGameData._pGameDataFacade != null) {
                        _planetElements[slotIndex]._percentText.guiText = GlobalInGameData._pGameDataFacade.WorkOutPlanetCompletion((GlobalDefines.PLANET) _pPlanetIndexCentre, GlobalDefines.ALLEGIANCE.USE_DEFAULT) + "%";
                    }
                }
            }

            // Planet images
            if (_planetElements[slotIndex]._planetImages != null) {
                for (int i = 0; i < _planetElements[slotIndex]._planetImages.Length; ++i) {
                    if (_planetElements[slotIndex]._planetImages[i] == null) { continue; }

                    _planetElements[slotIndex]._planetImages[i].visible = (i == _pPlanetIndexCentre);
                }
            }

            // Group images
            if (_planetElements[slotIndex]._groupImages != null) {
                for (int i = 0; i < _planetElements[slotIndex]._groupImages.Length; ++i) {
                    if (_planetElements[slotIndex]._groupImages[i] == null) { continue; }

                    _planetElements[slotIndex]._groupImages[i].visible = false;
                }
            }
        }

        // Planet info - right/bottom slot
        slotIndex = 2;
        // Works like leftOfCheck for the right-hand planet.
        bool rightOfCheck = false;

        if (_planetElements != null && _planetElements.Length >= slotIndex + 1 && _planetElements[slotIndex] != null) {

            // Coming soon text
            if (_planetElements[slotIndex]._comingSoonText != null) {
                _planetElements[slotIndex]._comingSoonText.active = GlobalDefines.GameDefines.IsPlanetNew((GlobalDefines.PLANET) _pPlanetIndexRight);
                rightOfCheck = GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexRight);

                if (_planetElements[slotIndex]._comingSoonText.active && _planetElements[slotIndex]._comingSoonText_Ed != null) {
                    // Hide the NEW planet text and show play at Lego or NEW! depending on the version
                    if (GlobalInGameData._pIsPartnerVersion) {
                        _planetElements[slotIndex]._comingSoonText_Ed._pOverrideLocalisationRoot = GlobalDefines.GameDefines._cLocalisationOverride_CallToAction;
                        _planetElements[slotIndex]._comingSoonText.guiText = _cTextId_PlayAtLego;
                    } else {
                        _planetElements[slotIndex]._comingSoonText_Ed._pOverrideLocalisationRoot = null;
                        _planetElements[slotIndex]._comingSoonText.guiText = _cTextId_New;
                    }
                    _planetElements[slotIndex]._comingSoonText.onChange("textid");
                }
            }

            // Locked icon
            if (_planetElements[slotIndex]._lockedIcon != null) {
                _planetElements[slotIndex]._lockedIcon.active = (GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexRight)
                                                                    && !GlobalInGameData._pIsPartnerVersion
                                                                    && !GlobalInGameData._pGameDataFacade.IsPlanetUnlocked((GlobalDefines.PLANET) _pPlanetIndexRight, GlobalDefines.ALLEGIANCE.USE_DEFAULT));
                
                rightOfCheck &= !_planetElements[slotIndex]._lockedIcon.active;
            }

            // Percentage
            if (_planetElements[slotIndex]._percentText != null) {
                if (!rightOfCheck) {
                    _planetElements[slotIndex]._percentText.active = false;
                } else {
                    _planetElements[slotIndex]._percentText.active = true;
                    _planetElements[slotIndex]._percentText.guiText = " ";

                    if (GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET) _pPlanetIndexRight) && GlobalInGameData._pGameDataFacade != null) {
                        _planetElements[slotIndex]._percentText.guiText = GlobalInGameData._pGameDataFacade.WorkOutPlanetCompletion((GlobalDefines.PLANET) _pPlanetIndexRight, GlobalDefines.ALLEGIANCE.USE_DEFAULT) + "%";
                    }
                }
            }

            // Planet images
            if (_planetElements[slotIndex]._planetImages != null) {
                for (int i = 0; i < _planetElements[slotIndex]._planetImages.Length; ++i) {
                    if (_planetElements[slotIndex]._planetImages[i] == null) { continue; }

                    _planetElements[slotIndex]._planetImages[i].visible = (i == _pPlanetIndexRight);
                }
            }

            // Group images
            if (_planetElements[slotIndex]._groupImages != null) {
                for (int i = 0; i < _planetElements[slotIndex]._groupImages.Length; ++i) {
                    if (_planetElements[slotIndex]._groupImages[i] == null) { continue; }

                    _planetElements[slotIndex]._groupImages[i].visible = false;
                }
            }
        }
    }

    /// <summary>
    /// Clears each runtime reference before resolving it, so a reference that is no longer found
    /// ends up null rather than left over from an earlier run. Runtime arrays are sized to match
    /// the editor arrays.
    /// </summary>
    protected override void OnFindGuiObjects() {
        // Planet name
        _currentPlanetName = null;
        if (_currentPlanetName_Ed != null) {
            _currentPlanetName_Ed._pOverrideLocalisationRoot = GlobalDefines.GameDefines._cLocalisationOverride_Achievements;
            FindSingleGuiObject(ref _currentPlanetName_Ed, ref _currentPlanetName);
        }

        // Sliders
        _sliderIcons = null;
        if (_sliderIcons_Ed != null && _sliderIcons_Ed.Length > 0) {
            _sliderIcons = new GUIObject[_sliderIcons_Ed.Length];
            for (int i = 0; i < _sliderIcons_Ed.Length; ++i) {
                FindSingleGuiObject(ref _sliderIcons_Ed[i], ref _sliderIcons[i]);
            }
        }

        // Planet info
        if (_planetElements != null) {
            foreach (PlanetElements element in _planetElements) {

                if (element == null) { continue; }

                // Percentage
                FindSingleGuiObject(ref element._percentText_Ed, ref element._percentText);
                // Percentage text starts empty until SetGuiObjects fills it.
                if (element._percentText != null) { element._percentText.guiText = string.Empty; }

                // Coming soon text
                FindSingleGuiObject(ref element._comingSoonText_Ed, ref element._comingSoonText);

                // Locked icon
                FindSingleGuiObject(ref element._lockedIcon_Ed, ref element._lockedIcon);

                // Group images
                element._groupImages = null;
                if (element._groupImages_Ed != null && element._groupImages_Ed.Length > 0) {
                    element._groupImages = new GUIObject[element._groupImages_Ed.Length];
                    for (int i = 0; i < element._groupImages_Ed.Length; ++i) {
                        // A null editor entry leaves its runtime slot null, which the loops in
                        // SetGuiObjects skip.
                        if (element._groupImages_Ed[i] == null) { continue; }

                        FindSingleGuiObject(ref element._groupImages_Ed[i], ref element._groupImages[i]);
                        if (element._groupImages[i] != null) { element._groupImages[i].visible = false; }
                    }
                }

                // Planet images
                element._planetImages = null;
                if (element._planetImages_Ed != null && element._planetImages_Ed.Length > 0) {
                    element._planetImages = new GUIObject[element._planetImages_Ed.Length];
                    for (int i = 0; i < element._planetImages_Ed.Length; ++i) {
                        if (element._planetImages_Ed[i] == null) { continue; }

                        FindSingleGuiObject(ref element._planetImages_Ed[i], ref element._planetImages[i]);
                        // Planet images start hidden until SetGuiObjects shows the matching one.
                        if (element._planetImages[i] != null) { element._planetImages[i].visible = false; }
                    }
                }
            }
        }
    }
}
