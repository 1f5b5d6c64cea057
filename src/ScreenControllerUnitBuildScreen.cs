/*
 * Runs the build-point menu where the player spends currency on squad members. A first subscreen
 * picks a unit group (troops, ground vehicles or ships), and a second shows up to three specific
 * characters with plus and minus buttons. On activation the screen records the squad's character
 * list and the currency, so closing without confirming can rebuild that squad and restore the
 * money; the tick button keeps the changes instead. Prices come from the character data table,
 * replaced by a build point override of zero or more, then scaled by time spent in the level.
 * After each change, the plus buttons, tick buttons and squad-count label are refreshed from the
 * currency and squad size.
 */
using UnityEngine;
using System;
using GlobalDefines;

public class ScreenControllerUnitBuildScreen : ScreenController
{
	// member types
	public enum SUBSCREEN
	{
		/// <summary>
		/// ChangeSubScreen switches between the first two values; NUM_SUBSCREENS only counts them.
		/// </summary>
		UNIT_TYPES = 0,
		SPECIFIC_UNITS,
		
		NUM_SUBSCREENS
	}
	
	// member references
    public GUIEd_Object panelOnScreenMarker;
    public GUIEd_Object panelOffScreenMarker;
    /// <summary>
    /// Only the Length of this array is read, as a bound in the build-point loop of
    /// OnScreenActivatedInherited.
    /// </summary>
    public GUIEd_Object[] unitTypeMarkers;
	
	public GUIEd_Object trooperPanel;
	public GUIEd_Object vehiclePanel;
	public GUIEd_Object shipPanel;
	/// <summary>
	/// SetGroupPanelVisibility tints every entry white or buttonFadeCol; the panel's isInteractive
	/// flag is what gates the group buttons.
	/// </summary>
	public GUIEd_Object[] trooperPanelUpStates;
	public GUIEd_Object[] vehiclePanelUpStates;
	public GUIEd_Object[] shipPanelUpStates;
	
	public GUIEd_Object sithTroopsIcon;
	public GUIEd_Object sithVehiclesIcon;
	public GUIEd_Object sithShipsIcon;
	public GUIEd_Object jediTroopsIcon;
	public GUIEd_Object jediVehiclesIcon;
	public GUIEd_Object jediShipsIcon;

	/// <summary>
	/// Icon i of a group is shown when i+1 &lt;= that group's rank, so a rank of 2 lights the first
	/// two icons and a rank of 0 lights none.
	/// </summary>
	public GUIEd_Object[] troopersRankIcons;
	public GUIEd_Object[] vehiclesRankIcons;
	public GUIEd_Object[] shipsRankIcons;
	
	public GUIEd_Object unitTypeSubScreen = null;
	public GUIEd_Object unitBuildSubScreen = null;
	
	/// <summary>
	/// Each slot array is indexed by CHARACTER value, not by position, and a null entry means that
	/// character has no icon in that slot. OnInitialiseInherited walks all three with
	/// units_Slot1.Length, so the other two must be at least that long.
	/// </summary>
	public GUIEd_Object[] units_Slot1 = null;
	public GUIEd_Object[] units_Slot2 = null;
	public GUIEd_Object[] units_Slot3 = null;
	
	public Color unitsMaxedCol;
	public Color unitsNotMaxedCol;
	public Color buttonFadeCol;
	
	/// <summary>
	/// unitPanels, unitCostLabels, unitCountLabels and unitNamePanels are indexed by slot 0 to 2.
	/// </summary>
	public GUIEd_Object[] unitPanels = null;
	
	public GUIEd_Object[] unitCostLabels = null;
	public GUIEd_Object[] unitCountLabels = null;
	public GUIEd_Object _currentMaxUnitsLbl_Ed = null;
	
	public GUIEd_Object plusButton_Slot1;
	public GUIEd_Object plusButton_Slot2;
	public GUIEd_Object plusButton_Slot3;
	
	/// <summary>
	/// CheckForEmptySquad disables and fades the parent of each tick button while the squad has no
	/// members.
	/// </summary>
	public GUIEd_Object[] tickButtons;
	
	public GUIEd_Object[] unitNamePanels;
	
	// member variables
	private GlobalDefines.GROUP _groupToShow = GlobalDefines.GROUP.INVALID_GROUP;
	
	
    private int totalNumberOfUnits = 0;
    /// <summary>
    /// Squad members per slot, rebuilt by ShowUnits and then kept in step by BuildUnit and
    /// RefundUnit.
    /// </summary>
    private int[] _numUnitsOfType;
	/// <summary>
	/// Time-adjusted price per slot set by ShowUnits; BuildUnit charges exactly this amount.
	/// </summary>
	private int[] _currentCosts;
	
	private string _dummyString;
     
    /// <summary>
    /// Runtime label found in OnFindGuiObjects; while set, its text is rewritten every frame as
    /// members over maximum, e.g. "3/6" for three members and a maximum of six.
    /// </summary>
    private GUIObject _currentMaxUnitsLbl = null;  
	
	private SUBSCREEN _currentSub = SUBSCREEN.UNIT_TYPES;
	
