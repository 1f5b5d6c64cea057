/*
 * Base for triggers that ignore units entering or leaving and fire only through TriggerOnEmpty.
 */
using UnityEngine;

public class SpawnEmptyTriggerBase : TriggerBase
{
	void Awake()
	{
		_pEnterableTrigger = false;
	}
	
	void TriggerOnEmpty()
	{
		// we manage gatekeeping ourselves
		if ( DefaultGatekeeper () == true )
		{
			return;
		}
		
		if ( TriggerGatekeeper () == true )
		{
			return;
		}
		
		// Goes through StartTrigger, so the configured delay still applies.
		StartTrigger();
	}

	protected override void OnTrigger ()
	{
		
	}
}
