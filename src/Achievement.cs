/// <summary>
/// One achievement: its name, the category it is listed under, the stat it watches and the goal
/// that stat must reach, whether it is completed, and its metadata (NAME, DESC, ICON ...), all
/// read from its definition node, whose children are the attributes it was written with.
/// </summary>
using System.Collections.Generic;
using System.Globalization;
using DeepThought;

public class Achievement
{
	public string achievementName;

	internal string _category;
	internal string _statName;
	internal float _goal = 1;
	internal bool _completed = false;

	private Dictionary<string, string> _meta = new Dictionary<string, string>();

	internal Achievement(Neuron definition)
	{
		achievementName = definition.getName();

		List<Neuron> entries = new List<Neuron>();
		definition.getChildren(entries);
		foreach (Neuron entry in entries)
		{
			_meta[entry.getName()] = entry.Text;
		}

		_category = GetMetaString("category");
		_statName = GetMetaString("statName");
		if (GetMetaString("goal") != null)
		{
			_goal = float.Parse(GetMetaString("goal"), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The metadata under this key, or null.
	/// </summary>
	public string GetMetaString(string key)
	{
		string value;
		return _meta.TryGetValue(key, out value) ? value : null;
	}
}
