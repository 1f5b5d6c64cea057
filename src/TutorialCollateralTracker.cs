/*
 * Switches the tutorial state once the global collateral tally reaches threshold, then deactivates
 * itself so the switch happens once.
 */
using UnityEngine;

public class TutorialCollateralTracker : MonoBehaviour 
{

	public int threshold = 1;
	public TutorialSystem.STATE newState;

	// Update is called once per frame
	void Update () 
	{
		if ( GlobalInGameData._pCollateralDestroyTally >= threshold  )
		{
			TutorialSystem.Instance.ChangeState(newState);
			gameObject.SetActive(false);
		}
	}
}