	/// <summary>
	/// Character shown in each of the three slots, or INVALID_CHARACTER for none. It survives
	/// between ShowUnits calls so the previous icon can be switched off.
	/// </summary>
	private CHARACTER[] charSlotUsage = new CHARACTER[] {	CHARACTER.INVALID_CHARACTER,
															CHARACTER.INVALID_CHARACTER,
															CHARACTER.INVALID_CHARACTER
														 };
	
	/// <summary>
	/// Squad and currency as they were when the screen opened; OnCloseBtnPressed restores both.
	/// </summary>
	private CHARACTER[] _originalSquadComposition;
	private int _originalCurrencyValue = 0;
	
	/// <summary>
	/// Set by any build or refund, including RefundAll; OnCloseBtnPressed only rebuilds the
	/// recorded squad when this is set.
	/// </summary>
	private bool _compositionDirty = false;
	
	/// <summary>
	/// Real time of the last subscreen switch. Plus and minus presses within 0.1 seconds of it are
	/// dropped.
	/// </summary>
	private float _screenTransitionTime = 0f;
	
	/// <summary>
	/// Set by OnCloseBtnPressed when the squad is empty; OnUpdateInherited then leaves for the game
	/// once a member exists.
	/// </summary>
	private bool _waitingForUnitSpawn = false;
		
    // override ScreenController methods

    protected override void OnInitialiseInherited()
    {
        // Hides every unit icon in all three slots; ShowUnits later enables the ones in use.
        totalNumberOfUnits = units_Slot1.Length;              
		
        for (int i = 0; i < totalNumberOfUnits; i++)
        {
            if (units_Slot1[i] != null)
            {
                units_Slot1[i].gameObject.SetActive(false);
            }
            if (units_Slot2[i] != null)
            {
                units_Slot2[i].gameObject.SetActive(false);
            }  
            if (units_Slot3[i] != null)
            {
                units_Slot3[i].gameObject.SetActive(false);
            }
        }
    }

    protected override void OnScreenActivatedInherited()
    {
        ScreenControllerHud.Instance.hidePauseButton();
        ScreenControllerHud.Instance.HideTutorialBox();
        ScreenControllerHud.Instance.HideMapButton();
		
		unitTypeSubScreen.SetActive(true);
		unitBuildSubScreen.SetActive(false);	
		
		// The record is retaken on every activation, before any build or refund on this visit.
		_originalSquadComposition = SquadPlayer._pInstance.GetCharacterList();
		_originalCurrencyValue = GlobalInGameData._pCurrency;
		_compositionDirty = false;
        
       	totalNumberOfUnits = units_Slot1.Length;
    
        // All three groups start disabled; the loop below re-enables only the groups this build
        // point offers.
        SetGroupPanelVisibility( GlobalDefines.GROUP.TROOP		, false );
		SetGroupPanelVisibility( GlobalDefines.GROUP.GROUND_VEHICLE		, false );
		SetGroupPanelVisibility( GlobalDefines.GROUP.AIR_SHIP			, false );
		
		// Turn off allegiance icons, as we dont want to build units of the wrong faction
		switch( ActorAllegiance._pPlayerAllegiance )
		{
			// An allegiance other than these two leaves all six icons as they were.
			case GlobalDefines.ALLEGIANCE.JEDI:
				sithTroopsIcon.gameObject.SetActive(false);
				sithVehiclesIcon.gameObject.SetActive(false);
				sithShipsIcon.gameObject.SetActive(false);
				jediTroopsIcon.gameObject.SetActive(true);
				jediVehiclesIcon.gameObject.SetActive(true);
				jediShipsIcon.gameObject.SetActive(true);
				break;
				
			case GlobalDefines.ALLEGIANCE.SITH:
				sithTroopsIcon.gameObject.SetActive(true);
				sithVehiclesIcon.gameObject.SetActive(true);
				sithShipsIcon.gameObject.SetActive(true);
				jediTroopsIcon.gameObject.SetActive(false);
				jediVehiclesIcon.gameObject.SetActive(false);
				jediShipsIcon.gameObject.SetActive(false);
				break;
		}
		
		ShowCurrentUnitRank();
		
		// ChangeSubScreen does nothing when already on UNIT_TYPES, so it only plays the sound and
		// swaps panels when returning from the unit list.
		ChangeSubScreen(SUBSCREEN.UNIT_TYPES);
		
		// Turn off the unit type selections based on what can be bought at the current build point
		if ( GlobalInGameData._pCurrentBuildPoint != null )
		{
			GlobalDefines.GROUP[] possibleGroups = GlobalInGameData._pCurrentBuildPoint._pPossibleGroups;
			
			for ( int i = 0; i < possibleGroups.Length; ++i )
			{
				if ( i > unitTypeMarkers.Length )
				{
					break;
				}
				
				// A group is disabled only when the squad is empty and nothing in it is
				// affordable. With members present it stays enabled, and choosing a different
				// group runs RefundAll. For example, an empty squad with 50 currency and a
				// cheapest troop at 80 fades the troop panel.
				bool canAfford = CanAffordUnitInGroup( possibleGroups[i] );
				bool emptySquad = ( SquadPlayer._pInstance._pNumMembers == 0 );
				
				bool visible = true;
				
				if ( emptySquad )
				{
					if ( !canAfford )
					{
						visible = false;
					}
				}
				
				SetGroupPanelVisibility(possibleGroups[i], visible);
			}
		}
    }
	
