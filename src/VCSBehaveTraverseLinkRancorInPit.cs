/*
 * Drives an actor along a chain of path nodes as a small state machine. UNSET reads the
 * destination from _pPathNode. MOVING issues a move order, keeps the actor looking at the
 * destination and watches for arrival or a stall. Arriving at a node either pushes that node's
 * behaviour or picks the next node and loops back through UNSET. Once per leg it may swap
 * _pVcsInfo's current and previous nodes to head back when its target falls behind. The direction
 * to the player squad is recomputed each update and steers the choice of the next node.
 */
using UnityEngine;
using DeepThought;

/// <summary>
/// Blows past link nodes then looks at your traversal destination
/// </summary>
public class VCSBehaveTraverseLinkRancorInPit : VCSBehaveBase
{
    /// <summary>
    /// The state of the traversal
    /// </summary>
    private enum STATE
    {
        VCS_TLRIP_UNSET = 0,
        VCS_TLRIP_MOVING,
        VCS_TLRIP_WAITING,
        VCS_TLRIP_ARRIVEATNODE,
        VCS_TLRIP_FINISHED,

        NUM_VCS_TLRIP_STATES
    }

    /// <summary>
    /// Current state of the traversal
    /// </summary>
    private STATE _stateCurrent;
    /// <summary>
    /// Previous state of the traversal
    /// </summary>
    private STATE _statePrev;
    /// <summary>
    /// How long the traversal has persisted
    /// </summary>
    float _timerBehaviour;
    /// <summary>
    /// How long the traversal has persisted in the current state
    /// </summary>
    float _timerState;
    /// <summary>
    /// I have initiated moving this frame
    /// </summary>
    private bool _hasMoved;
    /// <summary>
    /// I have turned back along the path since the last node
    /// </summary>
    private bool _hasChangedDirection = false;
    /// <summary>
    /// Link target node position
    /// </summary>
    Vector3 _moveToPos;
    /// <summary>
    /// Direction towards squad position
    /// </summary>
    Vector3 _dirToSquadPos;

    /// <summary>
    /// Constructor
    /// </summary>
    public VCSBehaveTraverseLinkRancorInPit()
    {
        _behave = BrainsAndBehaviours.BEHAVIOUR.VCS_TRAVERS_LINK_RANCOR_IN_PIT;
        _stateCurrent = STATE.VCS_TLRIP_UNSET;
        _statePrev = STATE.VCS_TLRIP_UNSET;
        _timerBehaviour = 0f;
        _timerState = 0f;
    }

    /// <summary>
    /// Reads nothing from _initData, so everything here comes from node data and brain state.
    /// </summary>
    public override void InitialiseDataFromXml(ref Neuron _initData)
    {
    }

    protected override void OnUpdate()
    {
        // Without a brain nothing can move, so it drops back to UNSET, which clears _moveToPos,
        // and skips the update. The code below dereferences _pOwnerBrain without further checks.
        if (_pOwnerBrain == null)
        {
            if (_stateCurrent != STATE.VCS_TLRIP_UNSET)
            {
                SwitchToState(STATE.VCS_TLRIP_UNSET);
            }
            return;
        }

        // Recomputed before dispatch so that SkipToNextNode, reached in this same frame through
        // arrival, steers with the current squad direction. If actor and squad share a position
        // the normalized vector is zero.
        _dirToSquadPos = (SquadPlayer._pInstance._pPosition - _pOwnerBrain._pOwnerActor.transform.position).normalized;
        _timerBehaviour += Time.deltaTime;
        _timerState += Time.deltaTime;

        switch (_stateCurrent)
        {
            case STATE.VCS_TLRIP_MOVING:
                {
					UpdateMoving();
                }
                break;
            case STATE.VCS_TLRIP_WAITING:
                {
                    UpdateWaiting();
                }
                break;
            // ARRIVEATNODE does its work on entry in SwitchToState; after a successful node
            // behaviour push the state stays here and updates do nothing.
            case STATE.VCS_TLRIP_ARRIVEATNODE:
                break;
            case STATE.VCS_TLRIP_FINISHED:
                break;
            default: // STATE.VCS_TLRIP_UNSET
                {
                    UpdateUnset();
                }
                break;
        }
    }
    protected override void OnFixedUpdate() { }
    protected override void OnShutdown()
    {
        base.OnShutdown();

        // Entering UNSET stops all movement, so a shut down behaviour does not leave the actor
        // walking.
        if (_stateCurrent != STATE.VCS_TLRIP_UNSET)
        {
            SwitchToState(STATE.VCS_TLRIP_UNSET);
        }
    }

