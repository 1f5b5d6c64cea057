/// <summary>
/// One statistic of one player in one category, as PlayerStatistics pairs them: the node holding its value.
/// </summary>
using DeepThought;

public class Statistic
{
	public Neuron valueNueron;

	public Statistic(Neuron definition, string playerName, string categoryName)
	{
	}
}