	protected override void OnScreenDeactivatedInherited()
	{
		SetGroupPanelVisibility( GlobalDefines.GROUP.TROOP, false );
		SetGroupPanelVisibility( GlobalDefines.GROUP.GROUND_VEHICLE, false );
		SetGroupPanelVisibility( GlobalDefines.GROUP.AIR_SHIP, false );
	}
	
	// this is called when the monoscreeninterchange is faded up
	protected override void OnLocationChangeInherited(string[] info)  
    {
		// Unfreezes the game, flags the build screen, heals the squad and recolours the
		// member-count label.
		SoundManager.Instance.PlayOneShotSoundHud("hu_unit_open");
        
		FreezeGame(false);

		GlobalInGameData._pBuildScreenActive = true;
		
		SquadPlayer._pInstance.RestoreAllMemberHealth();
		
		OnUnitNumbersChanged();
    }
	// override ScreenController methods
	
	
	// I NEEDED TO ADD THIS BECAUSE SQUAD PLAYER COULDN'T BE INSTANTIATED
	// WHEN THIS SCREENCONTROLLER TRIED TO UPDATE THE CURRENT MAX UNITS LABEL
    // UPDATE - HAS BEEN ADDED BACK IN AS FINDING THE OBJECT IN FINDGUIOBJECTS WAS FAILING. THIS APPEARS TO HAVE FIXED THE ERROR
    protected override void OnUpdateInherited()
    {      
		// Both checks let this run before the label is found or the squad player exists.
		if( _currentMaxUnitsLbl != null && SquadPlayer._pInstance != null )
		{
			_dummyString = SquadPlayer._pInstance._pNumMembers.ToString() ;
			_dummyString += @"/";
			_dummyString += GameDefines._cPlayerSquadMembersMax.ToString();
			_currentMaxUnitsLbl.guiText = _dummyString;
		}
		
		// OnCloseBtnPressed can leave the squad empty while its rebuilt units are still spawning;
		// this polls each frame until one exists.
		if (_waitingForUnitSpawn)
		{
			if (SquadPlayer._pInstance._pNumMembers != 0)
			{
				Debug.Log("Waited for the squad to be populated, now going back to game");
				_waitingForUnitSpawn = false;
				FollowLink("Game", true);
			}
		}
		
		
    }

    protected override void OnFindGuiObjects()
    {
        FindSingleGuiObject(ref _currentMaxUnitsLbl_Ed, ref _currentMaxUnitsLbl);
    }

    public void OnShow()
    {
        
    }

    public void OnHide()
    {
        
    }
	
	public void ShowCurrentUnitRank()
	{
		// The same pattern repeats for vehicles and ships; null arrays and null entries are
		// skipped.
		int rank = GlobalInGameData.GetRankForGroup( GlobalDefines.GROUP.TROOP );
		
		if ( troopersRankIcons != null )
		{
			for( int i = 0; i < troopersRankIcons.Length; ++i )
			{
				if ( troopersRankIcons[i] == null )
				{
					continue;
				}
				
				troopersRankIcons[i].gameObject.SetActive( (i+1<=rank) );
			}
		}
		
		rank = GlobalInGameData.GetRankForGroup( GlobalDefines.GROUP.GROUND_VEHICLE );
		
		if ( vehiclesRankIcons != null )
		{
			for( int i = 0; i < vehiclesRankIcons.Length; ++i )
			{
				if ( vehiclesRankIcons[i] == null )
				{
					continue;
				}
				
				vehiclesRankIcons[i].gameObject.SetActive( (i+1<=rank) );
			}
		}
		
		rank = GlobalInGameData.GetRankForGroup( GlobalDefines.GROUP.AIR_SHIP );
		
		if ( shipsRankIcons != null )
		{
			for( int i = 0; i < shipsRankIcons.Length; ++i )
			{
				if ( shipsRankIcons[i] == null )
				{
					continue;
				}
				
				shipsRankIcons[i].gameObject.SetActive( (i+1<=rank) );
			}
		}
	}


    public void OnMinusBtnPressed(GUIEd_Object btnPressedName)
    {
		// Ignores presses within 0.1 seconds of a subscreen switch; button names other than the
		// three listed do nothing.
		if ( (Time.realtimeSinceStartup - _screenTransitionTime) < 0.1f )
		{
			return;
		}
		
        switch (btnPressedName.name)
        {
            case @"minusBtn_1":
				RefundUnit(0);
				break;
			case @"minusBtn_2":
				RefundUnit(1);
				break;
			case @"minusBtn_3":
				RefundUnit(2);
				break;
        }
    }

    public void OnPlusBtnPressed(GUIEd_Object btnPressedName)
    {
		// Same 0.1 second guard as the minus handler; slot index is taken from the button's object
		// name.
		if ( (Time.realtimeSinceStartup - _screenTransitionTime) < 0.1f )
		{
			return;
		}
		
        switch (btnPressedName.name)
        {
            case @"plusBtn_1":
				BuildUnit(0);
                break;
			case @"plusBtn_2":
				BuildUnit(1);
                break;
			case @"plusBtn_3":
				BuildUnit(2);
                break;
        }
    }
	
