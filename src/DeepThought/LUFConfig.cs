using System.Xml;
using UnityEngine;
using DeepThought;

/// The application config node (factory name "config"): when built it merges in the children of the XML
/// resource named by its value (e.g. &lt;config name="config" value="config"/&gt; reads Resources/config.xml),
/// keeping any children given inline.
public class LUFConfig : Neuron
{
	public LUFConfig(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		if (Text.Length == 0)
		{
			return;
		}

		XmlElement config = Xml.load(Text);
		if (config == null)
		{
			Debug.LogWarning("LUFConfig::LUFConfig - no config resource at '" + Text + "'");
			return;
		}
		merge(config, false);
	}
}
