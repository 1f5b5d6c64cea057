/*
 * Registers itself globally on Start and checks each frame whether enough enemies were killed for
 * the next rank, stopping at rank 9. A promotion raises the rank, zeroes the kill count, flags a
 * new rank for the mission, resets allegiance-dependent data and notifies each living player-squad
 * actor. On destroy it unregisters only if still the registered instance, then saves rank data.
 */
using UnityEngine;

public class RankMonitor : MonoBehaviour
{
	private const int _cMaxRank = 9;

	// Use this for initialization
	void Start () 
	{
		GlobalInGameData._pRankMonitor = this;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( GlobalInGameData._pRankPlayerCurrent >= _cMaxRank )
		{
			return;
		}
		
		// At most one promotion happens per frame; if the counters still meet the target on the
		// next frame, another promotion follows.
		if ( GlobalInGameData._pRankEnemiesKilled >= GlobalInGameData._pRankEnemiesToKill )
		{
			OnRankIncreased();
		}
	}

	private void OnRankIncreased()
	{
		GlobalInGameData._pRankPlayerCurrent++;

		GlobalInGameData._pRankEnemiesKilled = 0;
		
		GlobalInGameData._pNewRankThisMission = true;
		
		GlobalInGameData.ResetAllegianceDependantData();
		
		// Tell actors to update rank
		for (int i = 0; i < Actor._pListActors.Count; ++i)
		{
			Actor lActor = Actor._pListActors[ i ];
			if( lActor == null )
			{
				continue;
			}
			
			if ( ! lActor._pIsAlive )
			{
				continue;
			}
			
			if ( !ActorAllegiance.IsUsingPlayerSquad( lActor._pAllegiance ) )
			{
				continue;
			}
			
			lActor.OnRankIncrease();
		}
	}

	public void SaveData()
	{
		if ( GlobalInGameData._pGameDataFacade != null )
		{
			GlobalInGameData._pGameDataFacade.Save( GlobalDefines.GameDefines._cSaveTarget_Rank );
		}
	}

	void OnDestroy()
	{
		if ( GlobalInGameData._pRankMonitor == this )
		{
			GlobalInGameData._pRankMonitor = null;
		}
		
		SaveData();
	}
}
