using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

/// The DeepThought object's XML loader: XML resources are read through DeepThought.Xml and kept in its tables
/// while this component lives (DeepThoughtBehaviour frees them once start-up is done).
public class XMLLoaderBehaviour : MonoBehaviour
{
	/// the root element of the XML resource at path, null when there is none
	public System.Xml.XmlElement Load(string path)
	{
		return Xml.load(path);
	}

	void OnDestroy()
	{
		Xml.Release();
	}
}
