/*
 * Switches the tutorial to triggerState once the last tutorial message is more than messageDelay
 * real seconds old.
 */
using UnityEngine;

public class SpecialMessageTrigger : MonoBehaviour 
{
	public TutorialSystem.STATE triggerState;
	public float messageDelay = 30.0f;
	
	// Update is called once per frame
	void Update () 
	{
		if ( TutorialSystem.Instance == null )
		{
			return;
		}
		
		// Nothing disables this component, so the call repeats every frame while the condition
		// holds; with a last message at 100 s and delay 30, calls start after 130 s.
		if ( Time.realtimeSinceStartup > TutorialSystem.Instance.GetLastMessageTime() + messageDelay )
		{
			TutorialSystem.Instance.ChangeState(triggerState);
		}
	}
}
