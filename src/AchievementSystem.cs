/// <summary>
/// The game's achievements and the statistics they are earned by, built in the DeepThought tree
/// from the AchievementSystem element of the root XML. Its "stats" children name each stat and
/// give its default value (true or false for a flag, a number otherwise); its "achievements"
/// children name each achievement with its category, the stat it watches, the goal that stat must
/// reach (default true) and metadata such as NAME, DESC and ICON. A stat that changes is told to
/// the listeners and completes every achievement whose goal it now meets; a completion is told
/// to the listeners and to GlobalInGameData. Stats and completions are kept in the save data under
/// the "statistics" section.
/// </summary>
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DeepThought;

public class AchievementSystem : Neuron
{
	public interface IAchievementListener
	{
		void OnStatChanged(string statName);
		void OnAchievementChanged(string achievementName, Achievement achi);
		void OnAchievementCompleted(string achievementName, Achievement achi);
		bool HasGameObject();
	}

	#region Fields
	private static AchievementSystem _instance = null;

	public AchievementStats stats;
	public Achievement[] achievements;

	private Dictionary<string, int> _achievementIndexes = new Dictionary<string, int>();
	private List<IAchievementListener> _listeners = new List<IAchievementListener>();
	#endregion

	public static AchievementSystem Instance { get { return _instance; } }

	public AchievementSystem(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		List<Neuron> definitions = new List<Neuron>();

		stats = new AchievementStats(this);
		Neuron statsNode = tryGetChild("stats");
		if (statsNode != null)
		{
			statsNode.getChildren(definitions);
		}
		foreach (Neuron definition in definitions)
		{
			stats.AddStat(definition.getName(), definition.Text);
		}

		definitions.Clear();
		Neuron achievementsNode = tryGetChild("achievements");
		if (achievementsNode != null)
		{
			achievementsNode.getChildren(definitions);
		}
		achievements = new Achievement[definitions.Count];
		for (int i = 0; i < definitions.Count; i++)
		{
			achievements[i] = new Achievement(definitions[i]);
			_achievementIndexes[achievements[i].achievementName] = i;
		}

		_instance = this;
		Debug.Log("AchievementSystem::AchievementSystem - " + achievements.Length + " achievements loaded");
	}

	#region Listeners
	public void RegisterForNotifications(IAchievementListener listener)
	{
		if (!_listeners.Contains(listener))
		{
			_listeners.Add(listener);
		}
	}

	public void UnregisterForNotifications(IAchievementListener listener)
	{
		_listeners.Remove(listener);
	}

	/// <summary>
	/// The listeners still in the game; those whose object is gone are dropped.
	/// </summary>
	private List<IAchievementListener> GetListeners()
	{
		_listeners.RemoveAll(listener => !listener.HasGameObject());
		return new List<IAchievementListener>(_listeners);
	}

	/// <summary>
	/// Called by the stats when one changes value.
	/// </summary>
	internal void OnStatChanged(string statName)
	{
		foreach (IAchievementListener listener in GetListeners())
		{
			listener.OnStatChanged(statName);
		}

		foreach (Achievement achi in achievements)
		{
			if (achi._completed || achi._statName != statName)
			{
				continue;
			}

			if (EvaluateAchievement(achi.achievementName))
			{
				achi._completed = true;
				Debug.Log("AchievementSystem::OnStatChanged - achievement completed: " + achi.achievementName);
				GlobalInGameData.OnAchiemventCompleted(achi.achievementName);
				foreach (IAchievementListener listener in GetListeners())
				{
					listener.OnAchievementCompleted(achi.achievementName, achi);
				}
			}
			else
			{
				foreach (IAchievementListener listener in GetListeners())
				{
					listener.OnAchievementChanged(achi.achievementName, achi);
				}
			}
		}
	}
	#endregion

	#region Achievements
	public bool HasCategory(string category)
	{
		foreach (Achievement achi in achievements)
		{
			if (achi._category == category)
			{
				return true;
			}
		}
		return false;
	}

	public int[] GetAchievementIndexesInCategory(string category)
	{
		List<int> indexes = new List<int>();
		for (int i = 0; i < achievements.Length; i++)
		{
			if (achievements[i]._category == category)
			{
				indexes.Add(i);
			}
		}
		return indexes.ToArray();
	}

	public bool HasAchievement(string name)
	{
		return _achievementIndexes.ContainsKey(name);
	}

	/// <summary>
	/// Whether the achievement's stat meets its goal now.
	/// </summary>
	public bool EvaluateAchievement(string name)
	{
		Achievement achi = GetAchievement(name);
		if (achi == null)
		{
			return false;
		}

		return stats.GetStatFloat(achi._statName) >= achi._goal;
	}

	public bool HasAchievementCompleted(string name)
	{
		Achievement achi = GetAchievement(name);
		return achi != null && achi._completed;
	}

	public Achievement GetAchievement(string name)
	{
		int index;
		if (name == null || !_achievementIndexes.TryGetValue(name, out index))
		{
			Debug.LogWarning("AchievementSystem::GetAchievement - no achievement named " + name);
			return null;
		}
		return achievements[index];
	}
	#endregion

	#region Save data
	public void SetToDefaults()
	{
		stats.SetToDefaults();
		foreach (Achievement achi in achievements)
		{
			achi._completed = false;
		}
	}

	/// <summary>
	/// Reads the stats and completions kept in the save data; an achievement whose stat already
	/// meets its goal counts as completed.
	/// </summary>
	public void LoadData()
	{
		string saved = SaveDataFacade.GetLocalSaveData(SaveDataFacade.LOCAL_KEY, GlobalDefines.GameDefines._cSaveTarget_Statistics);
		if (!string.IsNullOrEmpty(saved))
		{
			Neuron data = Neuron.generate(saved);
			List<Neuron> entries = new List<Neuron>();

			Neuron savedStats = data.tryGetChild("stats");
			if (savedStats != null)
			{
				savedStats.getChildren(entries);
			}
			foreach (Neuron entry in entries)
			{
				stats.LoadStat(entry.getName(), entry.Text);
			}

			entries.Clear();
			Neuron savedAchievements = data.tryGetChild("completed");
			if (savedAchievements != null)
			{
				savedAchievements.getChildren(entries);
			}
			foreach (Neuron entry in entries)
			{
				if (_achievementIndexes.ContainsKey(entry.getName()))
				{
					achievements[_achievementIndexes[entry.getName()]]._completed = true;
				}
			}
		}

		foreach (Achievement achi in achievements)
		{
			achi._completed |= EvaluateAchievement(achi.achievementName);
		}
	}

	/// <summary>
	/// Keeps the stats that differ from their defaults and the completed achievements.
	/// </summary>
	public void SaveData()
	{
		StringBuilder xml = new StringBuilder();
		xml.Append("<node name=\"").Append(GlobalDefines.GameDefines._cSaveTarget_Statistics).Append("\"><node name=\"stats\">");
		stats.AppendChangedStats(xml);
		xml.Append("</node><node name=\"completed\">");
		foreach (Achievement achi in achievements)
		{
			if (achi._completed)
			{
				xml.Append("<node name=\"").Append(achi.achievementName).Append("\" value=\"true\"/>");
			}
		}
		xml.Append("</node></node>");

		SaveDataFacade.SetLocalSaveData(SaveDataFacade.LOCAL_KEY, GlobalDefines.GameDefines._cSaveTarget_Statistics, xml.ToString());
	}
	#endregion
}
