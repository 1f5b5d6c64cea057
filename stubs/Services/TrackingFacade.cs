// Stands in for the analytics service: no data leaves the device; each custom metric is written to the log with the
// metric data set so far.
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class TrackingFacade : Neuron
{
	private Dictionary<string, string> _metricData = new Dictionary<string, string>();

	public TrackingFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<TrackingFacade>.Register(this);
	}

	public static void StaticInitialise()
	{
		NeuronFactoryStore.add<TrackingFacade>("TrackingFacade");
	}

	public void LogCustomMetric(string metric)
	{
		List<string> data = new List<string>();
		foreach (KeyValuePair<string, string> pair in _metricData)
		{
			data.Add(pair.Key + "=" + pair.Value);
		}
		Debug.Log("TrackingFacade::LogCustomMetric - " + metric + " {" + string.Join(", ", data.ToArray()) + "}");
	}

	public void setMetricData(string key, string value)
	{
		_metricData[key] = value;
	}
}
