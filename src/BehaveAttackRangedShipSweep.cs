/*
 * Fires in one of two modes. For AI-squad ships in the up-scrolling shooter, OnUpdate requests an
 * attack whenever the ship is partly in camera view, and OnFixedUpdate stands aside. Otherwise
 * OnFixedUpdate fires when a valid target is within 45 degrees of the look direction. The target
 * must also be fully on screen or a dummy, or the owner must side with the player.
 */
using UnityEngine;

public class BehaveAttackRangedShipSweep : BehaveBase
{
    private const float _cFireAngle                     = 45.0f;

    private Vector3 _dummyDir1;
    private Vector3 _dummyDir2;

    protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL; } }

    public BehaveAttackRangedShipSweep()
    {
        _behave	= BrainsAndBehaviours.BEHAVIOUR.ATTACK_RANGED_STARSHIP_SWEEP;
    }
    
    public override void InitialiseDataFromXml(ref DeepThought.Neuron _initData)
    {
    }
    
    protected override void OnUpdate() 
    {
        // Player-side owners with a valid target also move their look-at point onto that target
        // every frame.
        if (_ownerAllegiance == ActorAllegiance._pPlayerAllegiance && _pOwnerBrain._pHasTargetValid)
        {
			_pOwnerBrain._pOwnerActor._pLookAtPos = _pOwnerBrain._pTargetInfo._positionTarget;
        }

        if (ActorAllegiance.IsUsingAiSquad(_pOwnerBrain._pAllegiance) && GlobalInGameData._pUpScrollingShooter && _pOwnerBrain._pOwnerActor != null && _pOwnerBrain._pOwnerActor._pIsInCameraViewPart)
        {
            _pOwnerBrain.RequestAttackRanged();
        }
    }
    
    protected override void OnFixedUpdate() 
    {
        // turret based shooting is handled in OnUpdate
        if (ActorAllegiance.IsUsingAiSquad(_pOwnerBrain._pAllegiance) && GlobalInGameData._pUpScrollingShooter && _pOwnerBrain._pOwnerActor != null)
        {
            // This is the same test as in OnUpdate minus the camera check, so a turret ship that
            // is off screen holds fire rather than falling back to directional shooting.
            return;
        }
		
		// single direction shooting
        if (_pOwnerBrain._pHasTargetValid)
        {
            _dummyDir1	= _pOwnerBrain._pTargetInfo._dirToTarget;
            _dummyDir1.y= 0.0f;
            _dummyDir1.Normalize();
            
            _dummyDir2 = _pOwnerBrain._pOurLookDir;
            _dummyDir2.y= 0.0f;
            _dummyDir2.Normalize();
            
            // The angle uses the raw 3D directions, so any vertical offset counts toward the 45
            // degrees.
            if (Vector3.Angle(_pOwnerBrain._pTargetInfo._dirToTarget, _pOwnerBrain._pOurLookDir) <= _cFireAngle)
            {
                if (_pOwnerBrain._pTargetInfo._fullyOnScreen || _pOwnerBrain._pTargetInfo._dummyTarget ||
                    _pOwnerBrain._pAllegiance == ActorAllegiance._pPlayerAllegiance)
                {
                    _pOwnerBrain.RequestAttackRanged();
                }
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