	// I AM BLINDLY USING 5 AS THE MAX NUMBER OF UNITS
	// PERHAPS INSTEAD GRAB THIS INFORMATION ONCE FROM SQUADPLAYER
	// AND THEN LISTEN FOR AN EVENT THAT WILL STOP IT CHANGING
	// IN THIS CASE ONE WOULD ONLY CHANGE THE CURRENT MAX NUMBER OF UNITS
	// IN RARE INSTANCES. THEY WOULD HAVE TO RECEIVE THIS EVENT
	// AND RESEND THE CORRECT INFORMATION
    void OnUnitNumbersChanged()
    {
		// The label is coloured unitsMaxedCol only when the member count equals the maximum. All
		// four corner colours are set, and PollVertexColors applies them.
		if ( SquadPlayer._pInstance._pNumMembers == GameDefines._cPlayerSquadMembersMax )
		{
		    _currentMaxUnitsLbl_Ed.topLeft =  unitsMaxedCol;
		    _currentMaxUnitsLbl_Ed.topRight = unitsMaxedCol;
		    _currentMaxUnitsLbl_Ed.bottomLeft = unitsMaxedCol;
		    _currentMaxUnitsLbl_Ed.bottomRight = unitsMaxedCol;
		    _currentMaxUnitsLbl_Ed.PollVertexColors();
		}
		else
		{
		    _currentMaxUnitsLbl_Ed.topLeft = unitsNotMaxedCol;
		    _currentMaxUnitsLbl_Ed.topRight = unitsNotMaxedCol;
		    _currentMaxUnitsLbl_Ed.bottomLeft = unitsNotMaxedCol;
		    _currentMaxUnitsLbl_Ed.bottomRight = unitsNotMaxedCol;
		    _currentMaxUnitsLbl_Ed.PollVertexColors();
		}
    }
	
	void BuildUnit(int slot)
	{
		// Does nothing on the group subscreen, when the build point refuses to build, or when
		// currency is below the slot's price. Reaching SPECIFIC_UNITS runs ShowUnits, which fills
		// _currentCosts.
		if ( _currentSub == SUBSCREEN.UNIT_TYPES )
		{
			return;
		}
		
		if ( GlobalInGameData._pCurrentBuildPoint.CanBuild() == false )
		{
			return;
		}
		
		if ( GlobalInGameData._pCurrency < _currentCosts[slot] )
		{
			return;
		}
		
		_compositionDirty = true;		
		
		// The count label is incremented locally here rather than re-read from the squad.
		GlobalInGameData._pCurrentBuildPoint.BuildUnit( charSlotUsage[slot] );
		
		// For example, 300 currency and a slot price of 120 leave 180.
		GlobalInGameData._pCurrency -= _currentCosts[slot];		
		
		_numUnitsOfType[slot]++;                
		unitCountLabels[slot].textid = _numUnitsOfType[slot].ToString();   
		
		SoundManager.Instance.PlayOneShotSoundHud("hu_unit_plus");
		
		// Currency and squad size affect every plus button, so each slot holding a character with
		// an icon is rechecked.
		for (int i =0; i < 3; i++ )
        {
			GUIEd_Object[] list = null;
			switch (i)
			{
				case 0:
		        	list = units_Slot1;
					break;
				case 1:
		           	list = units_Slot2;
					break;
				case 2:
		            list = units_Slot3;
					break;
			}
            if (charSlotUsage[i] != CHARACTER.INVALID_CHARACTER && list[(int)charSlotUsage[i]] != null)
            {				
				enableDisableButtonsOnCurrencyChange(i);
			}
		}
		
		CheckForEmptySquad();		
        OnUnitNumbersChanged();
	}
	
	void RefundUnit(int slot)
	{
		// Does nothing on the group subscreen, for a slot past the count array, or when that slot
		// has no members.
		if ( _currentSub == SUBSCREEN.UNIT_TYPES )
		{
			return;
		}
		
		if (_numUnitsOfType.Length - 1 < slot)
		{
			return;
		}
		
		if ( _numUnitsOfType[slot] == 0 )
		{
			return;	
		}
		
		_compositionDirty = true;		
		
		RemoveUnitOfCharacterType(charSlotUsage[slot]);
		
		// The refund uses the character's sellValue, or a sell override of zero or more, not the
		// time-adjusted price paid. For example, a unit bought at 120 with a sellValue of 80
		// returns 80.
		int charCost = GameDefines._cCharacterData[(int)charSlotUsage[slot]].sellValue;

		BuildpointCostOverride buildOverride = GlobalInGameData._pCurrentBuildPoint.GetComponent<BuildpointCostOverride>();

		if (buildOverride != null)
		{
			int overrideCost = buildOverride.GetSellOverride(charSlotUsage[slot]);

			if (overrideCost >= 0)
			{
				charCost = overrideCost;
			}
		}

		GlobalInGameData._pCurrency += charCost;

		_numUnitsOfType[slot]--;
		unitCountLabels[slot].textid = _numUnitsOfType[slot].ToString();        

		SoundManager.Instance.PlayOneShotSoundHud("hu_unit_minus");
		
		for (int i =0; i < 3; i++ )
        {
            GUIEd_Object[] list = null;
            switch (i)
            {
                case 0:
                    list = units_Slot1;
                    break;
                case 1:
                    list = units_Slot2;
                    break;
                case 2:
                    list = units_Slot3;
                    break;
            }
            if (charSlotUsage[i] != CHARACTER.INVALID_CHARACTER && list[(int)charSlotUsage[i]] != null)
            {
				enableDisableButtonsOnCurrencyChange(i);
		    }
		} 
		
		CheckForEmptySquad();
        OnUnitNumbersChanged();
	}
	
