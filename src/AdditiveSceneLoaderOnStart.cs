/*
 * Loads a list of scenes additively into the running level, with the ResourceLoader components on
 * the same GameObject around them: high-priority loaders run first, then the scenes in array
 * order, then the non-priority loaders. Three entry paths set the timing. Awake loads
 * synchronously when noDelayYielding is set, and Start runs an asynchronous coroutine otherwise.
 * When waitForStartCommand blocks both, IssueStartCommand forces a synchronous load. The coroutine
 * waits for each loader's LoadComplete and each scene's AsyncOperation before it moves on.
 */
using System.Collections;
using UnityEngine;

public class AdditiveSceneLoaderOnStart : MonoBehaviour
{	
	/// <summary>
	/// When true, neither Awake nor Start loads anything, so loading happens only through
	/// IssueStartCommand.
	/// </summary>
	public bool waitForStartCommand;
    public string[] levelNames;
    /// <summary>
    /// Chooses the synchronous load in Awake over the delayed coroutine in Start.
    /// </summary>
    public bool noDelayYielding = false;
    public float initialDelay = 1.0f;

    void Awake()
    {
        if (!waitForStartCommand && noDelayYielding)
        {
            LoadLevelBlocking();
        }
    }
	
	// Use this for initialization
	void Start()
    {
        // Runs only when the Awake path was not taken, so at most one of the two automatic paths
        // loads.
        if (!waitForStartCommand & !noDelayYielding)
        {
		    StartCoroutine(LoadLevel());
        }
	}
	
    public void IssueStartCommand()
    {
        LoadLevelBlocking_Force();
    }

    /// <summary>
    /// Uses DoLoadForce, which ignores each loader's triggered flag, so resources are instantiated
    /// even if that loader has already run.
    /// </summary>
    void LoadLevelBlocking_Force()
    {
        ResourceLoader[] rls = GetComponents<ResourceLoader> ();

        if (rls.Length > 0)
        {
            foreach (ResourceLoader rl in rls)
            {
                if (rl != null && rl.highPriorityList)
                {
                    rl.DoLoadForce();
                }
            }
        }

        for (int i = 0; i < levelNames.Length; i++)
		{
			// Empty entries are skipped, so the array may contain blank slots.
			if (levelNames[i] == string.Empty)
				continue;

            Application.LoadLevelAdditive(levelNames[i]);
        }

        if (rls.Length > 0)
        {
            foreach (ResourceLoader rl in rls)
            {
                if (rl != null && !rl.highPriorityList)
                {
                    rl.DoLoadForce();
                }
            }
        }
    }

    void LoadLevelBlocking()
    {
        ResourceLoader[] rls = GetComponents<ResourceLoader>();

        if (rls.Length > 0)
        {
            foreach (ResourceLoader rl in rls)
            {
                if (rl != null && rl.highPriorityList)
                {
                    rl.DoLoad();
                }
            }
        }

        for (int i = 0; i < levelNames.Length; i++)
        {
            if (levelNames[i] == string.Empty)
                continue;

            Application.LoadLevelAdditive(levelNames[i]);
        }

        if (rls.Length > 0)
        {
            foreach (ResourceLoader rl in rls)
            {
                if (rl != null && !rl.highPriorityList)
                {
                    rl.DoLoad();
                }
            }
        }
    }

	IEnumerator LoadLevel()
	{
        ResourceLoader[] rls = GetComponents<ResourceLoader>();

        if (rls.Length > 0)
        {
            foreach (ResourceLoader rl in rls)
            {
                if (rl != null && rl.highPriorityList)
                {
                    rl.DoLoad();

                    // DoLoad is synchronous and sets LoadComplete before it returns, so this loop
                    // waits only when the loader had already been started by its own coroutine and
                    // DoLoad did nothing.
                    while (!rl.LoadComplete)
                        yield return null;
                }
            }
        }

        // initialDelay seconds (default 1) pass between the high-priority resources and the first
        // scene load.
        yield return new WaitForSeconds(initialDelay);

		Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
		int i = 0;
		// Scenes load one at a time in array order, and each is awaited before the next one
		// starts.
		while (i<levelNames.Length)
		{
			if (levelNames[i] == string.Empty)
			{
				i++;
				continue;
			}

			AsyncOperation levelLoader = Application.LoadLevelAdditiveAsync(levelNames[i]);
			
			yield return(levelLoader);
			i++;
		}


        if (rls.Length > 0)
        {
            foreach (ResourceLoader rl in rls)
            {
                if (rl != null && !rl.highPriorityList)
                {
                    rl.DoLoad();

                    while (!rl.LoadComplete)
                        yield return null;
                }
            }
        }
	}

}
