/*
 * When fired, tells every assigned, non-null spawn controller to stop spawning.
 */
using UnityEngine;

public class SpawnStopper : TriggerBase 
{
	public SpawnController[] spawners;
	
	protected override void OnTrigger()
	{
		for ( int i = 0; i < spawners.Length ; i++ )
		{
			if( spawners[i] != null )
			{
				spawners[i].StopSpawning();
			}
		}
	}
	
	protected override bool TriggerGatekeeper ()
	{
		// An unassigned array blocks all enter and exit handling.
		return spawners == null;
	}
}
