using UnityEngine;

/* Simple MonoBehaviour to hook into the OnPostRender method and pass on to the DeepThoughtRoot */
public sealed class DeepThoughtCameraPostRender : MonoBehaviour
{
    private DeepThoughtBehaviour deepThought;

	void Start()
	{
		deepThought = FindObjectOfType(typeof(DeepThoughtBehaviour)) as DeepThoughtBehaviour;
	}
	// run through nodes

	void OnPostRender()
	{
		if (deepThought != null && deepThought.RootNeuron != null) 
		{
			deepThought.RootNeuron.PostRender();
		}
	}
}
