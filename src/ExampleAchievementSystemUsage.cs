/*
 * Demonstrates the achievement system through an immediate-mode GUI. On start it registers as a
 * listener. Every GUI pass draws a button that increments the TestCount stat, shows a label once
 * ClickMonkey evaluates as met, and lists the names of the achievements in the Test category. Of
 * the listener callbacks, only completion does anything: it logs the achievement name.
 */
using UnityEngine;

public class ExampleAchievementSystemUsage : MonoBehaviour, AchievementSystem.IAchievementListener
{
	public ExampleAchievementSystemUsage(){}	
	
	void Start()
	{
		// Registration happens only here, so if the singleton is absent at Start this component
		// never receives notifications.
		if(AchievementSystem.Instance != null)
			AchievementSystem.Instance.RegisterForNotifications(this);
	}
	void OnGUI() 
	{
		if(AchievementSystem.Instance == null)
			return;

        if(GUI.Button(new Rect(0,0,200,64), "Click Me"))
		{
			if(AchievementSystem.Instance.stats.HasStat("TestCount"))
				AchievementSystem.Instance.stats.IncrementStatInteger("TestCount", 1);
		}
		
		if(AchievementSystem.Instance.HasAchievement("ClickMonkey") && AchievementSystem.Instance.EvaluateAchievement("ClickMonkey"))
		{
			GUI.Label(new Rect(0,70,200,64),"You are a click monkey!");	
		}
		
		if(AchievementSystem.Instance.HasCategory("Test"))
		{
			var switches = AchievementSystem.Instance.GetAchievementIndexesInCategory("Test");
			string ulstring = "Category Has " + switches.Length + " achievement(s): ";
			for(int i=0;i<switches.Length;++i)
			{
				ulstring += "'" + AchievementSystem.Instance.achievements[switches[i]].achievementName + "' ";
			}

			GUI.Label(new Rect(220,0,500,64),ulstring);
		}
	}

	
	
	public void OnStatChanged(string statName)
	{
		
	}
	public void OnAchievementChanged(string achievementName, Achievement achi)
	{

	}
	public void OnAchievementCompleted(string achievementName, Achievement achi)
	{
		Debug.Log(achievementName+" has been completed!");
	}
	
	public bool HasGameObject()
	{
		return this.gameObject != null;
	}
}
