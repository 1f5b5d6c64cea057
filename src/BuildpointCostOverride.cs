/*
 * Lets a build point replace the buy and sell cost of chosen characters. Lookup is a linear search
 * where the first matching entry wins and -1 means there is no entry.
 */
using UnityEngine;

public class BuildpointCostOverride : MonoBehaviour
{
    [System.Serializable]
    public class CostOverride
    {
        public GlobalDefines.CHARACTER characterType;
        /// <summary>
        /// Defaults to 0, so an entry with no cost set makes the unit free to buy.
        /// </summary>
        public int newBuyCost = 0;
        public int newSellCost = 0;
    }

    public CostOverride[] costOverrides;

	public int GetCostOverride(GlobalDefines.CHARACTER characterType)
	{
		for (int i = 0; i < costOverrides.Length; i++)
		{
			if (costOverrides[i].characterType == characterType)
			{
				return costOverrides[i].newBuyCost;
			}
		}

		return -1;
	}

    public int GetSellOverride(GlobalDefines.CHARACTER characterType)
    {
        for (int i = 0; i < costOverrides.Length; i++)
        {
            if (costOverrides[i].characterType == characterType)
            {
                return costOverrides[i].newSellCost;
            }
        }

        return -1;
    }
}
