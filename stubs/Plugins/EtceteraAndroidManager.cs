// Stand-in for the Prime31 Etcetera Android plugin's event manager: the answer to an alert is raised here, with the
// text of the button pressed.
using System;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void alertButtonClicked(string button)
	{
		if (alertButtonClickedEvent != null)
		{
			alertButtonClickedEvent(button);
		}
	}
}
