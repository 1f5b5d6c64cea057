/*
 * Awards the mission star chosen by objectiveID when triggered, provided an achievement system
 * exists and any positive timeToBeat has not run out.
 */
using UnityEngine;

public class MissionObjectiveTrigger : TriggerBase
{
    public int objectiveID = 1;
    public float timeToBeat = 0;

    protected override void OnTrigger()
    {
        if (AchievementSystem.Instance == null) return;

        // A timeToBeat of 0 or less means there is no time limit.
        if (timeToBeat > 0 &&
            Time.time - GlobalInGameData._pLevelStartTime >= timeToBeat)
            return;
           

        // IDs other than 1, 2 or 3 award nothing.
        switch (objectiveID)
        {
            case 1:
                GlobalInGameData._pThisMissionStar1 = true;
                break;
            case 2:
                GlobalInGameData._pThisMissionStar2 = true;
                break;
            case 3:
                GlobalInGameData._pThisMissionStar3 = true;
                break;
        }
    }
}	
