using UnityEngine;

using GlobalDefines;

namespace GlobalDefines
{
    // meant for defining the details of a character type that will never change during runtime.. so store a
    // static array of these
	public class CharacterData
	{				
		public string name;							// the string type ID
		public int purchaseValue;					// how much a character should cost at a build point
		public int sellValue;						// how much a refund is	
		public int currencyDropCount;				// how many currency drops should the squadmember drop when they die
		public int preInitPoolSize;					// how many should be made up front in the ActorPool
		public string editorPrefabName;				// this will be the prefab to instantiate at edit time if the unit has been placed into the level
		public float editorPrefabScale;				// these are used to add the guide to the CivilianPuppet
		public UNIT_POWER_RATING powerRating;

        public CharacterData(string charName, int purchaseCost, int sellCost, int dropCount, int prePoolSize, string editorPrefab, float scale, UNIT_POWER_RATING rating)
		{
		    name = charName;
		    purchaseValue = purchaseCost;
		    sellValue = sellCost;
		    currencyDropCount = dropCount;
		    editorPrefabName = editorPrefab;
		    editorPrefabScale = scale;
		    powerRating = rating;
		    preInitPoolSize = prePoolSize;
		}
	}
}
