using DeepThought;
/// <summary>
/// Load complete - can pass additional information to the delegate via the Neuron object
/// </summary>
public delegate void OnXMLLoadComplete( Neuron parameter, string xml );
