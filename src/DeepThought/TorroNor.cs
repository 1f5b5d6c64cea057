using UnityEngine;

namespace TorroNor
{
	public class Neuron
	{
		public static void hardDestroyGameObject(ref GameObject go) { }
	}
}
