/*
 * On each signal, sends a data-driven event built from this object's name and its events list,
 * then forwards the onLoadComplete signals. The event is created under eventRoot on the first
 * signal only. A lookup that fails or throws, or a failed add, leaves the event null, so the next
 * signal tries again.
 */
using UnityEngine;
using DeepThought;

public class SendEventsOnSignal : MonoBehaviour {

	public GUIEd_Event[] events;

	void AddEventsToSystem() {

		try {
			_eventRoot = Facades<DeepThoughtRoot>.Instance.getNeuron ( eventRoot );
		} catch (System.Exception) {
            _eventRoot = null;
        }

		if ( _eventRoot ==null ) 
		{ 
			Debug.LogWarning ( "Could not find event root at : " + eventRoot );
			return; 
		}
		
		string xml = GUIEd_Event.GetEventXml ( name, events );

		_event = _eventRoot.add ( xml, null ) as Synapse;

		if ( _event == null ) 
		{ 
			Debug.LogWarning ( "Could not create event at " + eventRoot + " with following xml string:" );
			Debug.Log ( xml );
			return; 
		}
	}
	
	void OnSignal ()
	{
		if (_event==null) AddEventsToSystem();
		if ( _event == null ) { 
			Debug.LogWarning ( "Could not call event " + name ); 
			return; 
		}
		
		_event.Send ();
		
		onLoadComplete.SendSignals ( this );
	}
	
	Neuron _eventRoot;
	Synapse _event;
	public SignalSender onLoadComplete;
	public string eventRoot = "/events";
}
