using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

[Serializable]
public class ReceiverItem
{
    public float delay;
    public IEnumerator SendWithDelay(MonoBehaviour sender) { return null; }
    public void SendSignalsImmediate(MonoBehaviour sender) { }
}