	void CheckForEmptySquad()
	{
		// The tick buttons are enabled and white only while the squad has at least one member;
		// otherwise they take buttonFadeCol.
		bool squadNotEmpty = (SquadPlayer._pInstance._pNumMembers != 0);
		
		Color fadeChange = squadNotEmpty ? Color.white : buttonFadeCol;
		
		for ( int i = 0; i < tickButtons.Length; ++i )
		{
			tickButtons[i].parent.isInteractive = squadNotEmpty;
			tickButtons[i].bottomRight = tickButtons[i].bottomLeft = tickButtons[i].topRight = tickButtons[i].topLeft = fadeChange;
			tickButtons[i].PollVertexColors();
		}		
	}
	
	void RefundAll()
	{
		// The credit is the sell value of each character in the recorded squad from activation,
		// not the current one. Every current member is then freed. For example, two recorded
		// troopers selling at 40 return 80, whatever has been built since.
		_compositionDirty = true;
		
        int returnCurrency = 0;

        BuildpointCostOverride buildOverride = GlobalInGameData._pCurrentBuildPoint.GetComponent<BuildpointCostOverride>();

        for (int i = 0; i < _originalSquadComposition.Length; ++i)
        {
			int charCost = GameDefines._cCharacterData[(int)_originalSquadComposition[i]].sellValue;

			if (buildOverride != null)
			{
				int overrideCost = buildOverride.GetSellOverride(_originalSquadComposition[i]);

				if (overrideCost >= 0)
				{
					charCost = overrideCost;
				}
			}

            returnCurrency += charCost;
        }
        GlobalInGameData._pCurrency += returnCurrency;

        // Each entry in the list frees one member of that character type.
        CHARACTER[] charList = SquadPlayer._pInstance.GetCharacterList();
        foreach (GlobalDefines.CHARACTER charType in charList)
        {
            RemoveUnitOfCharacterType(charType);
        }

        for (int i = 0; i < 3; i++)
        {
            GUIEd_Object[] list = null;
            switch (i)
            {
                case 0:
                    list = units_Slot1;
                    break;
                case 1:
                    list = units_Slot2;
                    break;
                case 2:
                    list = units_Slot3;
                    break;
            }
            if (charSlotUsage[i] != CHARACTER.INVALID_CHARACTER && list[(int)charSlotUsage[i]] != null)
            {
				enableDisableButtonsOnCurrencyChange(i);
            }
        }

		CheckForEmptySquad();        
        OnUnitNumbersChanged();
}

	void RemoveUnitOfCharacterType(CHARACTER charType)
	{
		// The value from GetMemberOfCharacterType goes to FreeActorOfType together with the
		// character's class type; -1 skips the free.
		if ( SquadPlayer._pInstance.GetNumMembersOfCharacterType( charType ) > 0 )
		{
			int numInstances = SquadPlayer._pInstance.GetMemberOfCharacterType( charType );
			
			if ( numInstances != -1 )
			{
				ActorPool._pInstance.FreeActorOfType( GameDefines.GetClassTypeFromCharacterType( charType ), numInstances );
			}
		}
	}
	
	public void OnVehiclesPressed()
	{
		// Acts only from the group subscreen when the vehicle panel is active and interactive and
		// the build point offers at least one vehicle.
		if ( _currentSub != SUBSCREEN.UNIT_TYPES )
		{
			return;
		} 
		
		if ( !vehiclePanel.gameObject.activeSelf )
		{
			return;
		}
		
		if ( !vehiclePanel.isInteractive )
		{
			return;
		}
		
		if ( GlobalInGameData._pCurrentBuildPoint._pPossibleVehicles.Length == 0 )
		{
			return;
		}
				
		_groupToShow = GROUP.GROUND_VEHICLE;
		
		// A squad of another group is refunded and emptied before the vehicle list is shown.
		if ( SquadPlayer._pInstance._pMemberGroup != _groupToShow )
		{
			RefundAll();	
		}
			
		ChangeSubScreen( SUBSCREEN.SPECIFIC_UNITS );
		
		CHARACTER[] chars = GlobalInGameData._pCurrentBuildPoint._pPossibleVehicles;
	
		ShowUnits(chars);
	}
	
