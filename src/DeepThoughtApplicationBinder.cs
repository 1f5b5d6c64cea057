/*
 * Fills the neuron factory with the class that each XML tag maps to. DeepThoughtBehaviour sends a
 * BindApplicationNeurons message before it parses the root XML, so every tag that XML uses must be
 * registered by then. The static set covers the core, uplink, GUI and config neurons and calls
 * other facades' own registration methods. The instance method adds two application facades on top
 * of that set.
 */
using DeepThought;
using UnityEngine;

public class DeepThoughtApplicationBinder : MonoBehaviour
{
	/// <summary>
	/// Protected virtual, so a derived binder can extend it; an override that skips this base call
	/// loses every registration made in StaticInitialise.
	/// </summary>
	protected virtual void BindApplicationNeurons()
	{	
		StaticInitialise();
		
		if(Debug.isDebugBuild)
			Debug.Log("Base application Neurons added to Neuron Factory");
		
		NeuronFactoryStore.add<LEGOIDFacade>("LEGOIDFacade");
		
		NeuronFactoryStore.add<UserAccountFacade>("UserAccountFacade");
		
		if(Debug.isDebugBuild)
			Debug.Log("SnS Neurons added to Neuron Factory");
	}

	public static void StaticInitialise()
	{
		//Core neurons
		NeuronFactoryStore.add<Neuron>("node");
		// Both "node" and "Neuron" map to the plain Neuron class.
		NeuronFactoryStore.add<Neuron>("Neuron");
		
		NeuronFactoryStore.add<EncryptedNeuron>("EncryptedNeuron");
		
		NeuronFactoryStore.add<DeepThought.TimelineNeuron>("Timeline");
		
		NeuronFactoryStore.add<Synapse>("synapse");
		NeuronFactoryStore.add<Sequence>("sequence");
		NeuronFactoryStore.add<Relay>("relay");
		
		NeuronFactoryStore.add<DeepThoughtRoot>("root");
		NeuronFactoryStore.add<XMLLoader>("xml");
		
		NeuronFactoryStore.add<DtUplink.UplinkFacade>("UplinkFacade");
		NeuronFactoryStore.add<DtUplink.UplinkNeuron>("UplinkNeuron");
		NeuronFactoryStore.add<DtUplink.DistributedServer>("DistributedServer");
		NeuronFactoryStore.add<DtUplink.DistributedClient>("DistributedClient");
		
		NeuronFactoryStore.add<GUILayoutFacade>("GUILayoutFacade");
		NeuronFactoryStore.add<TermsAndConditionsFacade>("TermsAndConditionsFacade");
		NeuronFactoryStore.add<GUIRenderFacade>("GUIRenderFacade");
		
		NeuronFactoryStore.add<LUFConfig>("config");
		
		NeuronFactoryStore.add<VectorNeuron>("vector4");
		
		NeuronFactoryStore.add<TransformNeuron>("transform");
		
		//Build
		BuildNumberWeb.StaticInitialise();
		
		//Language
		LocalisationFacade.StaticInitialise(null);
		
		//GUI
		GUILayoutFacade.StaticInitialise();
		GUIRenderFacade.StaticInitialise();
		
		//SaveData
		SaveDataFacade.StaticInitialise();
		
		//Tracking
		TrackingFacade.StaticInitialise();
		
		//Advertising
		AdFacade.StaticInitialise();
	}
}
