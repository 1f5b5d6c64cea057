using UnityEngine;

public class PrefabBounce : MonoBehaviour {
	// Distance to travel when bouncing around
	public float minDistance = 8f;
	public float maxDistance = 10f;
	private Vector3 startPos = Vector3.zero;
	private Vector3 endPos = Vector3.zero;
	// Amount of time to travel the distance
	public float travelTime = 1.5f;
	
	// How much to bounce when traveling
	public float bounceHeight = 5f;
	private float bounceY;
	
	// Time, in seconds, at which the traveling sequence started.
	private float startTime;
	
	// Number of bounces per second
	public float minBounceRate = 8f;
	public float maxBounceRate = 10f;
	private float bounceRate;
	private float _randomVal;
	
	public float dropDistance;
	public float dropTime = 0.25f;
	
	private bool performUpdates;
	
	public void SetPerformUpdates(bool doUpdates)
	{
		performUpdates = doUpdates;	
	}
	
	void OnEnable()
	{
		// Save the original height
		bounceY = transform.position.y;
		
		startTime 	= Time.time;
		startPos 	= transform.position;
		
		_randomVal 	= Random.Range(minDistance, maxDistance);
		endPos		= transform.position + (transform.forward * _randomVal);
		bounceRate 	= Random.Range(minBounceRate, maxBounceRate);
		
		performUpdates = true;
	}
	
	public Vector3 GetAnimPosition()
	{
		float t = Mathf.Clamp01((Time.time-startTime)/travelTime);
		Vector3 pos = Vector3.Lerp(startPos, endPos, t);
		pos.y += Mathf.Abs(Mathf.Sin(t*bounceRate))*(1f-(t*t))*bounceHeight;
		float tb = Mathf.Clamp01(t * (1f/dropTime));
		pos.y += dropDistance * tb;
		if(t == 1f )
		{
			performUpdates = false;	
		}
		return pos;
	}
	
	void Update()
	{
		if(!performUpdates)
			return;
		
		transform.position = GetAnimPosition();
	}
}