    protected override void OnPause()
    {
        // OnUnPause does nothing, so after a pause the next OnUpdate finds UNSET and UpdateUnset
        // reissues the move to _pPathNode's position.
        if (_stateCurrent != STATE.VCS_TLRIP_UNSET)
        {
            SwitchToState(STATE.VCS_TLRIP_UNSET);
        }
    }

    protected override void OnUnPause() { }

    /// <summary>
    /// Switch state
    /// </summary>
    private void SwitchToState(STATE stateNew)
    {
        switch (_stateCurrent)
        {
            case STATE.VCS_TLRIP_UNSET:
                {
                }
                break;
            case STATE.VCS_TLRIP_MOVING:
                {
                }
                break;
            case STATE.VCS_TLRIP_WAITING:
                {
                }
                break;
            case STATE.VCS_TLRIP_ARRIVEATNODE:
                {
                }
                break;
            case STATE.VCS_TLRIP_FINISHED:
                {
                }
                break;
            default:
                {
                }
                break;
        }

        // RESET PARAMETERS
        _timerState = 0f;

        // The state is updated before the entry actions run, because those actions can switch
        // again (arrival can chain to FINISHED or UNSET) and must see the new state as current.
        _statePrev = _stateCurrent;
        _stateCurrent = stateNew;

        switch (_stateCurrent)
        {
            case STATE.VCS_TLRIP_MOVING:
                {
                    // Cleared so UpdateMoving waits for the actor to report moving before it
                    // treats standing still as a stall.
                    _hasMoved = false;
                    CreateMovementTowards();
                }
                break;
            case STATE.VCS_TLRIP_ARRIVEATNODE:
                {
                    FinishLinkTraverse();
                }
                break;
            case STATE.VCS_TLRIP_WAITING:
                {
                }
                break;
            case STATE.VCS_TLRIP_FINISHED:
                {
                    Finish();
                }
                break;
            default: // STATE.VCS_TLRIP_UNSET
                {
                    // Zero marks no destination: UpdateUnset stays in UNSET until it reads a
                    // non-zero position.
                    _moveToPos = Vector3.zero;
                    if (_pOwnerBrain != null)
                    {
                        _pOwnerBrain.StopAllMovement(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Update unset
    /// </summary>
    void UpdateUnset()
    {
        if (_pOwnerBrain == null)
        {
            return;
        }

        if (_pOwnerBrain._pOwnerActor == null)
        {
            return;
        }

        if (_pPathNode != null)
        {
            // The target is refreshed from _pPathNode on each update. A node lying exactly at the
            // world origin is read as no destination and never starts a move.
            _moveToPos = _pPathNode.WorldPos;
        }

        if (_moveToPos == Vector3.zero)
        {
            return;
        }

        SwitchToState(STATE.VCS_TLRIP_MOVING);
    }

    /// <summary>
    /// Update moving
    /// </summary>
    private void UpdateMoving()
    {
        // Set every update so the actor faces the node it is walking to.
        _pOwnerBrain._pOwnerActor._pLookAtPos = _moveToPos;

        // Arrival is tested first, so the stall check never reissues a move once the destination
        // is reached.
        if (_pOwnerBrain._pIsAtCurrentDestination)
        {
            SwitchToState(STATE.VCS_TLRIP_ARRIVEATNODE);
            return;
        }

        // STOPPED MOVING?
        if (!_hasMoved)
        {
            // Latches true on the first update the actor reports moving. After that, stopping
            // short of the destination re-enters MOVING, which clears the latch and issues the
            // move order again.
            _hasMoved = _pOwnerBrain._pOwnerActor._pIsMoving;
        }
        else if (!_pOwnerBrain._pOwnerActor._pIsMoving)
        {
            SwitchToState(STATE.VCS_TLRIP_MOVING);
            return;
        }

        // CHECK FOR DIRECTION CHANGE
        if (!_hasChangedDirection &&
            _pOwnerBrain._pHasTarget &&
            _pOwnerBrain._pOwnerActor._pIsInCameraViewFull)
        {
            // HAS MY TARGET GONE BEHIND ME?
            if (Vector3.Dot(_pOwnerBrain._pOurLookDir, _pOwnerBrain._pTargetInfo._dirToTarget) < 0f)
            {
                // PING PONG PATH NODES
                _hasChangedDirection = true;
                // Reached only once per leg, with a target and while fully in the camera view. A
                // dot product below zero means the target is more than 90 degrees from the look
                // direction: look (0,0,1) and target direction (0,0,-1) give -1 and turn back,
                // while (1,0,0) gives 0 and does not. Current and previous are swapped with
                // _pathNodeDummy as scratch, which is left holding the new current node.
                _pVcsInfo._pathNodeDummy = _pVcsInfo._pathNodePrevious;
                _pVcsInfo._pathNodePrevious = _pVcsInfo._pathNodeCurrent;
                _pVcsInfo._pathNodeCurrent = _pVcsInfo._pathNodeDummy;
                // Re-entering MOVING issues the move order to the old previous node.
                // _hasChangedDirection stays set until FinishLinkTraverse clears it at the next
                // arrival.
                _moveToPos = _pVcsInfo._pathNodeCurrent.WorldPos;

                SwitchToState(STATE.VCS_TLRIP_MOVING);
                return;
            }
        }
    }

    /// <summary>
    /// Update waiting
    /// </summary>
    void UpdateWaiting()
    {
        if (_pOwnerBrain == null)
        {
            return;
        }

        if (_pOwnerBrain._pOwnerActor == null)
        {
            return;
        }

        if (_pOwnerBrain._pOwnerActor._pCharacter == null)
        {
            return;
        }

        // GOT TO WAIT WHILE ANIM PLAYS OUT
        if (!_pOwnerBrain._pOwnerActor._pCharacter._pAnimIsPlayingOneShot)
        {
            // Once no one-shot animation is playing, re-entering MOVING reissues the move to
            // _moveToPos.
            SwitchToState(STATE.VCS_TLRIP_MOVING);
            return;
        }
    }

    /// <summary>
    /// Create movement towards
    /// </summary>
    void CreateMovementTowards()
    {
        if (_pOwnerBrain == null)
        {
            return;
        }

        _pOwnerBrain.IssueMoveOrder(_moveToPos);
    }

    void FinishLinkTraverse()
    {
        // Without path data there is nowhere to go next, so the behaviour ends.
        if (_pPathNode == null || _pVcsInfo == null)
        {
            SwitchToState(STATE.VCS_TLRIP_FINISHED);
            return;
        }

        _pVcsInfo._nodeLinkCurrent = null;

        // Cleared here so the actor may turn back once again on the next leg.
        _hasChangedDirection = false;

        // A pass-through node chains straight into the next leg. A stop node hands over to the
        // current node's own behaviour, and if that push fails the traverse ends.
        if (false == _pPathNode._pShouldStopAtNode)
        {
            SkipToNextNode();
        }
        else
        {
            if (false == _pOwnerBrain.VogonConstructorScriptPushBehaviour(_pVcsInfo._pathNodeCurrent.atNodeBehaviour, true))
            {
                SwitchToState(STATE.VCS_TLRIP_FINISHED);
                return;
            }
        }
    }

    /// <summary>
    /// Function which Skips to next node
    /// </summary>
    void SkipToNextNode()
    {
        // No outgoing links means the path ends here.
        if (_pPathNode == null || _pPathNode.nodeLinkData == null || _pPathNode.nodeLinkData.Length == 0)
        {
            SwitchToState(STATE.VCS_TLRIP_FINISHED);
            return;
        }

        // Asks the current node for a neighbour and its link, given the previous node and the
        // squad direction. Both results must be non-null to continue.
        _pVcsInfo._pathNodeDummy = _pVcsInfo._pathNodeCurrent.GetNodeAndLinkNearestToDirection(false, _pVcsInfo._pathNodePrevious, _dirToSquadPos, out _pVcsInfo._nodeLinkCurrent);

        if (_pVcsInfo._pathNodeDummy == null || _pVcsInfo._nodeLinkCurrent == null)
        {
            SwitchToState(STATE.VCS_TLRIP_FINISHED);
            return;
        }

        // Advances the pair so the node just left becomes previous, then clears the scratch slot.
        _pVcsInfo._pathNodePrevious = _pVcsInfo._pathNodeCurrent;
        _pVcsInfo._pathNodeCurrent = _pVcsInfo._pathNodeDummy;
        _pVcsInfo._pathNodeDummy = null;

        // UNSET clears _moveToPos and stops movement. The next update's UpdateUnset then reads the
        // new destination and starts moving again.
        SwitchToState(STATE.VCS_TLRIP_UNSET);
    }
}
