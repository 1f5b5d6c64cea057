using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace DeepThought
{
	/// XML reading for the tree: parses text (comments, whitespace and processing instructions skipped) and
	/// keeps a table of the XML resources loaded by name until Release.
	public static class Xml
	{
		static Dictionary<string, XmlElement> _tables = new Dictionary<string, XmlElement>();

		/// frees the loaded tables
		public static void Release()
		{
			_tables.Clear();
		}

		/// the root element of the XML text
		public static XmlElement parse( string xml )
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = true;
			settings.IgnoreProcessingInstructions = true;
			settings.DtdProcessing = DtdProcessing.Prohibit;

			XmlDocument document = new XmlDocument();
			using( XmlReader reader = XmlReader.Create( new StringReader( xml ), settings ) )
			{
				document.Load( reader );
			}
			return document.DocumentElement;
		}

		/// the root element of the XML resource at path (Resources.Load), null when there is none
		public static XmlElement load( string path )
		{
			XmlElement element;
			if( !_tables.TryGetValue( path, out element ) )
			{
				TextAsset asset = UnityEngine.Resources.Load( path ) as TextAsset;
				if( asset == null )
				{
					return null;
				}
				element = parse( asset.text );
				_tables[ path ] = element;
			}
			return element;
		}
	}
}
