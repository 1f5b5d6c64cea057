/*
 * A Neuron subclass that adds nothing and is built exactly like Neuron.
 */
namespace DeepThought
{
	public class NeuronEx : Neuron
	{
		/// <summary>
		/// This public (Neuron, CreationParameters) signature is the one NeuronFactoryStore.add
		/// looks up.
		/// </summary>
		public NeuronEx(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}
	}
}
