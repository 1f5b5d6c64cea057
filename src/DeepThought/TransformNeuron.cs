namespace DeepThought
{
	/// A transform held as children position, rotation and scale (factory name "transform"); read through the Neuron members.
	public class TransformNeuron : Neuron
	{
		public TransformNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}
	}
}
