///BrainActorCorporateDroid, handles high-level character decisions
/**based on BrainActorBase functions. */


public class BrainActorCorporateDroid : BrainActorShip
{

    public BrainActorCorporateDroid(Actor actorOwner)
        : base(actorOwner)
    {
    }

    public override void Update()
    {
        base.Update();
    } // function Update

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    } // function FixedUpdate

    protected override void UpdateDefaultLookDirection()
    {
        // While _shouldUpdate is false, the look direction keeps whatever value it had last.
        if (!_shouldUpdate)
        {
            return;
        }

        // Cases are tried in priority order, so movement always wins over the camera and the
        // target.
        if (_pOwnerActor._pIsMoving)
        {
            _pOwnerActor._pLookAtDir = _ownerActor._pVelocity.normalized;
        }
        else if (ActorAllegiance.IsUsingPlayerSquad(_pAllegiance) &&
                 GlobalInGameData._pBuildScreenActive &&
                 GlobalInGameData._pActiveCamera != null)
        {
            // Negating the camera's flat forward makes a player-squad droid face the camera while
            // the build screen is open.
            _pOwnerActor._pLookAtDir = -GlobalInGameData._pActiveCamera._pFlatDirForward;
        }
        else if (_pHasTargetValid)
        {
            _pOwnerActor._pLookAtDir = _pTargetInfo._dirToTarget;
        }
        else
        {
            // Only the look-at position is reassigned here, from _ownerActor, and the look
            // direction is left as it was.
            _pOwnerActor._pLookAtPos = _ownerActor._pLookAtPos;
        }
    }
}  // class BrainActorCorporateDroid
