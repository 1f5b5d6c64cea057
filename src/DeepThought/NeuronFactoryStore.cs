using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DeepThought
{
	/// The XML vocabulary: maps an element name to the Neuron class built for it through its
	/// (Neuron parent, CreationParameters) constructor. A name added again keeps the last class.
	public static class NeuronFactoryStore
	{
		static readonly Type[] _cConstructorArguments = { typeof( Neuron ), typeof( CreationParameters ) };
		static Dictionary<string, ConstructorInfo> _constructors = new Dictionary<string, ConstructorInfo>();

		public static void add<T>( string typeName ) where T : Neuron
		{
			_constructors[ typeName ] = typeof( T ).GetConstructor( _cConstructorArguments );
		}

		public static void getNames( List<string> names )
		{
			names.AddRange( _constructors.Keys );
		}

		/// builds the class registered under parameters.type (a plain Neuron for an unknown name or in cheapMode)
		internal static Neuron create( Neuron parent, CreationParameters parameters )
		{
			ConstructorInfo constructor = null;
			if( !Neuron.cheapMode && !_constructors.TryGetValue( parameters.type, out constructor ) && !parameters.nodesAsNames
				&& parameters.type != "node" && parameters.type != Neuron.NEURON_STRING )
			{
				Debug.LogWarning( "NeuronFactoryStore::create - no class registered for '" + parameters.type + "', making a plain neuron" );
			}
			if( constructor == null )
			{
				return new Neuron( parent, parameters );
			}
			try
			{
				return (Neuron)constructor.Invoke( new object[] { parent, parameters } );
			}
			catch( TargetInvocationException e )
			{
				ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
				throw;
			}
		}
	}
}
