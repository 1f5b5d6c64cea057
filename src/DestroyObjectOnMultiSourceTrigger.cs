using UnityEngine;


public class DestroyObjectOnMultiSourceTrigger : MonoBehaviour 
{
	public GameObject[] requiredObjects;
	
	bool[] completedObjects;
	
	void Awake()
	{
		completedObjects = new bool[requiredObjects.Length];
	}

	void MarkForDestroy(MonoBehaviour source) 
	{
		bool readyToDestroy = true;
		
		// check if any of the required objects names match this instance's name and mark them as true(completed)
		for( int i = 0; i < requiredObjects.Length; ++i ) 
		{
			if(requiredObjects[i].name == source.name) 
			{
				completedObjects[i] = true;
			}
			
			if(!completedObjects[i]) 
			{
				readyToDestroy = false;
			}
		}
		
		// iff all completed succesfully, destroy this gameobject 
		if(readyToDestroy) 
		{
			Destroy(gameObject);
		}
	}
}
