/*
 * Decides who controls a build point from the living actors inside its volume, re-evaluating on
 * entry, exit and unit death. The point changes hands only when one side is present without the
 * other. A player capture can advance the tutorial, ease enemy respawn times and, once no linked
 * point is enemy-held, complete the mission. An enemy spawn controller is paused while any living
 * player unit is inside and resumed otherwise.
 */
using UnityEngine;

public class BuildPointControlTrigger : TriggerBase 
{
    public BuildPoint buildPoint;
    public SpawnController enemySpawnControllerJEDI;
    public SpawnController enemySpawnControllerSITH;
    public TutorialSystem.STATE onEnemyCaptureState;
    public TutorialSystem.STATE onPlayerCaptureState;
    public float easeEnemyRespawnTimesOnCapture = 60.0f;
    public bool winConditionOnAllCapped = true;

    public BuildPointControlTrigger[] otherBuildPointTriggers;
    public TutorialSystem.STATE onFirstCapIfThisIsUncapped;
    public int numTimesCappedByPlayer = 0;

    void Awake()
    {
        _pForceImmediateTriggering = true;
    }
    protected override void OnTrigger()
    {
        EvaluateControlState();
    }
    
    protected override void OnUnitExit(ref Actor actor)
    {
        EvaluateControlState();
    }
    protected override void OnUnitDeath()
    {
        EvaluateControlState();
    }

    /// <summary>
    /// One scan sets two flags, any living player-squad unit and any living AI-squad unit, and all
    /// the rules below work only from those flags.
    /// </summary>
    private void EvaluateControlState()
    {
        if (_actorsInTrigger == null)
            return;

        if (TutorialSystem.Instance != null && TutorialSystem.Instance._pState == TutorialSystem.STATE.MISSION_COMPLETE)
            return;

        bool playerUnit = false, enemyUnit = false;
        for (int i = 0; i < _actorsInTrigger.Count; i++)
        {
            Actor a = null;
            Actor.FindActor(_actorsInTrigger[i], ref a);
            // Dead actors still in the list are passed to NotifyOfDeath and are not counted for
            // either side.
            if (!a._pIsAlive)
                NotifyOfDeath(_actorsInTrigger[i]);
            else
            {
                if (!playerUnit)
                    playerUnit = ActorAllegiance.IsUsingPlayerSquad(a._pAllegiance);

                if (!enemyUnit)
                    enemyUnit = ActorAllegiance.IsUsingAiSquad(a._pAllegiance);

                if (playerUnit && enemyUnit)
                    break;
            }
        }

        bool wasCaptued = false;
        // A contested point keeps its owner; a capture needs one side inside and the other absent.
        if (buildPoint._pEnemyOwned && playerUnit && !enemyUnit)
        {
            buildPoint._pEnemyOwned = false;

            if (TutorialSystem.Instance != null)
            {
                numTimesCappedByPlayer++;

                // The capture count only advances while a tutorial runs. On the first capture the
                // tutorial moves to the first-cap state of the first linked point still
                // enemy-owned. Example: linked A player-owned and B enemy-owned picks B's state;
                // if none is enemy-owned no state changes.
                if (numTimesCappedByPlayer == 1 && otherBuildPointTriggers.Length != 0)
                {
                    for (int i = 0; i < otherBuildPointTriggers.Length; i++)
                    {
                        if (otherBuildPointTriggers[i].buildPoint._pEnemyOwned)
                        {
                            TutorialSystem.Instance.ChangeState(otherBuildPointTriggers[i].onFirstCapIfThisIsUncapped);
                            break;
                        }
                    }
                }
                else if (numTimesCappedByPlayer == 1 && otherBuildPointTriggers.Length == 0)
                {
                    // With no linked points this point's own first-cap state is used; second and
                    // later captures use onPlayerCaptureState.
                    TutorialSystem.Instance.ChangeState(onFirstCapIfThisIsUncapped);
                }
                else
                {
                    TutorialSystem.Instance.ChangeState(onPlayerCaptureState);
                }
            }

            wasCaptued = true;
        }
        else if (!buildPoint._pEnemyOwned && enemyUnit && !playerUnit)
        {
            buildPoint._pEnemyOwned = true;
            if (TutorialSystem.Instance != null)
                TutorialSystem.Instance.ChangeState(onEnemyCaptureState);
        }

        // The win check runs only on a player capture and looks only at linked points, since this
        // point has just become player-owned.
        if (winConditionOnAllCapped && otherBuildPointTriggers != null && otherBuildPointTriggers.Length > 0 && wasCaptued)
        {
            bool anyEnemyOwned = false;
            for (int i = 0; i < otherBuildPointTriggers.Length; i++)
            {
                if (otherBuildPointTriggers[i].buildPoint._pEnemyOwned)
                {
                    anyEnemyOwned = true;
                    break;
                }
            }

            if (!anyEnemyOwned && TutorialSystem.Instance != null)
            {
                TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION_COMPLETE);
            }
        }

        // The JEDI controller is used when the player is JEDI and it is set; otherwise the SITH
        // controller is used if set.
        if (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI && enemySpawnControllerJEDI != null)
        {
            PauseSpawnController(ref enemySpawnControllerJEDI, playerUnit);
            if (wasCaptued) EaseSpawnControllerTimes(ref enemySpawnControllerJEDI);
        }
        else if (enemySpawnControllerSITH != null)
        {
            PauseSpawnController(ref enemySpawnControllerSITH, playerUnit);
            if (wasCaptued) EaseSpawnControllerTimes(ref enemySpawnControllerSITH);
        }
    }

    /// <summary>
    /// Each capture adds the ease to both bounds, so delays build up. Example: bounds 10 and 20
    /// with ease 60 become 70 and 80.
    /// </summary>
    private void EaseSpawnControllerTimes(ref SpawnController controller)
    { 
        controller.minSpawnTime += easeEnemyRespawnTimesOnCapture;
        controller.maxSpawnTime += easeEnemyRespawnTimesOnCapture;
    }

    private void PauseSpawnController(ref SpawnController controller, bool pause)
    { 
        if (!pause)
        {
            controller.Resume(true);
        }
        else 
        {
            controller.Pause();
        }
    }
}
