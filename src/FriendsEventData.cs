using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class FriendsEventData : IEventData
{
    public string ErrorText { get; set; }
    public string ResponseText { get; set; }
    public void setVal(string key, string obj) { }
    public string getVal(string key) { return null; }
    public int getValAsInt(string key) { return 0; }
    public Dictionary<string, string> Data { get; set; }
}
