using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One receiver of a SignalSender: the object to call, the method to call on it and how long to wait first.
/// The method is called by Unity SendMessage, with the sender passed in when the method takes it (handlers such
/// as OnCodeButtonPressed(GUIEd_Object) switch on the pressed element), and with no argument otherwise.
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

		if (sender != null && HandlerTakes(sender.GetType()))
		{
			receiver.SendMessage(action, sender, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage(action, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// True when a component on the receiver has a method named action with one parameter the sender fits.
	private bool HandlerTakes(Type senderType)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (MonoBehaviour behaviour in receiver.transform.GetComponents<MonoBehaviour>())
		{
			for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(flags))
				{
					if (method.Name != action)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(senderType))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	#endregion
}
