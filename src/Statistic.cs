/// <summary>
/// One statistic of one player in one category, as PlayerStatistics pairs them: the statistic's
/// name from its definition, the player's and category's names, and the node holding its value.
/// </summary>
using DeepThought;

public class Statistic
{
	public string statisticName;
	public string playerName;
	public string categoryName;
	public Neuron valueNueron;

	public Statistic(Neuron definition, string playerName, string categoryName)
	{
		this.statisticName = definition.getName();
		this.playerName = playerName;
		this.categoryName = categoryName;
	}
}
