// Stand-in for the Prime31 Etcetera Android plugin's native dialogs. An alert is printed and answered with its first
// button, which comes back through EtceteraAndroidManager.alertButtonClickedEvent as on a device; the progress
// spinner is printed when shown and hidden.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("EtceteraAndroid::showAlert - [" + title + "] " + message + " [" + positiveButton + "] -> " + positiveButton);
		EtceteraAndroidManager.alertButtonClicked(positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Debug.Log("EtceteraAndroid::showAlert - [" + title + "] " + message + " [" + positiveButton + "] [" + negativeButton + "] -> " + positiveButton);
		EtceteraAndroidManager.alertButtonClicked(positiveButton);
	}

	public static void showProgressDialog(string title, string message)
	{
		Debug.Log("EtceteraAndroid::showProgressDialog - [" + title + "] " + message);
	}

	public static void hideProgressDialog()
	{
		Debug.Log("EtceteraAndroid::hideProgressDialog");
	}
}
