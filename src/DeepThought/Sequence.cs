namespace DeepThought
{
	/// A list of synapses sent one after another, in order, when the sequence is sent
	/// (e.g. &lt;sequence name="x"&gt;&lt;node name="0"&gt;&lt;synapse .../&gt;&lt;/node&gt;...&lt;/sequence&gt;).
	public class Sequence : Synapse
	{
		public Sequence( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
		{
		}

		public override void Send()
		{
			sendAll( this );
		}
	}
}
