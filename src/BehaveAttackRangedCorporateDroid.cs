/*
 * Requests a ranged attack on each physics step when three things hold. The owner's valid target
 * must be within 30 degrees of its heading. The target must be fully on screen or a dummy, or the
 * owner must be on the player's side. Outside up-scrolling shooter mode, a raycast toward the
 * target must also not first hit a blocking layer.
 */
using UnityEngine;

public class BehaveAttackRangedCorporateDroid : BehaveBase
{
    private const float _cFireAngle = 30.0f;		// won't shoot until facing within this angle of its quarry

    private int _mask;
    private Ray _ray;
    private Vector3 _dummyDir1;
    private Vector3 _dummyDir2;
    private RaycastHit _hitInfo = default(RaycastHit);

    protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL; } }

    public BehaveAttackRangedCorporateDroid()
    {
        _behave	= BrainsAndBehaviours.BEHAVIOUR.ATTACK_RANGED_CORPORATE_DROID;
    }
    
    public override void InitialiseDataFromXml(ref DeepThought.Neuron _initData)
    {
    }
    
    protected override void OnUpdate() 
    {
    }
    
    protected override void OnFixedUpdate() 
    {
        if (GlobalInGameData._pBuildScreenActive)
        {
            return;
        }
        
        if(_pOwnerBrain._pHasTargetValid)
        {
            // Zeroing y before normalising compares horizontal heading only, so a height
            // difference never blocks the angle test.
            _dummyDir1	= _pOwnerBrain._pTargetInfo._dirToTarget;
            _dummyDir1.y= 0.0f;
            _dummyDir1.Normalize();
            
            _dummyDir2 = _pOwnerBrain._pOurLookDir;
            _dummyDir2.y= 0.0f;
            _dummyDir2.Normalize();
            
            if(Vector3.Angle(_dummyDir1, _dummyDir2) <= _cFireAngle)
            {
                if(_pOwnerBrain._pTargetInfo._fullyOnScreen || _pOwnerBrain._pTargetInfo._dummyTarget ||
                   _pOwnerBrain._pAllegiance == ActorAllegiance._pPlayerAllegiance)
                {
                    bool doShoot = true;
                    
                    if (!GlobalInGameData._pUpScrollingShooter && _pOwnerBrain._pOwnerActor != null && _pOwnerBrain._pOwnerActor._pCharacter != null)
                    {
                        // The ray starts at the owner's _pTargetPos and runs with no length limit
                        // along the direction to the target.
                        _ray.origin = _pOwnerBrain._pOwnerActor._pTargetPos;
                        _ray.direction = _pOwnerBrain._pTargetInfo._dirToTarget;
                        // Shift binds tighter than OR, so the mask holds the owner's own layer
                        // plus layers 16, 19 and 14. Inverting it excludes exactly those layers,
                        // so the ray cannot stop on the owner itself.
                        _mask = 1 << _pOwnerBrain._pOwnerActor._pCharacter.gameObject.layer | 1 << GlobalDefines.GameDefines._cLayerTriggers | 1 << GlobalDefines.GameDefines._cLayerUnitClickBox | 1 << GlobalDefines.GameDefines._cLayerBuildPoint;
                        _mask = ~_mask;

                        // The bool result is ignored. As an out argument, _hitInfo is rewritten on
                        // every call, so a null collider means a miss.
                        Physics.Raycast(_ray, out _hitInfo, Mathf.Infinity, _mask);
                                    
                        if(_hitInfo.collider != null)
                        {
                            // Only hits on layers 18 and 9 cancel the shot; any other hit,
                            // including the target itself, still fires.
                            if (_hitInfo.collider.gameObject.layer == GlobalDefines.GameDefines._cLayerWalls || _hitInfo.collider.gameObject.layer == GlobalDefines.GameDefines._cLayerEnvironment)
                            {
                                doShoot = false;
                            }
                        }
                    }
                    
                    if (doShoot)
                    {
                        _pOwnerBrain.RequestAttackRanged();
                    }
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
