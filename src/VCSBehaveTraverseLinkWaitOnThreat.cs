/*
 * Walks an actor along path nodes with an UNSET, MOVING, ARRIVEATNODE cycle, but halts whenever
 * the brain reports a valid target. UNSET reads the destination from _pPathNode. MOVING issues the
 * move order and watches for arrival, a threat or a stall. WAITING_ON_THREAT stops all movement
 * until the target is gone, then resumes toward the same destination. On arrival a stop node's
 * behaviour is pushed; otherwise the current node supplies a random next node and link, the shared
 * _pVcsInfo is advanced, and the cycle restarts through UNSET.
 */
using UnityEngine;
using DeepThought;

/// <summary>
/// Traverse through link destination
/// </summary>
public class VCSBehaveTraverseLinkWaitOnThreat : VCSBehaveBase
{
    /// <summary>
    /// The state of the traversal
    /// </summary>
    private enum STATE
    {
        VCS_TLD_UNSET = 0,
        VCS_TLD_MOVING,
        VCS_TLD_ARRIVEATNODE,
        VCS_TLD_FINISHED,
        VCS_TLD_WAITING_ON_THREAT,

        NUM_VCS_TLD_STATES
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
    /// Link target node position
    /// </summary>
    Vector3 _moveToPos;

    /// <summary>
    /// Constructor
    /// </summary>
    public VCSBehaveTraverseLinkWaitOnThreat()
    {
        _behave = BrainsAndBehaviours.BEHAVIOUR.VCS_TRAVERS_LINK_WAIT_ON_THREAT;
        _stateCurrent = STATE.VCS_TLD_UNSET;
        _statePrev = STATE.VCS_TLD_UNSET;
        _timerBehaviour = 0f;
        _timerState = 0f;
    }

    public override void InitialiseDataFromXml(ref Neuron _initData)
    {
    }

