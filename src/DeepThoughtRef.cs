using UnityEngine;

/* This behaviour component is simply a reference to a DeepThought prefab. 
*/
public class DeepThoughtRef : MonoBehaviour
{
	public GameObject deepThoughtPrefab;

	void Awake()
	{
		Application.runInBackground	= true;
		if (FindObjectOfType(typeof(DeepThoughtBehaviour)) == null)
		{
			Instantiate(deepThoughtPrefab);
		}
	}
}
