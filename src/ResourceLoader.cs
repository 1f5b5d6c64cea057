/*
 * Loads named assets from Resources, instantiates each one, and renames each clone to its resource
 * path. When several loaders share a GameObject, a non-priority loader never starts itself in
 * Awake; instead, the high-priority loader starts all non-priority siblings once it finishes.
 * Loading is triggered by Awake, by the first trigger contact, or by the Do methods. DoLoad and
 * DoLoadCR run once per loader through _hasTriggered, while DoLoadForce always runs.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Used to load resources always to last place, load this first to preserve Drawcall order
/// </summary>
public class ResourceLoader : MonoBehaviour
{	
	public string[] resourceNames;
	
	public bool loadOnAwake = false;

	public bool highPriorityList = false;

	/// <summary>
	/// Set by the first trigger contact, DoLoad or DoLoadCR, and stops those three from loading
	/// again.
	/// </summary>
	private bool _hasTriggered = false;

    /// <summary>
    /// In the coroutine this is set only after the non-priority siblings have been started; in
    /// LoadResource it is set before they are loaded.
    /// </summary>
    private bool _loadComplete = false;

	void Awake()
	{
        bool load = true;
        if (GetComponents<ResourceLoader>().Length > 1 && !highPriorityList)
        {
            load = false;
        }

		if (loadOnAwake && load)
		{
			StartCoroutine(LoadResources());
		}
	}

    public bool LoadComplete
    {
        get { return _loadComplete; }
    }

	void OnTriggerEnter(Collider collider)
	{
		if (!_hasTriggered)
		{
			_hasTriggered = true;
			StartCoroutine(LoadResources());
		}
	}

    public void DoLoad()
    {
        if (!_hasTriggered)
        {
            _hasTriggered = true;
            LoadResource();
        }
    }

    public void DoLoadForce()
    {
        LoadResource();
    }

    public void DoLoadCR()
    {
        if (!_hasTriggered)
        {
            _hasTriggered = true;
            StartCoroutine(LoadResources());
        }
    }

	IEnumerator LoadResources()
	{
		// Empty names, and names Resources.Load cannot find, are skipped without a warning.
		int numResources = resourceNames.Length;
		for(int i = 0; i < numResources; ++i)
		{
            if (resourceNames[i] == string.Empty)
                continue;

            UnityEngine.Object resource = Resources.Load(resourceNames[i]);
            
	
			if (resource == null)
			{
				continue;
			}

			
			UnityEngine.Object instantiatedResource = Instantiate(resource) as UnityEngine.Object;
			// Renaming the clone to the resource path removes the "(Clone)" suffix Unity adds to
			// instantiated objects.
			instantiatedResource.name = resourceNames[i];
			
			// Waits a frame between instantiations so a long list does not load in a single frame.
			yield return new WaitForSeconds(0);
		}
		
		// Are we doing the low priority one after?
		ResourceLoader[] loaders = GetComponents<ResourceLoader>();
		if (loaders.Length > 1 && highPriorityList)
		{
			// yep do them
			for (int i=0; i<loaders.Length; i++)
			{
				if (!loaders[i].highPriorityList)
				{
					Debug.Log("Delayed Load of Non Priority List");
					// Siblings start as coroutines, and DoLoadCR ignores any sibling that has
					// already been triggered.
					loaders[i].DoLoadCR();
				}
			}
		}


        _loadComplete = true;
	}

    /// <summary>
    /// Synchronous counterpart of LoadResources: every resource is instantiated in the same frame,
    /// missing resources are logged, and non-priority siblings are then loaded synchronously
    /// through DoLoad.
    /// </summary>
    private void LoadResource()
    {
        int numResources = resourceNames.Length;
        for (int i = 0; i < numResources; ++i)
        {
            UnityEngine.Object resource = Resources.Load(resourceNames[i]);


            if (resource == null)
            {
                Debug.LogWarning("Null Resource: " + resourceNames[i]);
                continue;
            }


            UnityEngine.Object instantiatedResource = Instantiate(resource) as UnityEngine.Object;
            instantiatedResource.name = resourceNames[i];
        }

        _loadComplete = true;


        // Are we doing the low priority one after?
        ResourceLoader[] loaders = GetComponents<ResourceLoader>();
        if (loaders.Length > 1 && highPriorityList)
        {
            // yep do them
            for (int i = 0; i < loaders.Length; i++)
            {
                if (!loaders[i].highPriorityList)
                {
                    Debug.Log("Delayed Load of Non Priority List");
                    loaders[i].DoLoad();
                }
            }
        }

    }


}
