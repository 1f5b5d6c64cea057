/*
 * Lays explosive mines from the prefab pool at the owner's position. It does so while the brain's
 * move behaviour, read as the Jek14 confrontation movement, reports its dodge state. Drops are
 * spaced by a 3-second timer and also need the ship to be more than a set distance from
 * _lastMinePos.
 */
using UnityEngine;

public class BehaveAttackRangedJek14Boss : BehaveBase
{
    private const float _cFireAngle         = 45.0f;    // won't shoot until facing within this angle of its quarry
    
    private const float _cMineLayGap        = 3.0f;     // layer gap when we are dodging
    private const float _cDistBetweenMinesSqr    = 20.0f;  // total dist between mine lays when actually moving somewhere
    
    private const string _cMinePrefabName   = "ExplosiveMine";
    
    /// <summary>
    /// Starts at zero, so the first qualifying step lays a mine at once.
    /// </summary>
    private float _nextMineTime         = 0.0f;
    private Vector3 _lastMinePos        = Vector3.zero; 

    protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL; } }

    public BehaveAttackRangedJek14Boss()
    {
        _behave = BrainsAndBehaviours.BEHAVIOUR.ATTACK_RANGED_JEK14_BOSS;
    }
    
    public override void InitialiseDataFromXml(ref DeepThought.Neuron _initData)
    {
    }
    
    protected override void OnUpdate() 
    {
    }
    
    protected override void OnFixedUpdate() 
    {
        if (_pOwnerBrain._pMoveBehaviour == null)
        {
			return;
        }
        if (_pOwnerBrain._pMoveBehaviour._pBehaviour != BrainsAndBehaviours.BEHAVIOUR.MOVE_JEK14_STARSHIP_CONFRONTATION)
        {
            return;
        }
        
        BehaveMoveJek14StarShipConfrontation move = (BehaveMoveJek14StarShipConfrontation)_pOwnerBrain._pMoveBehaviour;
        // Only the dodge state lays mines; confront, escape and unset do nothing here.
        switch (move._pStateCurrent)
        {
            case BehaveMoveJek14StarShipConfrontation.STATE.MJSC_DODGE		: UpdateDodge();	break;
        }
    }
    
    private void UpdateDodge()
    {
        // deploy mines
        
        if (Time.time > _nextMineTime)
        {
            // The threshold is already squared, so 20 means a distance of more than about 4.47
            // units.
            if ((_lastMinePos - _pOwnerBrain._pOwnerActor.transform.position).sqrMagnitude > _cDistBetweenMinesSqr)
            {
                // The gap is set only when a mine actually spawns, so at most one mine is laid
                // every 3 seconds.
                _nextMineTime = Time.time + _cMineLayGap;
                                    
                // spawn a new one			
                PrefabPool.Instance.GetObject(_cMinePrefabName, _pOwnerBrain._pOwnerActor.transform.position, Quaternion.identity);
            }
        }
    }
    
    protected override void OnShutdown() 
    {
    }
    
    protected override void OnPause() 
    {
    }
    
    protected override void OnUnPause() 
    {
    }
}
