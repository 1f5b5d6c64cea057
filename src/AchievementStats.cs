using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class AchievementStats
{
    public bool HasStat(string name) { return false; }
    public bool GetStatBoolean(string name) { return false; }
    public void SetStatBoolean(string name, bool value) { }
    public int GetStatInteger(string name) { return 0; }
    public void IncrementStatInteger(string name, int amount) { }
    public float GetStatFloat(string name) { return 0; }
}
