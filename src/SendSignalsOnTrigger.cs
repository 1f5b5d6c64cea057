/*
 * Sends its signals whenever a collider on the named layer enters this trigger, and ignores all
 * other layers.
 */
using UnityEngine;

public class SendSignalsOnTrigger : MonoBehaviour
{
	public SignalSender signals;
	public string layer;

	private int _layer;

	void Awake ()
	{
		_layer = LayerMask.NameToLayer ( layer );
	}

	void OnTriggerEnter ( Collider collider )
	{
		if( collider.gameObject.layer != _layer ) return;
		
		signals.SendSignals ( this );
	}
}
