using System.Xml;
using UnityEngine;

namespace DeepThought
{
	/// Loads the XML resource named by its value into its parent when built (factory name "xml"):
	/// create="self" (the default) adds the document's root element, create="children" adds each element
	/// under it; nodesAsNames="true" reads element names as neuron names (plain neurons, text as value).
	/// HandleLoadComplete is called with the parent and each neuron added.
	public class XMLLoader : Neuron
	{
		const string _cCreateChildren = "children";

		public XMLLoader( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
		{
			XmlElement document = Xml.load( Text );
			if( document == null )
			{
				Debug.LogWarning( "XMLLoader::XMLLoader - no XML resource at '" + Text + "'" );
				return;
			}

			Neuron target = getParent() ?? this;
			bool nodesAsNames = containsChild( "nodesAsNames" ) && getBoolean( "nodesAsNames" );
			if( containsChild( "create" ) && getText( "create" ) == _cCreateChildren )
			{
				foreach( XmlNode node in document.ChildNodes )
				{
					if( node is XmlElement )
					{
						HandleLoadComplete( target, createFromElement( (XmlElement)node, target, null, nodesAsNames ) );
					}
				}
			}
			else
			{
				HandleLoadComplete( target, createFromElement( document, target, null, nodesAsNames ) );
			}
		}

		protected virtual void HandleLoadComplete( Neuron parent, Neuron child )
		{
		}
	}
}