    protected override void OnUpdate()
    {
        // Returns only when there is a state to clear. With no brain while already in UNSET, the
        // update still runs, and UpdateUnset returns on the null brain.
        if (_pOwnerBrain == null && _stateCurrent != STATE.VCS_TLD_UNSET)
        {
            SwitchToState(STATE.VCS_TLD_UNSET);
            return;
        }

        _timerBehaviour += Time.deltaTime;
        _timerState += Time.deltaTime;

        switch (_stateCurrent)
        {
            case STATE.VCS_TLD_MOVING:
                {
					UpdateMoving();
                }
                break;
            case STATE.VCS_TLD_WAITING_ON_THREAT:
                {
                    UpdateWait();
                }
                break;
            // Arrival work happens on entry; after a successful node behaviour push the state
            // stays here and updates do nothing.
            case STATE.VCS_TLD_ARRIVEATNODE:
                break;
            case STATE.VCS_TLD_FINISHED:
                break;
            default: // STATE.VCS_TLD_UNSET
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

        // Entering UNSET stops movement. Nothing is done on unpause, so the next update restarts
        // from _pPathNode.
        if (_stateCurrent != STATE.VCS_TLD_UNSET)
        {
            SwitchToState(STATE.VCS_TLD_UNSET);
        }
    }

    protected override void OnPause()
    {
        if (_stateCurrent != STATE.VCS_TLD_UNSET)
        {
            SwitchToState(STATE.VCS_TLD_UNSET);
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
            case STATE.VCS_TLD_UNSET:
                {
                }
                break;
            case STATE.VCS_TLD_MOVING:
                {
                }
                break;
            case STATE.VCS_TLD_ARRIVEATNODE:
                {
                }
                break;
            case STATE.VCS_TLD_FINISHED:
                {
                }
                break;
        }

        // RESET PARAMETERS
        _timerState = 0f;

        // The state changes before the entry actions run, because arrival can chain further
        // switches to FINISHED or UNSET, and those must see the new state.
        _statePrev = _stateCurrent;
        _stateCurrent = stateNew;

        switch (_stateCurrent)
        {
            case STATE.VCS_TLD_MOVING:
                {
                    _hasMoved = false;
                    CreateMovementTowards();
                }
                break;
            case STATE.VCS_TLD_ARRIVEATNODE:
                {
                    FinishLinkTraverse();
                }
                break;
            case STATE.VCS_TLD_FINISHED:
                {
                    Finish();
                }
                break;
            case STATE.VCS_TLD_WAITING_ON_THREAT:
                {
                    // Movement stops on entry so the actor stays still while waiting. _moveToPos
                    // is kept so that UpdateWait can resume to the same node.
                    if (_pOwnerBrain != null)
                    {
                        _pOwnerBrain.StopAllMovement(false);
                    }
                }
                break;
            default: // STATE.VCS_TLD_UNSET
                {
                    // Zero marks no destination until UpdateUnset reads one.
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
            _moveToPos = _pPathNode.WorldPos;
        }

        // A node exactly at the world origin reads as no destination, so the behaviour stays in
        // UNSET.
        if (_moveToPos == Vector3.zero)
        {
            return;
        }

        SwitchToState(STATE.VCS_TLD_MOVING);
    }

    /// <summary>
    /// Update moving
    /// </summary>
    private void UpdateMoving()
    {
        // Arrival is checked before the threat, so reaching the node wins over stopping for a
        // target in the same update.
        if (_pOwnerBrain._pIsAtCurrentDestination)
        {
            SwitchToState(STATE.VCS_TLD_ARRIVEATNODE);
            return;
        }

        if (_pOwnerBrain._pHasTargetValid)
        {
            SwitchToState(STATE.VCS_TLD_WAITING_ON_THREAT);
            return;
        }

        // STOPPED MOVING?
        if (!_hasMoved)
        {
            // Latched once the actor reports moving. Stopping before arrival then re-enters
            // MOVING, which reissues the order and clears the latch.
            _hasMoved = _pOwnerBrain._pOwnerActor._pIsMoving;
        }
        else if (!_pOwnerBrain._pOwnerActor._pIsMoving)
        {
            SwitchToState(STATE.VCS_TLD_MOVING);
            return;
        }
    }

    /// <summary>
    /// Update wait
    /// </summary>
    void UpdateWait()
    {
        // When the target is no longer valid, re-entering MOVING reissues the move to the
        // unchanged _moveToPos.
        if (!_pOwnerBrain._pHasTargetValid)
        {
            SwitchToState(STATE.VCS_TLD_MOVING);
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
        // Without path data there is nothing to continue to, so the behaviour ends.
        if (_pPathNode == null || _pVcsInfo == null)
        {
            SwitchToState(STATE.VCS_TLD_FINISHED);
            return;
        }

        _pVcsInfo._nodeLinkCurrent = null;

        // Pass-through nodes go straight to the next leg. Stop nodes push the current node's
        // behaviour and end the traverse if the push fails.
        if (false == _pPathNode._pShouldStopAtNode)
        {
            SkipToNextNode();
        }
        else
        {
            if (false == _pOwnerBrain.VogonConstructorScriptPushBehaviour(_pVcsInfo._pathNodeCurrent.atNodeBehaviour, true))
            {
                SwitchToState(STATE.VCS_TLD_FINISHED);
                return;
            }
        }
    }

    /// <summary>
    /// Function which Skips to next node
    /// </summary>
    void SkipToNextNode()
    {
        if (_pPathNode == null || _pPathNode.nodeLinkData == null || _pPathNode.nodeLinkData.Length == 0)
        {
            SwitchToState(STATE.VCS_TLD_FINISHED);
            return;
        }

        // The current node chooses the next node and link at random, given the previous node,
        // rather than by squad direction. A null for either ends the traverse.
        _pVcsInfo._pathNodeDummy = _pVcsInfo._pathNodeCurrent.GetRandomNextNodeWithLink(false, _pVcsInfo._pathNodePrevious, out _pVcsInfo._nodeLinkCurrent);

        if (_pVcsInfo._pathNodeDummy == null || _pVcsInfo._nodeLinkCurrent == null)
        {
            SwitchToState(STATE.VCS_TLD_FINISHED);
            return;
        }

        // Shifts the pair forward and clears the scratch slot. UNSET then picks up the new
        // destination on the next update.
        _pVcsInfo._pathNodePrevious = _pVcsInfo._pathNodeCurrent;
        _pVcsInfo._pathNodeCurrent = _pVcsInfo._pathNodeDummy;
        _pVcsInfo._pathNodeDummy = null;

        SwitchToState(STATE.VCS_TLD_UNSET);
    }
}