	/// <summary>
	/// Same flow as OnVehiclesPressed for the troop group and the build point's troop list.
	/// </summary>
	public void OnTroopsPressed()
	{
		if ( _currentSub != SUBSCREEN.UNIT_TYPES )
		{
			return;
		} 
		
		if ( !trooperPanel.gameObject.activeSelf )
		{
			return;
		}
		
		if ( !trooperPanel.isInteractive )
		{
			return;
		}
		
		if ( GlobalInGameData._pCurrentBuildPoint._pPossibleTroops.Length == 0 )
		{
			return;
		}
		
		_groupToShow = GROUP.TROOP;
		
		if ( SquadPlayer._pInstance._pMemberGroup != _groupToShow )
		{
			RefundAll();	
		}
			
		ChangeSubScreen( SUBSCREEN.SPECIFIC_UNITS );
		
		CHARACTER[] chars = GlobalInGameData._pCurrentBuildPoint._pPossibleTroops;
	
		ShowUnits(chars);
	}

	/// <summary>
	/// Same flow as OnVehiclesPressed for the ship group and the build point's ship list.
	/// </summary>
	public void OnShipsPressed()
	{
		if ( _currentSub != SUBSCREEN.UNIT_TYPES )
		{
			return;
		} 
	
		if ( !shipPanel.gameObject.activeSelf )
		{
			return;
		}
			
		if ( !shipPanel.isInteractive )
		{
			return;
		}
		
		if ( GlobalInGameData._pCurrentBuildPoint._pPossibleShips.Length == 0 )
		{
			return;
		}
		
		_groupToShow = GROUP.AIR_SHIP;
		
		if ( SquadPlayer._pInstance._pMemberGroup != _groupToShow )
		{
			RefundAll();	
		}
			
		ChangeSubScreen( SUBSCREEN.SPECIFIC_UNITS );
		
		CHARACTER[] chars = GlobalInGameData._pCurrentBuildPoint._pPossibleShips;
	
		ShowUnits(chars);
	}

	/// <summary>
	/// Returns true when at least one character in the group costs no more than the current
	/// currency. The price is the purchase value or an override of zero or more, then adjusted by
	/// CostOverTime. Only the three groups here pick a list.
	/// </summary>
	bool CanAffordUnitInGroup( GlobalDefines.GROUP unitGroup )
	{			
		CHARACTER[] availableCharacters = null;
		
		switch ( unitGroup )
		{
			case GROUP.GROUND_VEHICLE:
				availableCharacters = GlobalInGameData._pCurrentBuildPoint._pPossibleVehicles;
				break;
				
			case GROUP.TROOP:
				availableCharacters = GlobalInGameData._pCurrentBuildPoint._pPossibleTroops;
				break;
				
			case GROUP.AIR_SHIP:
				availableCharacters = GlobalInGameData._pCurrentBuildPoint._pPossibleShips;
				break;
		}
		
		bool answer = false;
		
		BuildpointCostOverride buildOverride = GlobalInGameData._pCurrentBuildPoint.GetComponent<BuildpointCostOverride>();

		for ( int i = 0; i < availableCharacters.Length; ++i )
		{
			int charCost = GameDefines._cCharacterData[(int)availableCharacters[i]].purchaseValue;

			if (buildOverride != null)
			{
				int overrideCost = buildOverride.GetCostOverride(availableCharacters[i]);

				if (overrideCost >= 0)
				{
					charCost = overrideCost;
				}
			}

			charCost = CostOverTime( charCost );

			if ( charCost <= GlobalInGameData._pCurrency )
			{
				answer = true;
			}
		}
		
		return answer;
	}

	// The price rises by the build point's costOverTime for each minute since the level started,
	// never below the price it starts at.
	int CostOverTime( int charCost )
	{
		// Elapsed minutes times the build point's rate gives a multiplier on the price. A rate of
		// 0.5 after 4 minutes gives 2, so 100 becomes 200. After 1 minute it gives 0.5, so 100
		// becomes 50, and Max raises it back to 100. A rate of 0 always leaves the base price.
		float costMul = GlobalInGameData._pCurrentBuildPoint.costOverTime * ( Time.time - GlobalInGameData._pLevelStartTime ) / 60;
		return Mathf.Max( charCost , Mathf.RoundToInt( charCost * costMul ));
	}

