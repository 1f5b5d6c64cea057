using DeepThought;
using UnityEngine;
using System.Collections.Generic;

public sealed class DeepThoughtRoot : NeuronEx
{
	const string RELAY_STRING = "relay";
	
	private DeepThoughtBehaviour _deepThoughtBehaviour;
	
	private Neuron tickMessage;
	private Neuron lateTickMessage;
	
	private Neuron tickRelayList;
	private Neuron lateTickRelayList;
	
	private bool initialised = false;

    public bool LocalisationLoaded = false;
	
	private List<Neuron> _tickRelays = new List<Neuron>();
	private List<Neuron> _lateTickRelays = new List<Neuron>();
	
	public DeepThoughtRoot(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}
	
	public DeepThoughtBehaviour DeepThought
	{
		get 
		{
			return _deepThoughtBehaviour;
		}
	}
	
	/// gets the relay list that DTRoot loops through
	/// recommended to make child nodes that then have their own relay lists for efficient updates
	public Neuron GetTickRelayList()
	{
		return tickRelayList;
	}
	
	/// gets the late tick relay list
	/// loops through
	public Neuron GetLateTickRelayList()
	{
		return lateTickRelayList;
	}
	
	/// called from unity to start the deep thought lifecycle
	/// sets up the DT side
	/// init's the hierarchy
	public void Initialise(DeepThoughtBehaviour deepThoughtBehaviour)
	{
		Debug.Log("DeepThoughRoot Initialise - START");
		
		_deepThoughtBehaviour = deepThoughtBehaviour;
		
		// creates a tickMessage neuron
		tickMessage = TICK_STRING.CreateMessage();
		//gets update relay list
		tickRelayList = tryGetChild(TICK_STRING);
		
		Debug.Log("DeepThoughRoot Initialise - TICK MADE");
		
		// creates a late_tick neuron
		lateTickMessage = "lateTick".CreateMessage();
		// gets the late relay list
		lateTickRelayList = tryGetChild("lateTick");
		
		Debug.Log("DeepThoughRoot Initialise - LATE TICK MADE");
		
		// register this root instance so we can access it through the facade - DT will treat this as a Singleton
		Facades<DeepThoughtRoot>.Register(this);

		Debug.Log("DeepThoughRoot Initialise - REGISTERED");
		
		// sends an initialise message cascade down hierarchy, after that it's all Update & Late Update
		message(INITIALISE_STRING.CreateMessage(DOWN_STRING));

		Debug.Log("DeepThoughRoot Initialise - INIT MSG MADE");

		initialised = true;
		Debug.Log("DeepThoughRoot Initialise - FINISH");
	}
	
	/// tells all nodes in Updates relay list to update (Dynamic Time-Step)
	/// this will cascade up/down the DT Neuron tree
	public void Update()
	{
		if (!initialised) 
		{
			return;
		}

		if (tickRelayList == null)
		{
			Debug.LogWarning("tick relay root is null. Many things rely on tick.");
			return;
		}
		
		// tell everything to update via relays
		// lists are constructed from XML ordering
		// xml order can be modified in the editor
		SendRelays(tickRelayList, tickMessage);
	}
	
	/// tells all nodes in Late Updates relay list to update
	/// this will cascade up/down the DT Neuron tree
	public void LateUpdate()
	{
		if (!initialised) 
		{
			return;
		}
		
		// tell everything to update via relays
		// lists are constructed from XML ordering
		// xml order can be modified in the editor
		SendRelays(lateTickRelayList, lateTickMessage);
	}

	private void SendRelays(Neuron relayRoot, Neuron message)
	{
		if (relayRoot == null) 
		{
			return;
		}
		
		List<Neuron> relays = relayRoot == lateTickRelayList ? _lateTickRelays : _tickRelays;
		
		//check cache and refresh
		if (relays.Count != relayRoot.numChildren) 
		{
			relays.Clear();
			relayRoot.getChildren(RELAY_STRING, relays);
		}
		
		Relay relay = null;
		Neuron reference = null;
		
		// processes children and removes any without a reference or a reference that's not alive (i.e. destroyed)
		for (int i=relays.Count-1; i>=0; --i) 
		{
			relay = (Relay)relays[i];
			reference = relay.Reference;
			
			// kill all relays that have no assigned reference
			if(reference == null ||!reference.Alive)
			{
				relay.kill();				
				relay.Dispose();
				
				continue;
			}
		 
			// To avoid calls to update for neurons that have not been enabled/disabled
			Neuron child = relay.Reference.tryGetChild(ENABLED_STRING);
			
			if(child != null && !child.getValue().getBoolean())
			{
				// node is not ENABLED: ignore this tick
				continue;
			}
			
			relay.Send(message);
		}
	}

	/// tells all nodes with Graphics theyre okay to drawcall
	public void PostRender()
	{
	}

	/// tells all nodes with Graphics theyre okay to drawcall
	public void GUIRepaint()
	{
	}

	/// tells all nodes with Graphics theyre okay to drawcall
	public void GUIEvent()
	{
	}

	/// tells all nodes with Debug theyre okay to DrawGizmo functions on awake within the editor
	/// This is called many times a loop: http://unity3d.com/support/documentation/ScriptReference/MonoBehaviour.OnDrawGizmos.html
	public void DrawGizmos()
	{
	}
	
}
