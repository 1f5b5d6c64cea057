using DeepThought;
using System.Linq;   
/// <summary>
/// An interface for implementing Merging functionality
/// Deriving objects should be able to call merge on eachother
/// Note that to implement Mergability, a node should override the type parameter in the Merge function to create a
/// serialization profile that can accept data from another profile.  Profiles of different Types should override Merge
/// to create methodology for merging the profiles.
/// </summary>
public interface IMergable
{
	void Merge(Neuron node);
}