	void ShowUnits( CHARACTER[] availableCharacters )
	{
		int i = 0;
		// Counts and costs are recreated for each group shown, so slots left empty keep zero.
		_numUnitsOfType  = new int[3];
      	_currentCosts = new int[3];    

        BuildpointCostOverride buildOverride = GlobalInGameData._pCurrentBuildPoint.GetComponent<BuildpointCostOverride>();
	
		// Slot i shows availableCharacters[i]. The previous icon in that slot is hidden before the
		// new character is stored.
		for ( i = 0; i < availableCharacters.Length; ++i )
		{		
			unitPanels[i].gameObject.SetActive( true );
			
			GUIEd_Object[] src = null;
			switch ( i )
			{
				case 0:
					src = units_Slot1;
					break;
				case 1:
					src = units_Slot2;
					break;
				case 2:
					src = units_Slot3;
					break;
			}
			
			if ( src == null )
			{
				continue;
			}
			
			// if we were previously showing a different unit then turn it off now
			if ( charSlotUsage[i] != CHARACTER.INVALID_CHARACTER && src[ (int)(charSlotUsage[i]) ] != null )
			{
				src[ (int)(charSlotUsage[i]) ].gameObject.SetActive(false);
				
			}
			
			// now use the new character
			charSlotUsage[i] = availableCharacters[i];
			
			if ( src[ (int)(charSlotUsage[i]) ] == null )
			{
				Debug.LogWarning( "ScreenControllerUnitBuildScreen::ShowUnits - No visual icon for unit: " + charSlotUsage[i].ToString() + " (" + (int)(charSlotUsage[i]) + ") in slot: " + (i+1) );
			}
			else
			{
				src[ (int)(charSlotUsage[i]) ].gameObject.SetActive(true);
				
				int charCost = GameDefines._cCharacterData[(int)charSlotUsage[i]].purchaseValue;

				if (buildOverride != null)
				{
					int overrideCost = buildOverride.GetCostOverride(charSlotUsage[i]);

					if (overrideCost >= 0)
					{
						charCost = overrideCost;
					}
				}

				charCost = CostOverTime( charCost );
				
				unitCostLabels[i].textid = charCost.ToString();  
				// Builds a text id from the character's name, upper-cased; for example "trooper"
				// gives "UNITNAME_TROOPER".
				unitNamePanels[i].textid = ("UNITNAME_" + GameDefines._cCharacterData[(int)charSlotUsage[i]].name).ToUpper();
				
				_currentCosts[i] = charCost;
				
				enableDisableButtonsOnCurrencyChange(i);
				
				GlobalDefines.UNIT_POWER_RATING unitPowerRating = GameDefines._cCharacterData[(int)charSlotUsage[i]].powerRating;
						            
                // Counts come from the live squad, so reopening a group shows members already
                // owned.
                _numUnitsOfType[i] = SquadPlayer._pInstance.GetNumMembersOfCharacterType(charSlotUsage[i]);                     
                unitCountLabels[i].textid = _numUnitsOfType[i].ToString();
			}		
		}
		
		// Continues from the first slot with no character, hides its old icon and panel, and keeps
		// charSlotUsage so a later call can still hide that icon.
		for ( ; i < 3; ++i )
		{
			GUIEd_Object[] src = null;
			switch ( i )
			{
				case 0:
					src = units_Slot1;
					break;
				case 1:
					src = units_Slot2;
					break;
				case 2:
					src = units_Slot3;
					break;
			}
			
			if ( src == null )
			{
				continue;
			}
			
			// if we were previously showing a different unit then turn it off now
			if ( charSlotUsage[i] != CHARACTER.INVALID_CHARACTER && src[ (int)(charSlotUsage[i]) ] != null )
			{
				src[ (int)(charSlotUsage[i]) ].gameObject.SetActive(false);	
				
			}
			
			unitPanels[i].gameObject.SetActive( false );
		}
	}

	public void OnCloseBtnPressed()
	{		
		// If the squad was empty when the screen opened, closing does nothing and only the tick
		// button leaves.
		if ( _originalSquadComposition.Length == 0 )
		{
			return;
		}

		// wait for any units to spawn in before returning to the game
		if (SquadPlayer._pInstance._pNumMembers == 0)
		{
			_waitingForUnitSpawn = true;
		}

		if ( _compositionDirty )
		{
			// Refunding first empties the squad so it holds only the rebuilt recorded characters.
			// The currency is then set straight back to the recorded value, replacing whatever
			// RefundAll credited.
			RefundAll();
			
			for ( int i = 0; i < _originalSquadComposition.Length; ++i )
			{				
				GlobalInGameData._pCurrentBuildPoint.BuildUnit( _originalSquadComposition[i] );
			}
									
			GlobalInGameData._pCurrency = _originalCurrencyValue;
			
			_compositionDirty = false;
		}
		
		SoundManager.Instance.PlayOneShotSoundHud("hu_unit_close");

        ScreenControllerHud.Instance.showPauseButton();
		ScreenControllerHud.Instance.ShowMapButton();

		// dont exit build mode just yet, as we have to wait for the units to spawn also this will be called when we actually choose
		// a new unit - all we really need to do is change screens though
		if (_waitingForUnitSpawn == false)
		{
			FollowLink("Game", true);
		}
	}
	
	/// <summary>
	/// Sets the group panel's interactivity and tints its up states: white when visible,
	/// buttonFadeCol otherwise.
	/// </summary>
	void SetGroupPanelVisibility( GlobalDefines.GROUP type, bool visiblity )
	{
		Color newCol = visiblity ? Color.white : buttonFadeCol;
		
		switch (type)
		{
			case GlobalDefines.GROUP.TROOP:
				trooperPanel.isInteractive = visiblity;
				for ( int i = 0; i < trooperPanelUpStates.Length; ++i )
				{
					trooperPanelUpStates[i].topLeft = trooperPanelUpStates[i].topRight = trooperPanelUpStates[i].bottomLeft = trooperPanelUpStates[i].bottomRight = newCol;
					trooperPanelUpStates[i].PollVertexColors();
				}				
				break;
				
			case GlobalDefines.GROUP.GROUND_VEHICLE:
				vehiclePanel.isInteractive = visiblity;
				for ( int i = 0; i < vehiclePanelUpStates.Length; ++i )
				{
					vehiclePanelUpStates[i].topLeft = vehiclePanelUpStates[i].topRight = vehiclePanelUpStates[i].bottomLeft = vehiclePanelUpStates[i].bottomRight = newCol;
					vehiclePanelUpStates[i].PollVertexColors();
				}
				break;
				
			case GlobalDefines.GROUP.AIR_SHIP:
				shipPanel.isInteractive = visiblity;
				for ( int i = 0; i < shipPanelUpStates.Length; ++i )
				{
					shipPanelUpStates[i].topLeft = shipPanelUpStates[i].topRight = shipPanelUpStates[i].bottomLeft = shipPanelUpStates[i].bottomRight = newCol;
					shipPanelUpStates[i].PollVertexColors();
				}
				break;
		}
	}

