using System.Globalization;

namespace DeepThought
{
	public static class Extensions
	{
		/// a parentless message neuron named name
		public static Neuron CreateMessage( this string name )
		{
			return CreateMessage( name, null );
		}

		/// a parentless message neuron; direction Neuron.DOWN_STRING sends it on to every descendant
		public static Neuron CreateMessage( this string name, string direction )
		{
			CreationParameters parameters = new CreationParameters();
			parameters.name = name;
			Neuron message = new Neuron( null, parameters );
			if( direction != null )
			{
				message.addChild( Neuron.DIRECTION_STRING, direction );
			}
			return message;
		}

		/// a neuron of factory type type under parent (parentless when parent is null)
		public static Neuron CreateNode( string name, string type, Neuron parent, string value )
		{
			return Neuron.create( type, name, value, null, parent, null, false );
		}

		/// the child name, made with the default value when missing
		public static Neuron VerifyProperty( this Neuron neuron, string name, bool defaultValue )
		{
			return VerifyProperty( neuron, name, defaultValue ? "true" : "false" );
		}

		public static Neuron VerifyProperty( this Neuron neuron, string name, float defaultValue )
		{
			return VerifyProperty( neuron, name, defaultValue.ToString( CultureInfo.InvariantCulture ) );
		}

		public static Neuron VerifyProperty( this Neuron neuron, string name, string defaultValue )
		{
			Neuron property = neuron.tryGetChild( name );
			if( property == null )
			{
				property = neuron.addChild( name, defaultValue );
			}
			else if( property.Value == null )
			{
				property.getValue( true ).copyWithType( new Value( null, defaultValue ) );
			}
			return property;
		}
	}
}
