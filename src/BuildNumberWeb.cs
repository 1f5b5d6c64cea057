/*
 * Registers the "build_number" tag for a neuron that logs its text in debug builds and hands that
 * text to the host page's SetBuildNumber function.
 */
using DeepThought;
using UnityEngine;

public class BuildNumberWeb : Neuron
{
	public BuildNumberWeb(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		if(Debug.isDebugBuild)
		{
			Debug.Log(getPath() + " " + this.Text);
		}
		
		Application.ExternalCall("SetBuildNumber",this.Text);
	}

	public static void StaticInitialise()
	{	
		NeuronFactoryStore.add<BuildNumberWeb>("build_number");
	}
}
