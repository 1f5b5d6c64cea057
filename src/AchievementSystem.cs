using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class AchievementSystem
{
    public interface IAchievementListener
    {
        void OnStatChanged(string statName);
        void OnAchievementChanged(string achievementName, Achievement achi);
        void OnAchievementCompleted(string achievementName, Achievement achi);
        bool HasGameObject();
    }
    public static AchievementSystem Instance { get { return null; } }
    public AchievementStats stats;
    public Achievement[] achievements;
    public void RegisterForNotifications(IAchievementListener listener) { }
    public void UnregisterForNotifications(IAchievementListener listener) { }
    public void SetToDefaults() { }
    public void LoadData() { }
    public void SaveData() { }
    public bool HasCategory(string category) { return false; }
    public int[] GetAchievementIndexesInCategory(string category) { return null; }
    public bool HasAchievement(string name) { return false; }
    public bool EvaluateAchievement(string name) { return false; }
    public bool HasAchievementCompleted(string name) { return false; }
    public Achievement GetAchievement(string name) { return null; }
}
