using UnityEngine;

public class TimedTutorialTrigger : MonoBehaviour 
{
	public float delay = 10.0f;
	public TutorialSystem.STATE triggerState;
	
	private float _startTime;
	
	// Use this for initialization
	void Awake () 
	{
		_startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( Time.time - _startTime > delay && TutorialSystem.Instance != null )
		{
			TutorialSystem.Instance.ChangeState( triggerState );
			gameObject.SetActive(false);
		}
	}
}
