namespace DeepThought
{
	/// A vector held as children x, y, z and w (factory name "vector4"); read through the Neuron members.
	public class VectorNeuron : Neuron
	{
		public VectorNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}
	}
}
