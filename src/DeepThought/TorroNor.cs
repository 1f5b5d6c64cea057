using UnityEngine;

namespace TorroNor
{
	public class Neuron
	{
		/// destroys the object at once (not at frame end) and clears the reference
		public static void hardDestroyGameObject(ref GameObject go)
		{
			if (go != null)
			{
				Object.DestroyImmediate(go);
			}
			go = null;
		}
	}
}
