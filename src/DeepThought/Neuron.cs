using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace DeepThought
{
	/// A node of the DeepThought tree: a name, a factory type, an optional Value and ordered children.
	/// generate() builds a tree from XML: the element name is a NeuronFactoryStore key that picks the class,
	/// `name` and `value` attributes give name and Value, every other attribute becomes a child holding its
	/// value, child elements become children. The base constructor builds the whole subtree, so a subclass
	/// constructor body finds its children in place.
	/// Paths: `a/b` relative, `/a/b` from the root, `..` the parent, `++name` the first descendant so named.
	public class Neuron : IEnumerable<Neuron>, IDisposable
	{
		#region CONSTANTS
		public const string TICK_STRING = "tick";
		public const string INITIALISE_STRING = "initialise";
		public const string DOWN_STRING = "down";
		public const string ENABLED_STRING = "enabled";
		public const string NEURON_STRING = "Neuron";
		public const string ACTIVATE_STRING = "activate";
		public const string DEACTIVATE_STRING = "deactivate";
		public const string INTERACTIVE_STRING = "interactive";
		public const string NONINTERACTIVE_STRING = "noninteractive";
		public const string DIRECTION_STRING = "direction";
		public const string SET_ALIVE_STRING = "setAlive";
		public const string ALIVE_STRING = "alive";

		const string _cDefaultType = "node";
		const string _cNameAttribute = "name";
		const string _cValueAttribute = "value";
		// change kind sent to onChange when a neuron is killed (DtUplink reads it as a bare 1)
		const int _cChangeRemoved = 1;
		#endregion

		public enum SerializationFormatting { Compact, Indented }

		/// while set, generate builds plain neurons whatever the element names (used to parse save data)
		public static bool cheapMode;

		#region Members
		private Neuron _parent;
		private List<Neuron> _children = new List<Neuron>();
		private string _name;
		private string _type;
		private Value _value;
		private bool _alive = true;
		#endregion

		public Neuron( Neuron parent, CreationParameters parameters )
		{
			_type = parameters.type ?? _cDefaultType;
			_name = parameters.name ?? String.Empty;
			if( parent != null )
			{
				_parent = parent;
				parent._children.Add( this );
			}
			notifyChange( ChangeType.NEURON_CREATED );

			if( parameters.value != null )
			{
				_value = new Value( this, parameters.value );
				notifyChange( _value.changeType );
			}

			XmlElement element = parameters.element;
			if( element != null )
			{
				foreach( XmlAttribute attribute in element.Attributes )
				{
					if( attribute.Name != _cNameAttribute && attribute.Name != _cValueAttribute )
					{
						create( _cDefaultType, attribute.Name, attribute.Value, null, this, parameters.param, false );
					}
				}
				foreach( XmlNode node in element.ChildNodes )
				{
					if( node is XmlElement )
					{
						createFromElement( (XmlElement)node, this, parameters.param, parameters.nodesAsNames );
					}
				}
			}
		}

		#region Creation
		public static Neuron generate( string xml )
		{
			return generate( xml, null );
		}

		public static Neuron generate( string xml, object param )
		{
			if( String.IsNullOrWhiteSpace( xml ) )
			{
				return null;
			}
			return createFromElement( Xml.parse( xml ), null, param, false );
		}

		internal static Neuron createFromElement( XmlElement element, Neuron parent, object param, bool nodesAsNames )
		{
			string type = nodesAsNames ? _cDefaultType : element.Name;
			string name = element.Name;
			string value = null;

			if( !nodesAsNames && element.HasAttribute( _cNameAttribute ) )
			{
				name = element.GetAttribute( _cNameAttribute );
			}
			if( element.HasAttribute( _cValueAttribute ) )
			{
				value = element.GetAttribute( _cValueAttribute );
			}
			else if( !hasChildElements( element ) && element.InnerText.Length > 0 )
			{
				value = element.InnerText;
			}
			return create( type, name, value, element, parent, param, nodesAsNames );
		}

		internal static Neuron create( string type, string name, string value, XmlElement element, Neuron parent, object param, bool nodesAsNames )
		{
			CreationParameters parameters = new CreationParameters();
			parameters.type = type ?? _cDefaultType;
			parameters.name = name;
			parameters.value = value;
			parameters.element = element;
			parameters.param = param;
			parameters.nodesAsNames = nodesAsNames;
			return NeuronFactoryStore.create( parent, parameters );
		}

		private static bool hasChildElements( XmlElement element )
		{
			foreach( XmlNode node in element.ChildNodes )
			{
				if( node is XmlElement )
				{
					return true;
				}
			}
			return false;
		}

		public Neuron add( string xml )
		{
			return add( xml, null );
		}

		public Neuron add( string xml, object param )
		{
			if( String.IsNullOrWhiteSpace( xml ) )
			{
				return null;
			}
			return createFromElement( Xml.parse( xml ), this, param, false );
		}

		/// attaches a neuron (moving it from its old parent) and returns it
		public Neuron add( Neuron child )
		{
			if( child._parent != null )
			{
				child._parent._children.Remove( child );
			}
			child._parent = this;
			_children.Add( child );
			child.notifyChange( ChangeType.NEURON_CREATED );
			return child;
		}

		public Neuron addChild( string type, string name, string value )
		{
			return create( type, name, value, null, this, null, false );
		}

		public Neuron addChild( string name, string value )
		{
			return addChild( _cDefaultType, name, value );
		}

		/// adds each child of the xml's root element that is missing here, and merges into those present
		public void merge( string xml )
		{
			if( !String.IsNullOrWhiteSpace( xml ) )
			{
				merge( Xml.parse( xml ), false );
			}
		}

		internal void merge( XmlElement element, bool withAttributes )
		{
			if( withAttributes )
			{
				foreach( XmlAttribute attribute in element.Attributes )
				{
					if( attribute.Name != _cNameAttribute && attribute.Name != _cValueAttribute && tryGetChild( attribute.Name ) == null )
					{
						addChild( attribute.Name, attribute.Value );
					}
				}
			}
			foreach( XmlNode node in element.ChildNodes )
			{
				XmlElement child = node as XmlElement;
				if( child == null )
				{
					continue;
				}
				Neuron existing = tryGetChild( child.HasAttribute( _cNameAttribute ) ? child.GetAttribute( _cNameAttribute ) : child.Name );
				if( existing == null )
				{
					createFromElement( child, this, null, false );
				}
				else
				{
					existing.merge( child, true );
				}
			}
		}
		#endregion

		#region Tree
		public Neuron getChild( string name )
		{
			Neuron child = tryGetChild( name );
			if( child == null )
			{
				throw new Exception( "Neuron::getChild - no child '" + name + "' in " + getPath() );
			}
			return child;
		}

		public Neuron getChild( int index )
		{
			return _children[ index ];
		}

		public Neuron tryGetChild( string name )
		{
			for( int i = 0; i < _children.Count; i++ )
			{
				if( _children[ i ]._name == name )
				{
					return _children[ i ];
				}
			}
			return null;
		}

		public bool containsChild( string name )
		{
			return tryGetChild( name ) != null;
		}

		/// appends every child to result
		public void getChildren( List<Neuron> result )
		{
			result.AddRange( _children );
		}

		/// appends the children whose factory type is type
		public void getChildren( string type, List<Neuron> result )
		{
			for( int i = 0; i < _children.Count; i++ )
			{
				if( _children[ i ]._type == type )
				{
					result.Add( _children[ i ] );
				}
			}
		}

		public int numChildren { get { return _children.Count; } }

		public Neuron getParent()
		{
			return _parent;
		}

		public Neuron getRoot()
		{
			Neuron root = this;
			while( root._parent != null )
			{
				root = root._parent;
			}
			return root;
		}

		/// the neuron at path; throws when there is none
		public virtual Neuron getNeuron( String name )
		{
			return getNeuron( name, false );
		}

		/// the neuron at path, creating missing plain nodes on the way when create is set; throws when there is none
		public Neuron getNeuron( String name, bool create )
		{
			Neuron neuron = resolve( name, create );
			if( neuron == null )
			{
				throw new Exception( "Neuron::getNeuron - nothing at '" + name + "' from " + getPath() );
			}
			return neuron;
		}

		public Neuron tryGetNeuron( string path )
		{
			return resolve( path, false );
		}

		private Neuron resolve( string path, bool create )
		{
			if( path == null )
			{
				return null;
			}
			Neuron current = path.StartsWith( "/" ) ? getRoot() : this;
			string[] names = path.Split( '/' );
			for( int i = 0; i < names.Length && current != null; i++ )
			{
				string name = names[ i ];
				if( name.Length == 0 || name == "." )
				{
					continue;
				}
				if( name == ".." )
				{
					current = current._parent;
				}
				else if( name.StartsWith( "++" ) )
				{
					current = current.findDescendant( name.Substring( 2 ) );
				}
				else
				{
					Neuron next = current.tryGetChild( name );
					if( next == null && create )
					{
						next = current.addChild( name, null );
					}
					current = next;
				}
			}
			return current;
		}

		private Neuron findDescendant( string name )
		{
			for( int i = 0; i < _children.Count; i++ )
			{
				Neuron found = _children[ i ]._name == name ? _children[ i ] : _children[ i ].findDescendant( name );
				if( found != null )
				{
					return found;
				}
			}
			return null;
		}

		public string getName()
		{
			return _name;
		}

		/// the root's name and the path below it, e.g. "root/a/b"
		public string getFullName()
		{
			return _parent == null ? _name : _parent.getFullName() + "/" + _name;
		}

		/// the path from the root, e.g. "/a/b" ("/" for the root itself)
		public string getPath()
		{
			if( _parent == null )
			{
				return "/";
			}
			string parentPath = _parent.getPath();
			return ( parentPath == "/" ? parentPath : parentPath + "/" ) + _name;
		}

		/// the factory name the neuron was made under
		public string getType()
		{
			return _type;
		}

		public bool Alive { get { return _alive; } }

		/// removes the neuron from the tree; it and its descendants are no longer Alive
		public void kill()
		{
			if( !_alive )
			{
				return;
			}
			notifyChange( _cChangeRemoved );
			markDead();
			if( _parent != null )
			{
				_parent._children.Remove( this );
				_parent = null;
			}
		}

		private void markDead()
		{
			_alive = false;
			for( int i = 0; i < _children.Count; i++ )
			{
				_children[ i ].markDead();
			}
		}

		public void Dispose()
		{
			kill();
			_children.Clear();
			_value = null;
		}

		/// enumerates a snapshot of the children, so the loop body may add or kill
		public IEnumerator<Neuron> GetEnumerator()
		{
			return ( (IEnumerable<Neuron>)_children.ToArray() ).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region Values
		public Value Value { get { return _value; } }

		public Value getValue()
		{
			return _value;
		}

		public Value getValue( bool create )
		{
			if( _value == null && create )
			{
				_value = new Value( this, String.Empty );
			}
			return _value;
		}

		public string Text
		{
			get { return _value == null ? String.Empty : _value.getText(); }
			set { getValue( true ).setText( value ); }
		}

		public float Number
		{
			get { return _value == null ? 0f : _value.getNumber(); }
			set { getValue( true ).setNumber( value ); }
		}

		public bool Boolean
		{
			get { return _value != null && _value.getBoolean(); }
		}

		/// the neuron this one's value refers to: a neuron value, or a text value read as a path from here
		public Neuron NeuronRef
		{
			get { return _value == null ? null : _value.resolveNeuron( this ); }
			set { getValue( true ).setNeuron( value ); }
		}

		/// the value at path; throws when the neuron or its value is missing
		private Value valueAt( string path )
		{
			Value value = getNeuron( path, false )._value;
			if( value == null )
			{
				throw new Exception( "Neuron::valueAt - no value at '" + path + "' from " + getPath() );
			}
			return value;
		}

		public string getText( string path )
		{
			return valueAt( path ).getText();
		}

		public float getNumber( string path )
		{
			return valueAt( path ).getNumber();
		}

		public bool getBoolean( string path )
		{
			return valueAt( path ).getBoolean();
		}

		/// sets the value at path, creating the neuron when missing
		public void setValue( string path, float value )
		{
			getNeuron( path, true ).getValue( true ).setNumber( value );
		}

		public void setValue( string path, bool value )
		{
			getNeuron( path, true ).getValue( true ).setBoolean( value );
		}

		public void setValue( string path, string value )
		{
			getNeuron( path, true ).getValue( true ).setText( value );
		}
		#endregion

		#region Messaging
		/// delivers the message to onMessage (and to every descendant when its direction is down);
		/// returns the result neuron the handlers filled
		public Neuron message( Neuron messageItem )
		{
			Neuron resultItem = "result".CreateMessage();
			Neuron direction = messageItem.tryGetChild( DIRECTION_STRING );
			deliver( messageItem, resultItem, direction != null && direction.Text == DOWN_STRING );
			return resultItem;
		}

		public Neuron message( string xml )
		{
			return message( generate( xml ) );
		}

		private void deliver( Neuron messageItem, Neuron resultItem, bool down )
		{
			if( !_alive )
			{
				return;
			}
			onMessage( messageItem, resultItem );

			if( messageItem._name == SET_ALIVE_STRING )
			{
				Neuron alive = messageItem.tryGetChild( ALIVE_STRING );
				if( alive != null && !alive.Boolean )
				{
					kill();
				}
			}

			if( down && _alive )
			{
				Neuron[] children = _children.ToArray();
				for( int i = 0; i < children.Length; i++ )
				{
					children[ i ].deliver( messageItem, resultItem, true );
				}
			}
		}

		public virtual void onMessage( Neuron messageItem, Neuron resultItem )
		{
		}

		/// called on a neuron and each of its ancestors when it is created (ChangeType.NEURON_CREATED), killed (1)
		/// or its value changes (ChangeType.NEURON_*_CHANGED)
		public virtual void onChange( Int32 type, Neuron neuron )
		{
		}

		/// called on each ancestor of a neuron whose value changed, with the path from that ancestor down to it;
		/// return true to stop it going further up
		public virtual bool onChange( string changePath )
		{
			return false;
		}

		internal void notifyChange( int type )
		{
			for( Neuron neuron = this; neuron != null; neuron = neuron._parent )
			{
				neuron.onChange( type, this );
			}
		}

		internal void notifyValueChange( int type )
		{
			if( !_alive )
			{
				return;
			}
			notifyChange( type );

			string path = _name;
			for( Neuron neuron = _parent; neuron != null; neuron = neuron._parent )
			{
				if( neuron.onChange( path ) )
				{
					break;
				}
				path = neuron._name + "/" + path;
			}
		}
		#endregion

		#region Serialisation
		public string serialize()
		{
			return serialize( SerializationFormatting.Indented );
		}

		/// the subtree as XML that generate reads back (element = factory type, name and value attributes)
		public string serialize( SerializationFormatting formatting )
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			settings.Indent = formatting != SerializationFormatting.Compact;
			settings.IndentChars = "\t";

			StringBuilder builder = new StringBuilder();
			using( XmlWriter writer = XmlWriter.Create( builder, settings ) )
			{
				write( writer );
			}
			return builder.ToString();
		}

		private void write( XmlWriter writer )
		{
			writer.WriteStartElement( _type );
			writer.WriteAttributeString( _cNameAttribute, _name );
			if( _value != null )
			{
				writer.WriteAttributeString( _cValueAttribute, _value.getText() );
			}
			for( int i = 0; i < _children.Count; i++ )
			{
				_children[ i ].write( writer );
			}
			writer.WriteEndElement();
		}
		#endregion
	}
}
