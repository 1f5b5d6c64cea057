/*
 * Shows one planet's achievements at a time in ten fixed button slots, with a carousel that steps
 * between implemented planets and a detail popup for each achievement. SetGuiElements does the
 * work: it asks AchievementSystem for the indexes in the category "planet" + (planet index + 1),
 * caches each slot's data, hides surplus slots, sets lock and icon visibility, and writes the
 * earned and total counts. Pressing an achievement copies that slot's cached ids into
 * GlobalInGameData and follows the link to the detail screen. Every update outside that screen
 * refreshes everything.
 */
using UnityEngine;

public class ScreenControllerAchievements : ScreenController
{
	#region Screen Specific Classes

	/// <summary>
	/// Pairs editor-assigned objects (the _Ed fields) with the runtime GUIObjects that
	/// OnFindGuiObjects resolves from them. SetGuiElements rewrites the internal fields whenever
	/// the shown planet changes.
	/// </summary>
	[System.Serializable]
	public class AchiButton
	{
		public GUIEd_Object _wholeElement_Ed;
		public GUIEd_Object _locked_Ed;
		public GUIEd_Object[] _achiIcons_Ed = new GUIEd_Object[10];

		/// <summary>
		/// Index into AchievementSystem.Instance.achievements, taken from the planet's category
		/// list. The name, icon and text ids below are all read from that entry.
		/// </summary>
		internal int _achiSystemIndex;
		internal int _iconId;
		internal string _achiNameGuiTextId;
		internal string _achiDescGuiTextId;
		internal string _achiName;
		internal GUIObject _wholeElement;
		internal GUIObject _locked;
		internal GUIObject[] _achiIcons;
	}

	#endregion

	public GUIEd_Object _currentPlanetLbl_Ed;
	public GUIEd_Object _numAchisEarned_Ed;
	public GUIEd_Object _numAchisTotal_Ed;
	public GUIEd_Object _carouselRight_Ed;
	public GUIEd_Object _carouselLeft_Ed;
	public GUIEd_Object _backButton_Ed;

	/// <summary>
	/// OnAchievementPressed maps button names 00 to 09 onto these ten entries.
	/// </summary>
	public AchiButton[] _achiButtons = new AchiButton[10];

	/// <summary>
	/// Cast to GlobalDefines.PLANET. It is written to GlobalInGameData before a detail opens and
	/// read back on location change, so returning from the popup shows the same planet.
	/// </summary>
	private int _currentPlanetIndex = 0;
	private GUIObject _currentPlanetLbl;
	private GUIObject _numAchisEarned;
	private GUIObject _numAchisTotal;
	private GUIObject _carouselRight;
	private GUIObject _carouselLeft;
	private GUIObject _backButton;
	/// <summary>
	/// Set by an achievement press and cleared by the first update outside the detail location.
	/// While it is set, carousel and detail presses are ignored.
	/// </summary>
	private bool _inDescriptionScreen = false;


	private readonly string[] _mission1AchiNames = new string[] {	"planet1CompleteJedi",
																	"planet1CompleteSith",
																	"planet1ThreeStarsJedi",
																	"planet1ThreeStarsSith",
																	"planet1Rescue1",
																	"planet1Rescue2",
																	"planet1Threepio",
																	"planet1TutorialCollateral",
																	"planet1VaultSpeed",
																	"planet1Studs"};

	private readonly string[] _mission2AchiNames = new string[] {	"planet2CompleteJedi",
																	"planet2CompleteSith",
																	"planet2ThreeStarsJedi",
																	"planet2ThreeStarsSith",
																	"planet2Rescue1",
																	"planet2Rescue2",
																	"planet2Threepio",
																	"planet2SpeedCapture",
																	"planet2SpeedRescue",
																	"planet2Studs"};

	#region Base Class Overrides

	protected override void OnInitialiseInherited()
	{
	}

	protected override void OnScreenActivatedInherited()
	{
		_inDescriptionScreen = false;
	}

	protected override void OnScreenDeactivatedInherited()
	{
	}

	protected override void OnLocationChangeInherited(string[] info)
	{
		_currentPlanetIndex = GlobalInGameData._pCurrentPlanetIndex;
		SetGuiElements(false);
	}

	/// <summary>
	/// Because this runs every frame outside the detail location, lock states and counts stay
	/// current.
	/// </summary>
	protected override void OnUpdateInherited()
	{
		if(Facades<FlowFacade>.Instance != null &&
		   Facades<FlowFacade>.Instance.CurrentLocation != "AchievementsDetail")
		{
			_inDescriptionScreen = false;
			SetGuiElements();
		}
	}

	#endregion

	#region Button Delegates

