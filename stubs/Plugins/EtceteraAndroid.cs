// Stand-in for the Prime31 Etcetera Android plugin's native dialogs. An alert is printed and stays on screen until the
// player presses one of its buttons (pressAlertButton, which the start calls); the answer comes back through
// EtceteraAndroidManager.alertButtonClickedEvent with the button's text, as on a device. The progress spinner is printed
// when shown and hidden.
using UnityEngine;

public static class EtceteraAndroid
{
	/// The alert on screen: its title, its message and its buttons; null when none shows.
	public static string alertTitle, alertMessage;
	public static string[] alertButtons;

	public static void showAlert(string title, string message, string positiveButton)
	{
		Show(title, message, positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Show(title, message, positiveButton, negativeButton);
	}

	/// A press on a button of the alert on screen: the alert closes and the button's text is the answer. False when no
	/// alert shows that button.
	public static bool pressAlertButton(string button)
	{
		if (alertButtons == null || System.Array.IndexOf(alertButtons, button) < 0)
		{
			return false;
		}
		alertTitle = alertMessage = null;
		alertButtons = null;
		EtceteraAndroidManager.alertButtonClicked(button);
		return true;
	}

	public static void showProgressDialog(string title, string message)
	{
		Debug.Log("EtceteraAndroid::showProgressDialog - [" + title + "] " + message);
	}

	public static void hideProgressDialog()
	{
		Debug.Log("EtceteraAndroid::hideProgressDialog");
	}

	static void Show(string title, string message, params string[] buttons)
	{
		Debug.Log("EtceteraAndroid::showAlert - [" + title + "] " + message + " [" + string.Join("] [", buttons) + "]");
		alertTitle = title;
		alertMessage = message;
		alertButtons = buttons;
	}
}
