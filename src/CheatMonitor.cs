/*
 * Turns entered numeric codes into cheat effects and reports which cheats are on. CheckEnteredCode
 * matches a code against the _cheatData table, runs OnCheatActivated for the match, then marks it
 * activated. Some effects write save data at once through UnlockLevels or RelockLevels. Others
 * only set the activated flag, which CheatDamageMultiplier, CheatStartingStuds and
 * HasCheatBeenActivated read later. One lazily created instance holds all the flags, so they
 * persist for the whole run until DisableAllCheats clears the non-dev ones.
 */
using UnityEngine;

public class CheatMonitor
{
    internal class CheatData
    {
        /// <summary>
        /// Digit sequence the player must enter. It is matched element by element, and its length
        /// must equal the entered code's length.
        /// </summary>
        internal int[] _code;
        internal bool _activated;
        /// <summary>
        /// Dev cheats only match when running in the Unity editor.
        /// </summary>
        internal bool _devCheat;
        internal CHEAT _cheat;
        /// <summary>
        /// Returned to the caller of CheckEnteredCode on a match.
        /// </summary>
        internal string _confirmTextId;

        internal CheatData(CHEAT cheat, bool devCheat, int[] code, string textId)
        {
           _activated = false;
           _devCheat = devCheat;
           _cheat = cheat;
           _code = code;
           _confirmTextId = textId;
        }
    }

    public enum CHEAT
    {
        UNLOCK_FIRSTHALF,
        UNLOCK_ALL,
        GOD_MODE_ALL,
        RELOCK_ALL,
        DOUBLE_DAMAGE,
        INVINCIBLE,
        STARTING_STUDS,
        HARD_MODE,
        EASY_MODE,
        DOUBLE_STUDS,
        LEVELS_UNLOCKED,
        NUM_CHEATS
    }

    /// <summary>
    /// Starting studs granted by CheatStartingStuds while STARTING_STUDS is active.
    /// </summary>
    const int _cStartingStudsValue = 200;
    const float _cDoubleDamageMultiplier = 2.0f;
    /// <summary>
    /// Multiplier below 1, so hard mode lowers the damage multiplier.
    /// </summary>
    const float _cHardModeDamageMultiplier = 0.5f;