	public void OnAchievementPressed(GUIEd_Object btnPressed)
	{
		// The slot number comes from the GUI object's name, so a button named outside this pattern
		// hits the warning and opens nothing.
		switch(btnPressed.name)
		{
			case "achievementBtn_00":
				OnAchievementDetailPressed(0);
                break;
			case "achievementBtn_01":
				OnAchievementDetailPressed(1);
                break;
			case "achievementBtn_02":
				OnAchievementDetailPressed(2);
                break;
			case "achievementBtn_03":
				OnAchievementDetailPressed(3);
                break;
			case "achievementBtn_04":
				OnAchievementDetailPressed(4);
                break;
			case "achievementBtn_05":
				OnAchievementDetailPressed(5);
                break;
			case "achievementBtn_06":
				OnAchievementDetailPressed(6);
                break;
			case "achievementBtn_07":
				OnAchievementDetailPressed(7);
                break;
			case "achievementBtn_08":
				OnAchievementDetailPressed(8);
                break;
			case "achievementBtn_09":
				OnAchievementDetailPressed(9);
                break;
			default:
				Debug.LogWarning("No such case in ScreenControllerAchievements");
				break;
		}
	}

	public void OnRightPressed()
	{
		if(_inDescriptionScreen == true)
		{
			return;
		}
		// Steps forward with wraparound, skipping planets that IsPlanetImplemented rejects. For
		// example, from NUM_PLANETS - 1 the increment reaches NUM_PLANETS and wraps to 0, and if
		// planet 0 is not implemented the loop moves on to 1.
		bool implemented = false;
		while (implemented == false)
		{
			++_currentPlanetIndex;

			if(_currentPlanetIndex >= (int)GlobalDefines.PLANET.NUM_PLANETS)
			{
				_currentPlanetIndex = 0;
			}

			implemented = GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET)_currentPlanetIndex);
		}
		SetGuiElements(false);
	}

	public void OnLeftPressed()
	{
		if(_inDescriptionScreen == true)
		{
			return;
		}
		// Mirror of OnRightPressed: below 0 wraps to NUM_PLANETS - 1, then keeps stepping back
		// past unimplemented planets.
		bool implemented = false;
		while (!implemented)
		{
			--_currentPlanetIndex;

			if(_currentPlanetIndex < 0)
			{
				_currentPlanetIndex = (int)GlobalDefines.PLANET.NUM_PLANETS - 1;
			}

			implemented = GlobalDefines.GameDefines.IsPlanetImplemented((GlobalDefines.PLANET)_currentPlanetIndex);
		}
		SetGuiElements(false);
	}

	public void OnAchievementDetailPressed(int id)
	{
		if(_inDescriptionScreen == true)
		{
			return;
		}

		// A rejected press leaves the flag unset, so the screen stays interactive.
		if(_achiButtons == null)
		{
			return;
		}

		if(id >= _achiButtons.Length)
		{
			return;
		}

		if(_achiButtons[id] == null)
		{
			return;
		}

		_inDescriptionScreen = true;
		GlobalInGameData._pCurrentPlanetIndex = this._currentPlanetIndex;
		GlobalInGameData._pAchiPopupIcon = _achiButtons[id]._iconId;
		GlobalInGameData._pAchiPopupTitle = _achiButtons[id]._achiNameGuiTextId;
		GlobalInGameData._pAchiPopupDesc = _achiButtons[id]._achiDescGuiTextId;
		SetGuiElements(true);
		FollowLink("AchievementsDetail");
	}

	protected override void OnBackPressed()
	{
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayOneShotSoundGui("gu_back_01");
		}
		FollowLink("MainMenu" , true);
	}

    public override void OnUserSignedIn()
    {
        base.OnUserSignedIn();
        SetGuiElements();
    }

	#endregion

	#region Helper Methods

	private void SetGuiElements(bool justButtons = false)
	{
		// The carousel arrows hide during the popup and in the partner version; the back button
		// hides only during the popup.
		if(_carouselRight != null)
		{
			_carouselRight.active = (_inDescriptionScreen == false && GlobalInGameData._pIsPartnerVersion == false);
		}

		if(_carouselLeft != null)
		{
			_carouselLeft.active = (_inDescriptionScreen == false && GlobalInGameData._pIsPartnerVersion == false);
		}

		if(_backButton != null)
		{
			_backButton.active = (_inDescriptionScreen == false);
		}

		if(justButtons == true)
		{
			return;
		}

		if(_currentPlanetLbl != null)
		{
			_currentPlanetLbl.guiText = GlobalDefines.GameDefines.GetPlanetNameFromType((GlobalDefines.PLANET)_currentPlanetIndex);
		}

		// The category name is 1-based: planet index 0 queries "planet1" and index 1 queries
		// "planet2".
		int[] achiIndexes = AchievementSystem.Instance.GetAchievementIndexesInCategory("planet" + (_currentPlanetIndex + 1).ToString());

		if(_achiButtons != null && _achiButtons.Length > 0)
		{
			int achiIndexLength = achiIndexes.Length;
			// Counts only slots whose lock overlay exists and is hidden, so a slot without a
			// _locked object never adds to the earned total.
			int unlocked = 0;

			for(int achiButtonLoop = 0; achiButtonLoop < _achiButtons.Length; ++achiButtonLoop)
			{
				if(achiButtonLoop >= achiIndexLength)	// too many elements made in command center!
				{
					if(_achiButtons[achiButtonLoop]._wholeElement != null)
					{
						_achiButtons[achiButtonLoop]._wholeElement.active = false;
					}
				}
				else
				{
					_achiButtons[achiButtonLoop]._achiSystemIndex = achiIndexes[achiButtonLoop];
					_achiButtons[achiButtonLoop]._achiName = AchievementSystem.Instance.achievements[_achiButtons[achiButtonLoop]._achiSystemIndex].achievementName;
					_achiButtons[achiButtonLoop]._iconId = System.Convert.ToInt32(AchievementSystem.Instance.achievements[_achiButtons[achiButtonLoop]._achiSystemIndex].GetMetaString(GlobalDefines.GameDefines._cMetaDataStringIcon));
					_achiButtons[achiButtonLoop]._achiNameGuiTextId = AchievementSystem.Instance.achievements[_achiButtons[achiButtonLoop]._achiSystemIndex].GetMetaString(GlobalDefines.GameDefines._cMetaDataStringName);
					_achiButtons[achiButtonLoop]._achiDescGuiTextId = AchievementSystem.Instance.achievements[_achiButtons[achiButtonLoop]._achiSystemIndex].GetMetaString(GlobalDefines.GameDefines._cMetaDataStringDesc);

					if(_achiButtons[achiButtonLoop]._wholeElement != null)
					{
						_achiButtons[achiButtonLoop]._wholeElement.active = true;
					}

					if(AchievementSystem.Instance.achievements.Length > _achiButtons[achiButtonLoop]._achiSystemIndex)
					{
						if(_achiButtons[achiButtonLoop]._locked != null)
						{
							// The overlay shows while the achievement, looked up by name, is not
							// completed.
							_achiButtons[achiButtonLoop]._locked.active = !AchievementSystem.Instance.HasAchievementCompleted(_achiButtons[achiButtonLoop]._achiName);
							if(_achiButtons[achiButtonLoop]._locked.active == false)
							{
								unlocked += 1;
							}
						}
					}

					// Only the icon at position _iconId stays active. With _iconId 3 only
					// _achiIcons[3] shows, and an id outside the array hides every icon.
					if(_achiButtons[achiButtonLoop]._achiIcons != null && _achiButtons[achiButtonLoop]._achiIcons.Length > 0)
					{
						for(int achiIconLoop = 0; achiIconLoop < _achiButtons[achiButtonLoop]._achiIcons.Length; ++achiIconLoop)
						{
							if(_achiButtons[achiButtonLoop]._achiIcons[achiIconLoop] != null)
							{
								_achiButtons[achiButtonLoop]._achiIcons[achiIconLoop].active = (achiIconLoop == _achiButtons[achiButtonLoop]._iconId);
							}
						}
					}
				}
			}

			// The earned count covers only displayed slots, while the total is the category size.
			// With 12 achievements and 10 slots, earned tops out at 10 but the total shows 12.
			if(_numAchisEarned != null)
			{
				_numAchisEarned.guiText = unlocked.ToString();
			}

			if(_numAchisTotal != null)
			{
				_numAchisTotal.guiText = achiIndexLength.ToString();
			}
		}
	}

	#endregion

	#region GUI Find

	protected override void OnFindGuiObjects()
	{
		FindSingleGuiObject(ref this._currentPlanetLbl_Ed, ref this._currentPlanetLbl);
		FindSingleGuiObject(ref this._numAchisEarned_Ed, ref this._numAchisEarned);
		FindSingleGuiObject(ref this._numAchisTotal_Ed, ref this._numAchisTotal);
		FindSingleGuiObject(ref this._carouselRight_Ed, ref this._carouselRight);
		FindSingleGuiObject(ref this._carouselLeft_Ed, ref this._carouselLeft);
		FindSingleGuiObject(ref this._backButton_Ed, ref this._backButton);
		if(_achiButtons != null && _achiButtons.Length > 0)
		{
			foreach(AchiButton achiButton in _achiButtons)
			{
				if(achiButton == null)
				{
					continue;
				}

				FindSingleGuiObject(ref achiButton._wholeElement_Ed, ref achiButton._wholeElement);
				FindSingleGuiObject(ref achiButton._locked_Ed, ref achiButton._locked);
				// A missing or empty editor icon array leaves _achiIcons null, which
				// SetGuiElements treats as no icons. Otherwise the runtime array matches the
				// editor array slot for slot.
				if(achiButton._achiIcons_Ed == null ||
				   achiButton._achiIcons_Ed.Length <= 0)
				{
					achiButton._achiIcons = null;
				}
				else
				{
					achiButton._achiIcons = new GUIObject[achiButton._achiIcons_Ed.Length];
					for(int achiIconLoop = 0; achiIconLoop < achiButton._achiIcons_Ed.Length; ++achiIconLoop)
					{
						FindSingleGuiObject(ref achiButton._achiIcons_Ed[achiIconLoop], ref achiButton._achiIcons[achiIconLoop]);
					}
				}
			}
		}
	}

	#endregion
}
