/*
 * Serializes events into an XML sequence string: each event becomes a numbered node holding a
 * synapse element with escaped message and target, plus one attribute per argument.
 */
using UnityEngine;
using System.Text;

[System.Serializable]
public class GUIEd_Event
{
	public string target;
	public string message;
	public GUIEd_EventArg[] arguments;

	// GUIEd_Event need a language specific XML sequence
	public static string GetEventXml(string eventName, GUIEd_Event[] eventList)
	{
		// A null or empty list yields an empty string, not an empty sequence element.
		if(eventList == null || eventList.Length == 0)
			return string.Empty;
		
		StringBuilder sb = new StringBuilder();
		
		sb.AppendFormat("<sequence name=\"{0}\">", eventName);
		
		int iEvent = 0;
		foreach(GUIEd_Event eachEvent in eventList)
		{
			// Node names come from a running counter, so three events give nodes "0", "1", "2".
			sb.AppendFormat("<node name=\"{2}\"><synapse name=\"{0}\" target=\"{1}\"", System.Security.SecurityElement.Escape(eachEvent.message), System.Security.SecurityElement.Escape(eachEvent.target), iEvent++);
			foreach(GUIEd_EventArg arg in eachEvent.arguments)
			{
				// An argument is written only when both its key and value are non-empty.
				if(arg.key != null && arg.key != string.Empty && arg.value != null && arg.value != string.Empty)
					sb.AppendFormat(" {0}=\"{1}\"", arg.key, System.Security.SecurityElement.Escape(arg.value));
			}
			sb.Append("/></node>");
		}
		sb.Append("</sequence>");

		return sb.ToString();
	}
}

[System.Serializable]
public class GUIEd_EventArg
{
	public string key;
	public string value;
}