    private static CheatMonitor _instance = null;
    private CheatMonitor()
    {

    }
    /// <summary>
    /// Creates the instance on first access and returns the same one afterwards.
    /// </summary>
    public static CheatMonitor _pInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CheatMonitor();
            }
            return _instance;
        }
    }
    ~CheatMonitor()
    {

    }

    /// <summary>
    /// Entries must stay in CHEAT enum order, because other methods index this array with
    /// (int)CHEAT.
    /// </summary>
    private CheatData[] _cheatData = new CheatData[]
    {
        new CheatData(CHEAT.UNLOCK_FIRSTHALF, true, new int[]   {6,6,6,1}, "DEV CHEAT! Unlock First Half"),
        new CheatData(CHEAT.UNLOCK_ALL,       true, new int[]   {6,6,6,2}, "DEV CHEAT! Unlock Whole Game"),
        new CheatData(CHEAT.GOD_MODE_ALL,     true, new int[]   {6,6,6,3}, "DEV CHEAT! God Mode All"),
        new CheatData(CHEAT.RELOCK_ALL,       true, new int[]   {6,6,6,4}, "DEV CHEAT! RE-lock All LevelProgression"),
        new CheatData(CHEAT.DOUBLE_DAMAGE,    false, new int[]  {1,2,3,4}, "DOUBLE_DAMAGE"),
        new CheatData(CHEAT.INVINCIBLE,       false, new int[]  {7,3,1,4}, "INVINCIBILITY"),
        new CheatData(CHEAT.STARTING_STUDS,   false, new int[]  {1,5,0,5}, "STUDS"),
        new CheatData(CHEAT.HARD_MODE,        false, new int[]  {2,5,1,2}, "HARD_MODE"),
        new CheatData(CHEAT.EASY_MODE,        false, new int[]  {0,7,0,4}, "EASY_MODE"),
        new CheatData(CHEAT.DOUBLE_STUDS,     false, new int[]  {3,0,0,3}, "DOUBLE_STUDS"),
        new CheatData(CHEAT.LEVELS_UNLOCKED,  false, new int[]  {1,6,1,2}, "LEVELS_UNLOCKED")
    };

    /// <summary>
    /// Returns the confirm text of the first entry whose code matches exactly, or the
    /// invalid-string define when nothing matches. A repeated code runs its effect again, which
    /// flips GOD_MODE_ALL back each time.
    /// </summary>
    public string CheckEnteredCode(int[] code)
    {
        foreach (CheatData cheatData in _cheatData)
        {
            if (cheatData == null) { continue; }
            if (cheatData._devCheat && !Application.isEditor) { continue; }

            // Codes of a different length are skipped. This also keeps the loop below from
            // indexing past either array.
            if (cheatData._code.Length != code.Length) { continue; }
            bool equal = true;
            for (int i = 0; i < code.Length; ++i)
            {
                if (cheatData._code[i] != code[i])
                {
                    equal = false;
                    break;
                }
            }
            if (!equal) { continue; }

            // The effect runs before this entry is flagged. So when HARD_MODE is entered while
            // EASY_MODE is active, OnCheatActivated clears both flags, and the next line sets
            // HARD_MODE again. Hard then replaces easy, and the reverse holds too.
            OnCheatActivated(cheatData._cheat);
            cheatData._activated = true;

            return cheatData._confirmTextId;
        }

        return GlobalDefines.GameDefines._cInvalidString;
    }

    private void OnCheatActivated(CHEAT cheat)
    {
        switch (cheat)
        {
            case CHEAT.LEVELS_UNLOCKED:
                // Unlocks only implemented missions and sets no stars.
                UnlockLevels(false, false);               
                break;
            case CHEAT.UNLOCK_FIRSTHALF:
                // Unlocks implemented missions and gives each one 3 stars.
                UnlockLevels(false, true);
                break;
            case CHEAT.UNLOCK_ALL:
                // Unlocks every mission index below 20, whether implemented or not, with 3 stars.
                UnlockLevels(true, true);
                break;
            case CHEAT.GOD_MODE_ALL:
                GlobalInGameData._pGodModeAll = !GlobalInGameData._pGodModeAll;
                break;
            case CHEAT.RELOCK_ALL:
                RelockLevels();
                break;
            case CHEAT.DOUBLE_DAMAGE:
                // These cheats have no immediate effect. They act only through their activated
                // flag, which other methods read.
                break;
            case CHEAT.INVINCIBLE:
                break;
            case CHEAT.STARTING_STUDS:
                break;
            case CHEAT.HARD_MODE:
                // Clears both mode flags if easy mode is on. CheckEnteredCode then sets HARD_MODE
                // again, so only hard mode stays active.
                if (_cheatData[(int)CHEAT.EASY_MODE] != null && _cheatData[(int)CHEAT.EASY_MODE]._activated)
                {
                    _cheatData[(int)CHEAT.HARD_MODE]._activated = false;
                    _cheatData[(int)CHEAT.EASY_MODE]._activated = false;
                }
                break;
            case CHEAT.EASY_MODE:
                if (_cheatData[(int)CHEAT.HARD_MODE] != null && _cheatData[(int)CHEAT.HARD_MODE]._activated)
                {
                    _cheatData[(int)CHEAT.EASY_MODE]._activated = false;
                    _cheatData[(int)CHEAT.HARD_MODE]._activated = false;
                }
                break;
            case CHEAT.DOUBLE_STUDS:
                break;     
        }
    }

    /// <summary>
    /// Multiplies together the active damage cheats. DOUBLE_DAMAGE and EASY_MODE each multiply by 2
    /// and HARD_MODE by 0.5. For example, double damage plus easy gives 4.0, and double damage plus
    /// hard gives 1.0. While rank monitoring is on, the result is always 1.
    /// </summary>
    public float CheatDamageMultiplier()
    {
        // Rank monitoring turns off every cheat effect on damage.
        if (GlobalInGameData._pIsMonitoringRank) { return 1.0f; }

        if (_cheatData != null)
        {
            float dm = 1.0f;
            if (_cheatData[(int)CHEAT.DOUBLE_DAMAGE] != null && _cheatData[(int)CHEAT.DOUBLE_DAMAGE]._activated)
            {
                dm *= _cDoubleDamageMultiplier;
            }
            if (_cheatData[(int)CHEAT.EASY_MODE] != null && _cheatData[(int)CHEAT.EASY_MODE]._activated)
            {
                dm *= _cDoubleDamageMultiplier;
            }
            if (_cheatData[(int)CHEAT.HARD_MODE] != null && _cheatData[(int)CHEAT.HARD_MODE]._activated)
            {
                dm *= _cHardModeDamageMultiplier;
            }
            return dm;
        }

        return 1.0f;
    }

    /// <summary>
    /// Returns 200 if STARTING_STUDS is active, else 0. It also returns 0 while rank monitoring is
    /// on.
    /// </summary>
    public int CheatStartingStuds()
    {
        if (GlobalInGameData._pIsMonitoringRank) { return 0; }

        if (_cheatData != null && _cheatData[(int)CHEAT.STARTING_STUDS] != null)
        {
            return _cheatData[(int)CHEAT.STARTING_STUDS]._activated ? _cStartingStudsValue : 0;
        }

        return 0;
    }

    public bool HasCheatBeenActivated(CHEAT cheat)
    {
        // NUM_CHEATS and any value above it return false instead of indexing past the table.
        if ((int)cheat >= (int)CHEAT.NUM_CHEATS) { return false; }

        return _cheatData[(int)cheat]._activated;
    }

    /// <summary>
    /// Turns off the active non-dev cheats. LEVELS_UNLOCKED, EASY_MODE and HARD_MODE are skipped
    /// and keep their flags. So only DOUBLE_DAMAGE, INVINCIBLE, STARTING_STUDS and DOUBLE_STUDS are
    /// reset.
    /// </summary>
    public void DisableAllCheats()
    {
        for (int i = _cheatData.Length - 1; i >= 0; --i)
        {
            if (!_cheatData[i]._activated) { continue; }
            if (_cheatData[i]._devCheat) { continue; }

            switch (_cheatData[i]._cheat)
            {
                case CHEAT.LEVELS_UNLOCKED:
                case CHEAT.EASY_MODE:
                case CHEAT.HARD_MODE:
                    {
                        continue;
                    }
            }

            _cheatData[i]._activated = false;
        }
    }

    /// <summary>
    /// Marks missions from CORUSCANT_1 up to index 19 as startable for both JEDI and SITH,
    /// optionally with 3 stars. It then sets the played and bonus-mission flags and saves both
    /// level progress and menu data. The wholeGame flag skips the IsMissionImplemented check.
    /// </summary>
    private void UnlockLevels(bool wholeGame, bool stars)
    {
        for (GlobalDefines.MISSION m = GlobalDefines.MISSION.CORUSCANT_1; (int)m < 20; m++)
        {
            if (wholeGame || GlobalDefines.GameDefines.IsMissionImplemented(m))
            {
                // The shared value is set again before each write. The star write leaves it at 3,
                // so without this reset the SITH start flag would be written as 3.
                GlobalDefines.GameDefines._globalDummyValue.setNumber(1.0f);
                GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, m, GlobalDefines.ALLEGIANCE.JEDI);
                if (stars)
                {
                    GlobalDefines.GameDefines._globalDummyValue.setNumber(3);
                    GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.LVL_STARS, ref GlobalDefines.GameDefines._globalDummyValue, m, GlobalDefines.ALLEGIANCE.JEDI);
                }

                GlobalDefines.GameDefines._globalDummyValue.setNumber(1.0f);
                GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, m, GlobalDefines.ALLEGIANCE.SITH);
                if (stars)
                {
                    GlobalDefines.GameDefines._globalDummyValue.setNumber(3);
                    GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.LVL_STARS, ref GlobalDefines.GameDefines._globalDummyValue, m, GlobalDefines.ALLEGIANCE.SITH);
                }
            }
        }

        GlobalDefines.GameDefines._globalDummyValue.setNumber(1.0f);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.HAS_PLAYED_A_MISSION_JEDI, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.HAS_PLAYED_A_MISSION_SITH, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.HAS_UNLOCKED_BONUS_MISSIONS_JEDI, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.HAS_UNLOCKED_BONUS_MISSIONS_SITH, ref GlobalDefines.GameDefines._globalDummyValue);
        // Keeps the in-memory bonus flag in step with the saved flags written just above.
        GlobalInGameData._pHasUnlockedBonusMissions = true;

        GlobalInGameData._pGameDataFacade.Save(GlobalDefines.GameDefines._cSaveTarget_LevelProg);
        GlobalInGameData._pGameDataFacade.Save(GlobalDefines.GameDefines._cSaveTarget_MenuData);
    }

    /// <summary>
    /// Writes 0 to the start flag and stars of every mission index below 20 on both sides. It also
    /// writes 0 to the played, bonus, last-level, last-planet and continue entries. It then reopens
    /// CORUSCANT_1 and saves both targets.
    /// </summary>
    private void RelockLevels()
    {
        GlobalDefines.GameDefines._globalDummyValue.setNumber(0.0f);
        for (GlobalDefines.MISSION m = GlobalDefines.MISSION.CORUSCANT_1; (int)m < 20; m++)
        {
            GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, m, GlobalDefines.ALLEGIANCE.JEDI);
            GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.LVL_STARS, ref GlobalDefines.GameDefines._globalDummyValue, m, GlobalDefines.ALLEGIANCE.JEDI);

            GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, m, GlobalDefines.ALLEGIANCE.SITH);
            GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.LVL_STARS, ref GlobalDefines.GameDefines._globalDummyValue, m, GlobalDefines.ALLEGIANCE.SITH);
        }
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.HAS_PLAYED_A_MISSION_JEDI, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.HAS_PLAYED_A_MISSION_SITH, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.HAS_UNLOCKED_BONUS_MISSIONS_JEDI, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.HAS_UNLOCKED_BONUS_MISSIONS_SITH, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.LAST_LEVEL_PLAYED_JEDI, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.LAST_LEVEL_PLAYED_SITH, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.LAST_PLANET_SELECTED_JEDI, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.LAST_PLANET_SELECTED_SITH, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.CONTINUE_MISSION_JEDI, ref GlobalDefines.GameDefines._globalDummyValue);
        GlobalInGameData._pGameDataFacade.ManageGameData(true, GameDataFacade.DATA_PARAM.CONTINUE_MISSION_SITH, ref GlobalDefines.GameDefines._globalDummyValue);

        // This must come after the zeroing loop, or the loop would overwrite it. It leaves the
        // first mission startable on both sides.
        GlobalDefines.GameDefines._globalDummyValue.setNumber(1.0f);
        GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.CORUSCANT_1, GlobalDefines.ALLEGIANCE.JEDI);
        GlobalInGameData._pGameDataFacade.ManageLevelData(true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.CORUSCANT_1, GlobalDefines.ALLEGIANCE.SITH);

        GlobalInGameData._pHasUnlockedBonusMissions = false;
        GlobalInGameData._pGameDataFacade.Save(GlobalDefines.GameDefines._cSaveTarget_LevelProg);
        GlobalInGameData._pGameDataFacade.Save(GlobalDefines.GameDefines._cSaveTarget_MenuData);
    }
}
