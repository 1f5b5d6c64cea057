using System.Collections.Generic;
using UnityEngine;
using DeepThought;

/// <summary>
/// The front end flow graph: the game's locations, the links between them and where the player is.
/// Children: "locations" (one node per location), "links" (one node per link, its value the target location)
/// and "start" (the start location). Each change of location sends "onLocationChange" with children
/// previousLocation, currentLocation and link to the location change targets (the GUI layout).
/// </summary>
public class FlowFacade : Neuron
{
	#region Constants
	const string _cLocations = "locations";
	const string _cLinks = "links";
	const string _cStart = "start";
	const string _cLocationChange = "onLocationChange";
	#endregion

	#region Members
	private string _currentLocation;
	private string _previousLocation;
	// locations to go back to, the latest last
	private List<string> _history = new List<string>();
	private List<Neuron> _targets = new List<Neuron>();
	#endregion

	public FlowFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	#region Public
	public string CurrentLocation { get { return _currentLocation; } }
	public string PreviousLocation { get { return _previousLocation; } }

	public void AddLocationChangeTarget(Neuron target)
	{
		if (target == null)
		{
			Debug.LogWarning("FlowFacade::AddLocationChangeTarget - no target given");
			return;
		}
		if (!_targets.Contains(target))
		{
			_targets.Add(target);
		}
	}

	/// Enters the start location, forgetting where the player has been.
	public void SetStartLocation()
	{
		_history.Clear();
		ChangeLocation(getText(_cStart), string.Empty);
	}

	public void FollowLink(string linkName)
	{
		Neuron link = tryGetNeuron(_cLinks + "/" + linkName);
		if (link == null || !IsLocation(link.Text))
		{
			Debug.LogWarning("FlowFacade::FollowLink - no link to a location named " + linkName + ", staying at " + _currentLocation);
			return;
		}
		string location = link.Text;

		// Coming back round to a location already passed cuts the loop out of the way back
		int index = _history.IndexOf(location);
		if (index >= 0)
		{
			_history.RemoveRange(index, _history.Count - index);
		}
		else if (_currentLocation != null && _currentLocation != location)
		{
			_history.Add(_currentLocation);
		}
		ChangeLocation(location, linkName);
	}

	/// Returns to the location the player came from; the param is passed on as the link of the change.
	public void GoBack(string param)
	{
		if (_history.Count == 0)
		{
			Debug.LogWarning("FlowFacade::GoBack - nowhere to go back to from " + _currentLocation);
			return;
		}
		string location = _history[_history.Count - 1];
		_history.RemoveAt(_history.Count - 1);
		ChangeLocation(location, param);
	}
	#endregion

	#region Implementation
	private bool IsLocation(string location)
	{
		return !string.IsNullOrEmpty(location) && tryGetNeuron(_cLocations + "/" + location) != null;
	}

	private void ChangeLocation(string location, string link)
	{
		if (!IsLocation(location))
		{
			Debug.LogWarning("FlowFacade::ChangeLocation - no location named " + location);
			return;
		}
		_previousLocation = _currentLocation;
		_currentLocation = location;
		Debug.Log("FlowFacade::ChangeLocation - from " + _previousLocation + " to " + location + " via link " + link);

		Neuron message = _cLocationChange.CreateMessage();
		message.addChild("previousLocation", _previousLocation ?? string.Empty);
		message.addChild("currentLocation", location);
		message.addChild("link", link ?? string.Empty);
		foreach (Neuron target in _targets.ToArray())
		{
			target.message(message);
		}
		message.Dispose();
	}
	#endregion
}
