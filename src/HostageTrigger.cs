/*
 * Rescues a hostage. A neutral entrant is remembered as the hostage, and a later non-neutral
 * entrant orders it to move to targetPosition, after which the trigger does nothing more. With
 * level10Messages set, each rescue raises the mission-wide count and shows a rescue tutorial
 * state.
 */
using UnityEngine;

public class HostageTrigger : TriggerBase 
{
    public Transform targetPosition;
    public bool level10Messages = true;

    private bool _hostageRescued = false;
    private Actor _hostage = null;

    protected override void OnTrigger()
    {
        if (_hostageRescued)
            return;

        Character c = GetLastCharacter();

        if (c != null)
        {
            // The hostage must enter first; a non-neutral entrant with no hostage remembered does
            // nothing.
            if (c._pAllegiance == GlobalDefines.ALLEGIANCE.NEUTRAL)
                _hostage = c._pOwnerActor;
            else if (_hostage != null)
            {
                _hostage._pBrain.IssueMoveOrder(targetPosition.position);
                _hostageRescued = true;

                if (level10Messages)
                {
                    GlobalInGameData._pHostagesSavedThisMission++;
                    // The shared count picks the state, so the third rescue on the level shows
                    // RESCUED3, whichever trigger made it; counts above 5 show nothing.
                    switch (GlobalInGameData._pHostagesSavedThisMission)
                    {
                        case 1:
                            TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION10_RESCUED1);
                            break;
                        case 2:
                            TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION10_RESCUED2);
                            break;
                        case 3:
                            TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION10_RESCUED3);
                            break;
                        case 4:
                            TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION10_RESCUED4);
                            break;
                        case 5:
                            TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION10_RESCUED5);
                            break;

                    }
                }
            }
        }
    }
}
