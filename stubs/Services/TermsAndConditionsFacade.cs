// Stands in for the terms and conditions page service: showPage opens the page's address (the child named after the
// page) through Application.OpenURL.
using UnityEngine;
using DeepThought;

public class TermsAndConditionsFacade : Neuron
{
	public TermsAndConditionsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<TermsAndConditionsFacade>.Register(this);
	}

	public void showPage(string page)
	{
		Neuron address = tryGetChild(page);
		if (address == null || string.IsNullOrEmpty(address.Text))
		{
			Debug.LogWarning("TermsAndConditionsFacade::showPage - no address for page " + page);
			return;
		}
		Debug.Log("TermsAndConditionsFacade::showPage - " + page + ": " + address.Text);
		Application.OpenURL(address.Text);
	}
}
