using UnityEngine;
using DeepThought;

/// <summary>
/// State service event.
/// </summary>
public delegate void StateServiceEvent( Neuron eData );
