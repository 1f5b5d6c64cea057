/*
 * Records a boolean achievement stat when triggered, but only if an achievement system exists and
 * any positive timeToBeat has not yet run out.
 */
using UnityEngine;

public class AchievementTrigger : TriggerBase 
{
    public string keyName;
    public bool setBool = true;
    public bool boolValue = true;
    public float timeToBeat = 0;

    protected override void OnTrigger()
    {
        if (AchievementSystem.Instance == null) return;

        // Example: with timeToBeat 90 and a level start time of 10, firing at time 100 gives an
        // elapsed 90, which records nothing.
        if (timeToBeat > 0 &&
            Time.time - GlobalInGameData._pLevelStartTime >= timeToBeat)
            return;

        if (setBool)
            AchievementSystem.Instance.stats.SetStatBoolean(keyName, boolValue);
    }
}
