namespace GlobalDefines
{
	public class SaveData
	{
		public const int _cNumSithRanks = 9;
	}
}
