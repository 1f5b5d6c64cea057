// Stands in for the advertising service: it shows no ads.
using DeepThought;

public class AdFacade : Neuron
{
	public AdFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<AdFacade>.Register(this);
	}

	public static void StaticInitialise()
	{
		NeuronFactoryStore.add<AdFacade>("AdFacade");
	}
}
