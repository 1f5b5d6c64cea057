/*
 * Starts the assigned spawn controllers, but only when the unit firing the trigger is of the
 * chosen character type.
 */
using UnityEngine;

public class SpawnTriggerSpecificCharacter : TriggerBase 
{
	public SpawnController[] spawners;
	public GlobalDefines.CHARACTER triggerableCharacter;

	protected override void OnTrigger()
	{
		for ( int i = 0; i < spawners.Length ; i++ )
		{
			if( spawners[i] != null )
			{
				spawners[i].BeginSpawning();
			}
		}
	}
	
	protected override bool TriggerGatekeeper ()
	{
		Character lastCharacter = GetLastCharacter();
		
		// A null character passes the type check, which leaves the array test to decide.
		if ( lastCharacter != null && 
		     lastCharacter._pOwnerActor._pCharacterType != triggerableCharacter )
		{
			return true;
		}

		return spawners == null;
	}
}
