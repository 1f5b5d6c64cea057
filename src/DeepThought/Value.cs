using System;
using System.Collections.Generic;
using System.Globalization;

namespace DeepThought
{
	/// The value a neuron holds: a Number, Text, Boolean or a Neuron reference. Text given at creation is read
	/// as a Number when numeric and as a Boolean when "true" or "false". Setting a different value tells the owner
	/// (onChange); the extra bool on the setters tells it even when the value is unchanged.
	public class Value
	{
		#region CONSTANTS
		const int _cNumber = 0;
		const int _cText = 1;
		const int _cBoolean = 2;
		const int _cNeuron = 3;
		static readonly string[] _cTypeNames = { "Number", "Text", "Boolean", Neuron.NEURON_STRING };
		static readonly int[] _cChangeTypes = { ChangeType.NEURON_NUMBER_CHANGED, ChangeType.NEURON_TEXT_CHANGED,
			ChangeType.NEURON_BOOLEAN_CHANGED, ChangeType.NEURON_NEURON_CHANGED };
		#endregion

		#region Members
		private Neuron _owner;
		private int _type;
		private float _number;
		private string _text;	// a Number keeps the text it was read from, so it reads back unchanged
		private bool _boolean;
		private Neuron _neuron;
		#endregion

		public Value( Neuron owner, string text )
		{
			_owner = owner;
			text = text ?? System.String.Empty;

			float number;
			if( isNumeric( text, out number ) )
			{
				_type = _cNumber;
				_number = number;
				_text = text;
			}
			else if( System.String.Equals( text, "true", StringComparison.OrdinalIgnoreCase ) || System.String.Equals( text, "false", StringComparison.OrdinalIgnoreCase ) )
			{
				_type = _cBoolean;
				_boolean = text.Length == 4;
			}
			else
			{
				_type = _cText;
				_text = text;
			}
		}

		private static bool isNumeric( string text, out float number )
		{
			number = 0f;
			if( text.Length == 0 || !( Char.IsDigit( text[ 0 ] ) || text[ 0 ] == '-' || text[ 0 ] == '+' || text[ 0 ] == '.' ) )
			{
				return false;
			}
			return Single.TryParse( text, NumberStyles.Float, CultureInfo.InvariantCulture, out number );
		}

		#region Properties
		public bool Bool { get { return getBoolean(); } }
		public float Float { get { return getNumber(); } }
		public string String { get { return getText(); } }

		internal int changeType { get { return _cChangeTypes[ _type ]; } }
		#endregion

		#region Reading
		/// "Number", "Text", "Boolean" or Neuron.NEURON_STRING
		public string getType()
		{
			return _cTypeNames[ _type ];
		}

		public static void getTypes( List<string> names )
		{
			names.AddRange( _cTypeNames );
		}

		public float getNumber()
		{
			float number;
			switch( _type )
			{
				case _cNumber: return _number;
				case _cBoolean: return _boolean ? 1f : 0f;
				case _cText: return isNumeric( _text, out number ) ? number : 0f;
				default: return 0f;
			}
		}

		public string getText()
		{
			switch( _type )
			{
				case _cNumber: return _text ?? _number.ToString( CultureInfo.InvariantCulture );
				case _cBoolean: return _boolean ? "true" : "false";
				case _cNeuron: return _neuron == null ? System.String.Empty : _neuron.getPath();
				default: return _text;
			}
		}

		public bool getBoolean()
		{
			switch( _type )
			{
				case _cBoolean: return _boolean;
				case _cNumber: return _number != 0f;
				case _cNeuron: return _neuron != null;
				default: return System.String.Equals( _text, "true", StringComparison.OrdinalIgnoreCase ) || getNumber() != 0f;
			}
		}

		/// the neuron referred to: a Neuron value, or a Text value read as a path from the given neuron
		internal Neuron resolveNeuron( Neuron from )
		{
			if( _type == _cNeuron )
			{
				return _neuron;
			}
			if( _type == _cText && _text.Length > 0 )
			{
				return from.tryGetNeuron( _text );
			}
			return null;
		}
		#endregion

		#region Writing
		public void setNumber( float value )
		{
			setNumber( value, false );
		}

		public void setNumber( float value, bool force )
		{
			bool changed = _type != _cNumber || _number != value;
			if( changed )
			{
				_type = _cNumber;
				_number = value;
				_text = null;
			}
			notify( changed || force );
		}

		public void setText( string value )
		{
			setText( value, false );
		}

		public void setText( string value, bool force )
		{
			value = value ?? System.String.Empty;
			bool changed = _type != _cText || _text != value;
			_type = _cText;
			_text = value;
			notify( changed || force );
		}

		public void setBoolean( bool value )
		{
			setBoolean( value, false );
		}

		public void setBoolean( bool value, bool force )
		{
			bool changed = _type != _cBoolean || _boolean != value;
			_type = _cBoolean;
			_boolean = value;
			notify( changed || force );
		}

		public void setNeuron( Neuron value )
		{
			bool changed = _type != _cNeuron || _neuron != value;
			_type = _cNeuron;
			_neuron = value;
			notify( changed );
		}

		/// takes the other value and its type
		public void copyWithType( Value other )
		{
			switch( other._type )
			{
				case _cNumber:
					setNumber( other._number );
					_text = other._text;
					break;
				case _cBoolean:
					setBoolean( other._boolean );
					break;
				case _cNeuron:
					setNeuron( other._neuron );
					break;
				default:
					setText( other._text );
					break;
			}
		}

		/// takes the other value, read as this value's type
		public void copy( Value other )
		{
			switch( _type )
			{
				case _cNumber:
					setNumber( other.getNumber() );
					break;
				case _cBoolean:
					setBoolean( other.getBoolean() );
					break;
				case _cNeuron:
					if( other._type == _cNeuron )
					{
						setNeuron( other._neuron );
					}
					else
					{
						setText( other.getText() );
					}
					break;
				default:
					setText( other.getText() );
					break;
			}
		}

		private void notify( bool changed )
		{
			if( changed && _owner != null )
			{
				_owner.notifyValueChange( changeType );
			}
		}
		#endregion
	}
}
