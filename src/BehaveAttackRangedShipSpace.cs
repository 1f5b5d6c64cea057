/*
 * Requests a ranged attack on every physics step while SquadAi reports any member partly visible,
 * with no aiming, angle or line-of-fire check; neutral owners never update.
 */
using UnityEngine;

public class BehaveAttackRangedShipSpace : BehaveBase
{
    protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL; } }
    
    public BehaveAttackRangedShipSpace()
    {
        _behave = BrainsAndBehaviours.BEHAVIOUR.ATTACK_SHIP_SPACE;
    }
    
    public override void InitialiseDataFromXml(ref DeepThought.Neuron _initData)
    {
    }
    
    protected override void OnUpdate() 
    {
    }
    
    protected override void OnFixedUpdate() 
    {
        // A missing brain skips the request for that step.
        if (_pOwnerBrain != null && SquadAi._pInstance._pAnyMembersVisiblePart)
        {
			_pOwnerBrain.RequestAttackRanged();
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
