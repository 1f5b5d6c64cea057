using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class TrackingFacade : Neuron
{
    public TrackingFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public static void StaticInitialise() { }
    public void LogCustomMetric(string metric) { }
    public void setMetricData(string key, string value) { }
}
