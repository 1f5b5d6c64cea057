/*
 * Collects a digit code one slot at a time, checks it with CheatMonitor when the last slot is
 * filled, then clears the entry after a short countdown. Each press maps the button name to a
 * digit, writes it to the current slot's label and to _currentCode, and advances
 * _currentActiveSlot. A nonzero _resetCountStartTime marks the countdown, during which presses are
 * ignored until OnUpdateInherited clears the slots.
 */
using UnityEngine;

public class ScreenControllerEnterCode : ScreenController
{
	#region Const Variables

	/// <summary>
	/// Shown in each empty slot. The default hint id is restored on every location change.
	/// </summary>
	private readonly string _cUnEnteredString = "_";
	private readonly string _cDefaultHintString = "HINT";
	private const float _cResetCountDown = 0.75f;

	#endregion

	#region Public Variables

	public GUIEd_Object _hintText_Ed;
	public GUIEd_Object[] _codeEntrySlots_Ed;

	#endregion

	#region Private Variables

	int _currentActiveSlot;
	int[] _currentCode;
	/// <summary>
	/// Zero means no countdown is running; any other value is the real time at which the completed
	/// code was checked.
	/// </summary>
	float _resetCountStartTime;
	string _confirmationTextId;

	GUIObject _hintText;
	GUIObject[] _codeEntrySlots;

	#endregion

	#region Screen Controller Base Function Overloads

	protected override void OnInitialiseInherited() { }

	protected override void OnScreenActivatedInherited() {}

	protected override void OnScreenDeactivatedInherited() {}

	protected override void OnLocationChangeInherited(string[] info)
	{
		_resetCountStartTime = 0.0f;
		ClearCodeEntered();
		if (_hintText != null)
		{
			_hintText.guiText = this._cDefaultHintString;
		}
	}

	protected override void OnUpdateInherited()
	{
		// once a full code has been entered and the reset countdown has elapsed, clear the entry
		if(_resetCountStartTime > 0 && Time.realtimeSinceStartup - _resetCountStartTime >= _cResetCountDown)
		{
			ClearCodeEntered();
			_resetCountStartTime = 0.0f;
		}
	}

	protected override void OnFindGuiObjects()
	{
		FindSingleGuiObject(ref this._hintText_Ed, ref this._hintText);

		if( _codeEntrySlots_Ed != null )
		{
			_codeEntrySlots = new GUIObject[_codeEntrySlots_Ed.Length];
			for( int i = 0; i < _codeEntrySlots_Ed.Length; i++ )
			{
				FindSingleGuiObject( ref _codeEntrySlots_Ed[i], ref _codeEntrySlots[i] );

				if(_codeEntrySlots[i] != null)
				{
					_codeEntrySlots[i].guiText = this._cUnEnteredString;
				}
			}
		}

		// _currentCode is sized to the slot count, so both arrays share indexes. ClearCodeEntered
		// and FillCodeSlotWithNumber use them without null checks, so this must run first.
		if(_codeEntrySlots != null)
		{
			_currentCode = new int[_codeEntrySlots.Length];
		}
	}

	#endregion

	#region Public Button Delegate Methods

	public void OnCodeButtonPressed( GUIEd_Object btnPressed )
	{
		if(btnPressed == null)
			return;

		switch( btnPressed.name )
		{
			case "codeEnter_1":
				FillCodeSlotWithNumber(1);
				break;
			case "codeEnter_2":
				FillCodeSlotWithNumber(2);
				break;
			case "codeEnter_3":
				FillCodeSlotWithNumber(3);
				break;
			case "codeEnter_4":
				FillCodeSlotWithNumber(4);
				break;
			case "codeEnter_5":
				FillCodeSlotWithNumber(5);
				break;
			case "codeEnter_6":
				FillCodeSlotWithNumber(6);
				break;
			case "codeEnter_7":
				FillCodeSlotWithNumber(7);
				break;
			case "codeEnter_8":
				FillCodeSlotWithNumber(8);
				break;
			case "codeEnter_9":
				FillCodeSlotWithNumber(9);
				break;
			case "codeEnter_0":
				FillCodeSlotWithNumber(0);
				break;
			default:
				Debug.LogWarning ( "ScreenControllerEnterCode::OnCodeButtonPressed - No such case in ScreenControllerEnterCode" );
				break;
		}
	}

	#endregion

	#region Utility Functions

	/// <summary>
	/// Example with four slots: presses 1, 2, 3, 4 fill slots 0 to 3. At slot 3, which equals
	/// length - 1, the code is checked and the countdown starts. 0.75 seconds later the slots show
	/// the placeholder again.
	/// </summary>
	void FillCodeSlotWithNumber(int numberToAdd)
	{
		if(_resetCountStartTime > 0.0f)
		{
			return;
		}

		SoundManager.Instance.PlayOneShotSoundGui("gu_code_01");

		// set GUI text on screen for this slot to that number
		if(_currentActiveSlot < _codeEntrySlots.Length && _codeEntrySlots[_currentActiveSlot] != null)
		{
			_codeEntrySlots[_currentActiveSlot].guiText = numberToAdd.ToString();
		}

		// set number in this slot.
		if(_currentActiveSlot < _currentCode.Length)
		{
			_currentCode[_currentActiveSlot] = numberToAdd;
		}

		// if we just completed the code..
		if(_currentActiveSlot == _currentCode.Length - 1)
		{
			CheckCodeEntered();
			_resetCountStartTime = Time.realtimeSinceStartup;
		}
		// otherwise, switch to filling the next slot
		else
		{
			++_currentActiveSlot;
		}
	}

	void ClearCodeEntered()
	{
		for(int slotLoop = 0; slotLoop < _codeEntrySlots.Length; ++slotLoop)
		{
			if(_codeEntrySlots[slotLoop] != null)
			{
				_codeEntrySlots[slotLoop].guiText = this._cUnEnteredString;
			}
		}

		for(int codeLoop = 0; codeLoop < _currentCode.Length; ++codeLoop)
		{
			_currentCode[codeLoop] = 0;
		}

		_currentActiveSlot = 0;
	}

	void CheckCodeEntered()
	{
		// Without a CheatMonitor nothing is checked or tracked, though the caller still starts the
		// reset countdown.
		if(CheatMonitor._pInstance == null)
		{
			return;
		}

		// Returns a text id, or _cInvalidString for an unrecognised code, which makes the hint
		// show TRY_AGAIN. The returned value is sent to tracking either way.
		_confirmationTextId = CheatMonitor._pInstance.CheckEnteredCode(_currentCode);

		if (_hintText != null)
		{
			if (_confirmationTextId != GlobalDefines.GameDefines._cInvalidString)
			{
				_hintText.guiText = _confirmationTextId;
			}
			else
			{
				_hintText.guiText = "TRY_AGAIN";
			}
		}

		Facades<TrackingFacade>.Instance.setMetricData("code", _confirmationTextId);
		Facades<TrackingFacade>.Instance.LogCustomMetric("UnlockCode");
	}

	#endregion
}
