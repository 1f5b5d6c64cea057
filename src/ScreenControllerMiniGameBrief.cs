/*
 * Shows the mini game briefing with the player's rank progress. SetGuiElements reads rank and kill
 * counts from GlobalInGameData to show remaining kills, light earned rank icons, grey later ranks,
 * move the current rank border and size the XP bar. It runs on every location change and after
 * user sign-in, using the GUIObjects that OnFindGuiObjects resolved from the editor references.
 * Two fixed nine-entry tables, indexed by rank minus one, give the bar width and border offset for
 * each rank.
 */
using UnityEngine;

public class ScreenControllerMiniGameBrief : ScreenController
{
	//==========================================================================
	//   References
	//==========================================================================

	public GUIEd_Object _xpBar_Ed = null;
	public GUIEd_Object _currentRankBorder_Ed = null;
	public GUIEd_Object _killsLbl_Ed = null;
	/// <summary>
	/// Nine slots each, one per rank, matching the two tables below.
	/// </summary>
	public GUIEd_Object[]	_rankIcons_Ed = new GUIEd_Object[9];
	public GUIEd_Object[]	_rankTints_Ed = new GUIEd_Object[9];

	private GUIObject _xpBar = null;
	private GUIObject _currentRankBorder = null;
	private GUIObject _killsLbl = null;
	private GUIObject[] _rankIcons = null;
	private GUIObject[] _rankTints = null;

	/// <summary>
	/// Bar widths at the start of each rank and border x offsets for each rank. The constructor
	/// fills both, and they are indexed by rank minus one.
	/// </summary>
	private readonly float[]	_xpBarWidths = null;
	private readonly float[]	_boarderPos = null;

	public ScreenControllerMiniGameBrief()
	{
		_xpBarWidths = new float[9];
		_xpBarWidths[0] = 0.079f;
		_xpBarWidths[1] = 0.170f;
		_xpBarWidths[2] = 0.259f;
		_xpBarWidths[3] = 0.349f;
		_xpBarWidths[4] = 0.437f;
		_xpBarWidths[5] = 0.527f;
		_xpBarWidths[6] = 0.617f;
		_xpBarWidths[7] = 0.709f;
		_xpBarWidths[8] = 0.783f;

		_boarderPos = new float[9];
		_boarderPos[0] = 0.095f;
		_boarderPos[1] = 0.185f;
		_boarderPos[2] = 0.275f;
		_boarderPos[3] = 0.365f;
		_boarderPos[4] = 0.454f;
		_boarderPos[5] = 0.542f;
		_boarderPos[6] = 0.632f;
		_boarderPos[7] = 0.723f;
		_boarderPos[8] = 0.814f;
	}

	//==========================================================================
	//   ScreenController interface
	//==========================================================================

	protected override void OnInitialiseInherited()
	{
		// Nothing yet!
	}

	protected override void OnScreenActivatedInherited()
	{
	}

	protected override void OnScreenDeactivatedInherited()
	{
		// Nothing yet!
	}

	protected override void OnLocationChangeInherited(string[] info)
	{
		SetGuiElements();
	}

	protected override void OnUpdateInherited()
	{
		// Nothing yet!
	}

	/// <summary>
	/// Redraws the rank widgets after a user signs in, in addition to on location change.
	/// </summary>
	public override void OnUserSignedIn()
	{
		base.OnUserSignedIn();
		SetGuiElements();
	}

	//==========================================================================
	//   Utility methods
	//==========================================================================

	private void SetGuiElements()
	{
		// Update player rank number
		if (_killsLbl != null)
		{
			// Shows the kills still needed for the next rank, truncated to a whole number.
			_killsLbl.guiText = ((int)(GlobalInGameData._pRankEnemiesToKill - GlobalInGameData._pRankEnemiesKilled)).ToString();
		}

		// Ranks are stored 1-based; this index addresses the icon and tint arrays and both tables.
		int currentRankIndex = GlobalInGameData._pRankPlayerCurrent - 1;
		// current ranks
		if (_rankIcons != null)
		{
			for (int i = 0; i < _rankIcons.Length; ++i)
			{
				if (_rankIcons[i] == null)
					continue;
				// With rank 4 (index 3), icons 0–3 are lit and tints 4–8 are shown, so each slot
				// shows exactly one of the two.
				_rankIcons[i].active = (i<=currentRankIndex);
			}
		}
		// greyed ranks
		if (_rankTints != null)
		{
			for (int i = 0; i < _rankTints.Length; ++i)
			{
				if (_rankTints[i] == null)
					continue;
				_rankTints[i].active = (i>currentRankIndex);
			}
		}

		// Move the current rank marker
		if (_currentRankBorder != null)
		{
			// The border offset comes from _boarderPos by rank index, and onChange("bounds")
			// follows each bounds edit here and for the XP bar.
			_currentRankBorder.bounds.xoffset = _boarderPos[currentRankIndex];
			_currentRankBorder.onChange("bounds");
		}

		// Set the xp bar width
		float xpBarWidth = _xpBarWidths[8];
		if (GlobalInGameData._pRankPlayerCurrent != 9)
		{
			float p = 0;

			// p stays 0 if either count is zero, which avoids a division by zero.
			if (GlobalInGameData._pRankEnemiesKilled != 0 && GlobalInGameData._pRankEnemiesToKill != 0)
				p = (float)GlobalInGameData._pRankEnemiesKilled / (float)GlobalInGameData._pRankEnemiesToKill;

			// Fills between this rank's width and the next in proportion to kills: rank 3 with 5
			// of 20 kills gives 0.259 + 0.090 * 0.25 ≈ 0.282.
			xpBarWidth = _xpBarWidths[currentRankIndex] + ((_xpBarWidths[currentRankIndex+1] - _xpBarWidths[currentRankIndex]) * p); 
		}
		
		if (_xpBar != null)
		{
			_xpBar.bounds.width = xpBarWidth;
			_xpBar.onChange("bounds");
		}
	}

	protected override void OnFindGuiObjects()
	{
		FindSingleGuiObject(ref _xpBar_Ed, ref _xpBar);
		FindSingleGuiObject(ref _currentRankBorder_Ed, ref _currentRankBorder);
		FindSingleGuiObject(ref _killsLbl_Ed, ref _killsLbl);

		// A missing or empty editor array leaves the runtime array null, which SetGuiElements
		// treats as nothing to update.
		if (_rankIcons_Ed == null || _rankIcons_Ed.Length <= 0)
		{
			_rankIcons = null;
		}
		else
		{
			_rankIcons = new GUIObject[_rankIcons_Ed.Length];
			for (int i = 0; i < _rankIcons_Ed.Length; ++i)
			{
				// Entries are resolved one by one; a missing editor slot leaves a null runtime
				// slot that the loops skip.
				FindSingleGuiObject(ref _rankIcons_Ed[i], ref _rankIcons[i]);
			}
		}

		if (_rankTints_Ed == null || _rankTints_Ed.Length <= 0)
		{
			_rankTints = null;
		}
		else
		{
			_rankTints = new GUIObject[_rankTints_Ed.Length];
			for (int i = 0; i < _rankTints_Ed.Length; ++i)
			{
				FindSingleGuiObject(ref _rankTints_Ed[i], ref _rankTints[i]);
			}
		}
	}

	public void OnPlayPressed()
	{
		FollowLink("BuildingScreen");
	}
	
	/// <summary>
	/// Plays the back sound only when a SoundManager exists, then returns to mini mission select.
	/// </summary>
	protected override void OnBackPressed()
	{
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayOneShotSoundGui("gu_back_01");
        }

        FollowLink("MiniMissionSelect");
	}
}
