// Stand-in for the sign-in service's account facade (the online account and cloud save). The user is never signed in,
// so the game keeps its local progress: a sign-in check answers USER_NOT_SIGNED_IN to the GameUserAccountFacade, and
// SignIn, SaveState, LoadState and RedeemCode answer as a service that is out of reach (a redeem code is refused as
// "not signed in"). ShowUserNotification hands its dialog to the game's ExternalMessageHandler, which shows it as a
// native alert and calls back the answer the player presses; ShowProgressNotification prints the dialog and takes its
// first answer; RateApp does nothing.
using UnityEngine;
using DeepThought;

public class UserAccountFacade : Neuron
{
	public enum RateAppType { ShowOnce }

	public class ProgressInfo
	{
		public string localProgress;
		public string remoteProgress;

		public ProgressInfo(string localProgress, string remoteProgress)
		{
			this.localProgress = localProgress;
			this.remoteProgress = remoteProgress;
		}
	}

	const int _cNotSignedIn = -1000;

	public UserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<UserAccountFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);

		if (messageItem.getName() == "checkSignIn")
		{
			CheckSignIn();
		}
	}

	/// No external sign-in window is ever open, so there is nothing to close.
	public static void EndExternalUIAction()
	{
	}

	public bool isSignedIn { get { return false; } }

	public void CheckSignIn()
	{
		Debug.Log("UserAccountFacade::CheckSignIn - not signed in");
		Answer("USER_NOT_SIGNED_IN");
	}

	public void SignIn()
	{
		Debug.Log("UserAccountFacade::SignIn - the sign-in service cannot be reached");
		Answer("SIGNIN_FAIL");
	}

	public void LoadState()
	{
		Debug.Log("UserAccountFacade::LoadState - the sign-in service cannot be reached");
		Answer("LOAD_STATE_FAIL");
	}

	public void SaveState()
	{
		Debug.Log("UserAccountFacade::SaveState - the sign-in service cannot be reached");
		Answer("SAVE_STATE_FAIL");
	}

	public void RedeemCode(string code)
	{
		Debug.Log("UserAccountFacade::RedeemCode - refused, not signed in: " + code);
		GameUserAccountFacade account = Facades<GameUserAccountFacade>.Instance;
		if (account != null)
		{
			account.OnRedeemCodeComplete(Neuron.generate("<node name=\"redeemCodeResult\"><node name=\"ValidationResult\" value=\"" + _cNotSignedIn + "\"/></node>"));
		}
	}

	public void RateApp(string title, string message, string yes, string no, RateAppType type)
	{
	}

	public void ShowUserNotification(string title, string message, string acceptText, UserNotificationCallback accept, string refuseText, UserNotificationCallback refuse)
	{
		ExternalMessageHandler handler = ExternalMessageHandler.Instance;
		handler.userNotificationCallback_accept.name = Localise(acceptText);
		handler.userNotificationCallback_accept.callback = accept;
		handler.userNotificationCallback_refuse.name = Localise(refuseText);
		handler.userNotificationCallback_refuse.callback = refuse;
		handler.ShowAlert(Localise(title), Localise(message));
	}

	public void ShowProgressNotification(string title, string message, string prompt, UserNotificationCallback local, UserNotificationCallback remote, ProgressInfo info)
	{
		Debug.Log("UserAccountFacade::ShowProgressNotification - [" + Localise(title) + "] " + Localise(message) + " " + Localise(prompt) + " local " + info.localProgress + ", online " + info.remoteProgress + " -> local");
		if (local != null)
		{
			local();
		}
	}

	void Answer(string messageName)
	{
		GameUserAccountFacade account = Facades<GameUserAccountFacade>.Instance;
		if (account != null)
		{
			account.message("<node name=\"" + messageName + "\"/>");
		}
	}

	static string Localise(string key)
	{
		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
		string text = (localisation != null) ? localisation.GetStringOrEmpty(key) : null;
		return string.IsNullOrEmpty(text) ? key : text;
	}
}
