using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class Achievement
{
    public string achievementName;
    public string GetMetaString(string key) { return null; }
}
