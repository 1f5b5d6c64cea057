using UnityEngine;
using DeepThought;

/// The DeepThought object's XML loader: XML resources are read through DeepThought.Xml and kept in its tables
/// while this component lives (DeepThoughtBehaviour frees them once start-up is done).
public class XMLLoaderBehaviour : MonoBehaviour
{
	void OnDestroy()
	{
		Xml.Release();
	}
}
