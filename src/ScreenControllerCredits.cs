/*
 * Backs the credits screen's legal buttons. Privacy and cookies fetch a localised string by key,
 * log it and pass it to Application.OpenURL, while terms asks the terms-and-conditions facade to
 * show a named page.
 */
using UnityEngine;

public class ScreenControllerCredits : ScreenController
{
	#region Screen Controller Base Function Overloads

	protected override void OnInitialiseInherited()
	{
	}

	protected override void OnScreenActivatedInherited()
	{
	}

	protected override void OnScreenDeactivatedInherited()
	{
	}

	protected override void OnLocationChangeInherited(string[] info)
	{
	}

	protected override void OnUpdateInherited()
	{}

	protected override void OnFindGuiObjects()
	{}

	#endregion

	#region Public Button Delegate Methods

	public void OnPrivacyPressed()
	{
		// Whatever text the key maps to is opened as the URL.
		string URLstring = Facades<LocalisationFacade>.Instance.GetString("CREDITS/PRIVACYURL");
		Debug.Log("Open URL - "+URLstring);
		Application.OpenURL(URLstring);
	}

	public void OnTermsPressed()
	{
		Facades<TermsAndConditionsFacade>.Instance.showPage("termsAndConditions");
	}

	public void OnCookiesPressed()
	{
		string URLstring = Facades<LocalisationFacade>.Instance.GetString("CREDITS/COOKIESURL");
		Debug.Log("Open URL - "+URLstring);
		Application.OpenURL(URLstring);
	}
		

	#endregion


}
