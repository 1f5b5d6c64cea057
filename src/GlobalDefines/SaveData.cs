/*
 * Save-data constant _cNumSithRanks always equals GameDefines._cRankMax, so changing one changes
 * both.
 */
namespace GlobalDefines
{
	public class SaveData
	{
		public const int _cNumSithRanks = GameDefines._cRankMax;
	}
}
