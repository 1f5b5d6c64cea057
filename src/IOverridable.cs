using DeepThought;
/// <summary>
/// An interface for implementing Overriding functionality
/// Deriving objects can be overridden with a node of data
/// </summary>
public interface IOverridable
{
	void Override(Neuron node);
}
