using UnityEngine;

namespace DeepThought
{
	/// A message waiting to be sent: Send() delivers a message named after the synapse, carrying its value and
	/// its children (all but "target") as arguments, to the neuron at its "target" path (absolute from the root
	/// or relative to the synapse), e.g. &lt;synapse name="onQuit" target="/events" screen="Main"/&gt;.
	public class Synapse : Neuron
	{
		const string _cTargetName = "target";

		public Synapse( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
		{
		}

		public virtual void Send()
		{
			Neuron targetNode = tryGetChild( _cTargetName );
			Neuron target = ( targetNode == null || targetNode.Value == null ) ? null : targetNode.Value.resolveNeuron( this );
			if( target == null )
			{
				Debug.LogWarning( "Synapse::Send - no target for " + getPath() );
				return;
			}

			Neuron messageItem = getName().CreateMessage();
			if( Value != null )
			{
				messageItem.getValue( true ).copyWithType( Value );
			}
			foreach( Neuron argument in this )
			{
				if( argument.getName() != _cTargetName )
				{
					messageItem.add( argument.serialize( SerializationFormatting.Compact ) );
				}
			}
			target.message( messageItem );
		}

		/// sends each synapse found under node, in order (not looking inside a synapse)
		internal static void sendAll( Neuron node )
		{
			foreach( Neuron child in node )
			{
				if( child is Synapse )
				{
					( (Synapse)child ).Send();
				}
				else
				{
					sendAll( child );
				}
			}
		}
	}
}
