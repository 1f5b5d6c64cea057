/*
 * Passes any incoming OnSignal on as its own signals, sent from this component.
 */
using UnityEngine;

public class SendSignalsOnSignal : MonoBehaviour
{
	public SignalSender signals;

	void OnSignal ()
	{
		signals.SendSignals ( this );
	}
}
