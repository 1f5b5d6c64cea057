using System.Xml;

namespace DeepThought
{
	/// What a neuron is built from: its factory type, name, value text, the XML element whose attributes and
	/// children become its children, and the object handed to generate (param). An empty one gives an
	/// unnamed plain neuron.
	public class CreationParameters
	{
		public CreationParameters()
		{
		}

		public object param;

		internal string type;
		internal string name;
		internal string value;
		internal XmlElement element;
		internal bool nodesAsNames;
	}
}
