/*
 * On Awake, registers with the tutorial system when present and deactivates its GameObject unless
 * startEnabled is set; Enable switches the active state.
 */
using UnityEngine;

public class TutorialObject : MonoBehaviour 
{
	public string objectID;
	public bool startEnabled = true;
	
	// Use this for initialization
	void Awake () 
	{
		if(TutorialSystem.Instance != null)
		{
			TutorialSystem.Instance.RegisterTutorialObject(this);
		}
		
		if(!startEnabled)
		{
			Enable(false);
		}
	}
	
	public void Enable( bool enable )
	{
		if(this.gameObject == null)
		{
			return;	
		}
		
		this.gameObject.SetActive(enable);
	}
}
