/// <summary>
/// The statistics achievements are earned by, each a number with a default from the data; a
/// flag is 1 when true and 0 when false. Any change of value is told to the achievement system.
/// A stat the data does not define is refused with a warning and reads as 0.
/// </summary>
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class AchievementStats
{
	#region Fields
	private AchievementSystem _system;
	private Dictionary<string, float> _defaults = new Dictionary<string, float>();
	private Dictionary<string, float> _values = new Dictionary<string, float>();
	#endregion

	internal AchievementStats(AchievementSystem system)
	{
		_system = system;
	}

	#region Definitions
	internal void AddStat(string name, string defaultValue)
	{
		_defaults[name] = ParseValue(defaultValue);
		_values[name] = _defaults[name];
	}

	internal void SetToDefaults()
	{
		foreach (KeyValuePair<string, float> stat in _defaults)
		{
			_values[stat.Key] = stat.Value;
		}
	}

	/// <summary>
	/// Takes a saved value without telling anyone; unknown names are skipped.
	/// </summary>
	internal void LoadStat(string name, string value)
	{
		if (_values.ContainsKey(name))
		{
			_values[name] = ParseValue(value);
		}
	}

	internal void AppendChangedStats(StringBuilder xml)
	{
		foreach (KeyValuePair<string, float> stat in _values)
		{
			if (stat.Value == _defaults[stat.Key])
			{
				continue;
			}
			xml.Append("<node name=\"").Append(stat.Key).Append("\" value=\"").Append(stat.Value.ToString(CultureInfo.InvariantCulture)).Append("\"/>");
		}
	}

	private static float ParseValue(string text)
	{
		bool flag;
		if (bool.TryParse(text, out flag))
		{
			return flag ? 1 : 0;
		}

		float number;
		float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		return number;
	}
	#endregion

	#region Access
	public bool HasStat(string name)
	{
		return _values.ContainsKey(name);
	}

	public bool GetStatBoolean(string name)
	{
		return GetStat(name) != 0;
	}

	public int GetStatInteger(string name)
	{
		return (int)GetStat(name);
	}

	public float GetStatFloat(string name)
	{
		return GetStat(name);
	}

	public void SetStatBoolean(string name, bool value)
	{
		SetStat(name, value ? 1 : 0);
	}

	public void IncrementStatInteger(string name, int amount)
	{
		SetStat(name, GetStat(name) + amount);
	}

	private float GetStat(string name)
	{
		float value;
		if (name == null || !_values.TryGetValue(name, out value))
		{
			Debug.LogWarning("AchievementStats::GetStat - no stat named " + name);
			return 0;
		}
		return value;
	}

	private void SetStat(string name, float value)
	{
		if (name == null || !_values.ContainsKey(name))
		{
			Debug.LogWarning("AchievementStats::SetStat - no stat named " + name);
			return;
		}
		if (_values[name] == value)
		{
			return;
		}

		_values[name] = value;
		_system.OnStatChanged(name);
	}
	#endregion
}
