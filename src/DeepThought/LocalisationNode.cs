using DeepThought;

/// <summary>
/// A group of localised strings: its children are the string ids (value = the text) and further groups.
/// </summary>
public class LocalisationNode : Neuron
{
	public LocalisationNode(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	/// The text of the id (a path below this group), empty where the id has no text, null where it is missing.
	public string GetStringOrEmpty(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			return null;
		}
		Neuron text = tryGetNeuron(id);
		return text == null ? null : text.Text;
	}
}
