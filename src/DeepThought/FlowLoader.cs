using UnityEngine;
using DeepThought;

/// <summary>
/// Sits on the DeepThought object: builds the front end flow from its data under the root and registers it as the
/// FlowFacade, then enters its start location.
/// </summary>
public class FlowLoader : MonoBehaviour
{
	#region Editor fields
	// Resources path of the flow data (a FlowFacade with its locations, links and start location)
	public string _flowResource = "Flow";
	#endregion

	private FlowFacade _flow;

	public void Initialise()
	{
		NeuronFactoryStore.add<FlowFacade>("FlowFacade");

		TextAsset flowXml = Resources.Load(_flowResource) as TextAsset;
		if (flowXml == null)
		{
			Debug.LogError("FlowLoader::Initialise - no flow data at " + _flowResource);
			return;
		}

		Neuron root = Facades<DeepThoughtRoot>.Instance;
		_flow = (root != null ? root.add(flowXml.text) : Neuron.generate(flowXml.text)) as FlowFacade;
		Facades<FlowFacade>.Register(_flow);
	}

	public void SetStartLocation()
	{
		if (_flow != null)
		{
			_flow.SetStartLocation();
		}
	}
}
