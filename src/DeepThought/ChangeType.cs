/*
 * Integer codes for kinds of neuron change: its creation, or a change of its type, text, number,
 * boolean or neuron.
 */
namespace DeepThought
{
	public static class ChangeType
	{
		public const int NEURON_CREATED = 0;
		public const int NEURON_TYPE_CHANGED = 2;
		public const int NEURON_TEXT_CHANGED = 3;
		public const int NEURON_NUMBER_CHANGED = 4;
		public const int NEURON_BOOLEAN_CHANGED = 5;
		public const int NEURON_NEURON_CHANGED = 6;
	}
}
