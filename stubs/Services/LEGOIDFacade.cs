// Stand-in for the sign-in service's configuration facade. It keeps the service endpoint configuration it is handed,
// but the service itself is out of reach: loading the configuration (which the game uses as its internet check)
// answers "not found" at once, so nothing is ever left pending for UpdateInternetRequest.
using UnityEngine;
using DeepThought;

public class LEGOIDFacade : Neuron
{
	public LEGOIDFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<LEGOIDFacade>.Register(this);
	}

	public void SetServiceConfiguration(string config)
	{
		setValue("serviceConfiguration", config);
	}

	public void LoadConfiguration(DeepThoughtBehaviour.ReturnFunction onSuccess, DeepThoughtBehaviour.ReturnFunction onFail)
	{
		Debug.Log("LEGOIDFacade::LoadConfiguration - the sign-in service cannot be reached");
		if (onFail != null)
		{
			onFail();
		}
	}

	/// Requests are answered when they are made, so there is none to poll.
	public void UpdateInternetRequest()
	{
	}
}
