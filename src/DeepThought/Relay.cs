namespace DeepThought
{
	/// Passes the messages it is sent (DeepThoughtRoot's tick and lateTick) on to its target, the neuron its
	/// value refers to (SetTarget, or a path as its value text).
	public class Relay : Neuron
	{
		public Relay( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
		{
		}

		public Neuron Reference { get { return NeuronRef; } }

		public void SetTarget( Neuron target )
		{
			NeuronRef = target;
		}

		public void Send( Neuron message )
		{
			Neuron target = Reference;
			if( target != null )
			{
				target.message( message );
			}
		}
	}
}
