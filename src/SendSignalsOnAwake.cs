/*
 * Fires the configured signals from Awake, with this component as sender.
 */
using UnityEngine;

/// <summary>
/// Send signals on Awake.
/// </summary>
public class SendSignalsOnAwake : MonoBehaviour
{
	void Awake ()
	{
		signals.SendSignals ( this );
	}
	
	public SignalSender signals;
}