	void ChangeSubScreen( SUBSCREEN newSub )
	{
		// Switching to the current subscreen does nothing; otherwise the switch time is recorded
		// for the plus and minus guards.
		if ( _currentSub == newSub )
		{	
			return;
		}
		
		_screenTransitionTime = Time.realtimeSinceStartup;

		OnUnitNumbersChanged();
		
		switch( newSub )
		{
			case SUBSCREEN.UNIT_TYPES:
				SoundManager.Instance.PlayOneShotSoundHud("hu_unit_open");
				
				unitBuildSubScreen.gameObject.SetActive( false );
				unitTypeSubScreen.gameObject.SetActive( true );
				break;
			
			case SUBSCREEN.SPECIFIC_UNITS:
				SoundManager.Instance.PlayOneShotSoundHud("hu_unit_open");
				
				unitBuildSubScreen.gameObject.SetActive( true );
				unitTypeSubScreen.gameObject.SetActive( false );
				break;
		}
 
		_currentSub = newSub;
	}
	
	public void enableDisableButtonsOnCurrencyChange(int slotNumber)
    {
		// The price is the purchase value or an override, raised to the slot's time-adjusted price
		// in _currentCosts. The plus button is disabled when currency is below that price or the
		// squad is full. For example, with a base of 100, a current cost of 150 and 120 currency,
		// the button is disabled.
		BuildpointCostOverride buildOverride = GlobalInGameData._pCurrentBuildPoint.GetComponent<BuildpointCostOverride>();

        int charCost = GameDefines._cCharacterData[(int)charSlotUsage[slotNumber]].purchaseValue;

        if (buildOverride != null)
        {
            int overrideCost = buildOverride.GetCostOverride(charSlotUsage[slotNumber]);

            if (overrideCost >= 0)
            {
                charCost = overrideCost;
            }
        }

		if (_currentCosts != null)
		{
			charCost = Mathf.Max(charCost, _currentCosts[slotNumber]);
		}

		bool maxedUnits = (SquadPlayer._pInstance._pNumMembers == GameDefines._cPlayerSquadMembersMax);

        switch (slotNumber)
        {
            case 0:
                if (GlobalInGameData._pCurrency < charCost || maxedUnits)
                {
                    disablePlusButton(plusButton_Slot1);
                }
                else
                {
                    enablePlusButton(plusButton_Slot1);
                }
                break;
            case 1:
                if (GlobalInGameData._pCurrency < charCost || maxedUnits)
                {
                    disablePlusButton(plusButton_Slot2);
                }
                else
                {
                    enablePlusButton(plusButton_Slot2);
                }
                break;
            case 2:
                if (GlobalInGameData._pCurrency < charCost || maxedUnits)
                {
                    disablePlusButton(plusButton_Slot3);
                }
                else
                {
                    enablePlusButton(plusButton_Slot3);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fades the button and blocks its parent from input; PollVertexColors applies the new corner
    /// colours.
    /// </summary>
    public void disablePlusButton(GUIEd_Object button)
    {
        button.topLeft = buttonFadeCol;
        button.topRight = buttonFadeCol;
        button.bottomLeft = buttonFadeCol;
        button.bottomRight = buttonFadeCol;
		button.parent.isInteractive = false;
        button.PollVertexColors();
    }

    /// <summary>
    /// Counterpart of disablePlusButton: white corners and an interactive parent.
    /// </summary>
    public void enablePlusButton(GUIEd_Object button)
    {
        button.topLeft = Color.white;
        button.topRight = Color.white;
        button.bottomLeft = Color.white;
        button.bottomRight = Color.white;
		button.parent.isInteractive = true;
        button.PollVertexColors();
    }
	
	public void OnTickBtnPressed()
	{
		// Confirming needs at least one squad member. _pHasBuilt is set only when this visit
		// changed the squad, and the record is retaken on the next activation.
		if ( SquadPlayer._pInstance._pNumMembers == 0 )
		{
			return;
		}
		
		if ( _compositionDirty )
		{
			GlobalInGameData._pHasBuilt = true;
		}

        ScreenControllerHud.Instance.showPauseButton();
		ScreenControllerHud.Instance.ShowMapButton();
		SoundManager.Instance.PlayOneShotSoundHud("hu_unit_close");
		FollowLink("Game", true);
	}

	protected override void OnScreenLeave()
	{
		// exit build point UI
		GlobalInGameData._pInBuildPoint = false;
		
		// The build-point flag is cleared before the base class handles leaving the screen.
		base.OnScreenLeave();
	}
}
