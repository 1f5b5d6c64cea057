using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One receiver of a SignalSender: the object to call, the method to call on it and how long to wait first.
/// The method is called by Unity SendMessage with the sender, which reaches handlers that take the sender (such
/// as OnCodeButtonPressed(GUIEd_Object), which switches on the pressed element) and handlers that take nothing.
/// </summary>
[Serializable]
public class ReceiverItem
{
	#region Members
	public GameObject receiver;
	public string action = "OnSignal";
	public float delay;
	#endregion

	#region Implementation
	public IEnumerator SendWithDelay(MonoBehaviour sender)
	{
		yield return new WaitForSeconds(delay);
		SendSignalsImmediate(sender);
	}

	public void SendSignalsImmediate(MonoBehaviour sender)
	{
		if (receiver == null)
		{
			Debug.LogWarning("ReceiverItem::SendSignalsImmediate - no receiver of signal \"" + action + "\" from " + (sender != null ? sender.name : "null"));
			return;
		}
		receiver.SendMessage(action, sender);
	}
	#endregion
}
