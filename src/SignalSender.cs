/*
 * Delivers to each receiver at once, or through a coroutine when it has a delay. With onlyOnce,
 * every call after the first does nothing.
 */
using UnityEngine;

[System.Serializable]
public class SignalSender
{
	public bool onlyOnce;
	public ReceiverItem[] receivers;

	private bool hasFired;

	public void SendSignals( MonoBehaviour sender )
	{
		if( receivers == null ) return;

		if(!hasFired || !onlyOnce)
		{
			for( int i=0; i<receivers.Length; ++i )
			{
				if( receivers[i].delay != 0f )
				{
					// The coroutine runs on the sender, so deactivating or destroying the sender
					// stops delayed sends that are still waiting.
					sender.StartCoroutine( receivers[i].SendWithDelay ( sender ) );
				}
				else
				{
					receivers[i].SendSignalsImmediate( sender );
				}
			}
			hasFired = true;
		}
	}
}
