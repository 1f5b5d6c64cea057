/*
 * Destroys its GameObject time seconds after startTimer is called. The object is either destroyed
 * at once or first shrunk to zero scale over about shrinkTime seconds.
 */
using UnityEngine;

public class TimedDestroyer : MonoBehaviour 
{

    public bool startTimerOnAwake = false;
	public float time;
    public bool doShrink = false;
    private Vector3 shrinkVector;
    private float shrinkTime = 0.2f;
	/// <summary>
	/// -1 means not started; Update does nothing until startTimer sets a real start time.
	/// </summary>
	private float startTime = -1.0f;
	
	public void Awake()
	{
        if (startTimerOnAwake) startTimer();
	}
	
	public void startTimer(float time, bool doShrink)
	{
        this.time = time;
        this.doShrink = doShrink;
        startTimer();
	}

    public void startTimer()
    {
        startTime = Time.time;
        // The shrink speed per second is the starting x scale divided by shrinkTime. Example: x
        // scale 2 with shrinkTime 0.2 gives 10 per second, reaching 0 after 0.2 seconds.
        shrinkVector = Vector3.one * (1 / shrinkTime);
        shrinkVector *= gameObject.transform.localScale.x;
    }
	
	void Update () 
	{
		if (startTime != -1.0f && Time.time > startTime + time)
		{
            if (doShrink)
            {
                gameObject.transform.localScale -= shrinkVector * Time.deltaTime;
                if (gameObject.transform.localScale.x <= 0)
                    Destroy2();
            }
            else Destroy2();
		}
	}

    public void Destroy2()
    {
        Destroy(gameObject);
    }
}
