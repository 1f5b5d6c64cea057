/*
 * Loads one scene additively and asynchronously when a signal arrives, then calls onLoadComplete;
 * the scene name comes from levelName, or from GlobalInGameData._pLevelToLoad when
 * _useInternallySetLevel is set.
 */
using System.Collections;
using UnityEngine;

public class AdditiveSceneLoader : MonoBehaviour
{
    public bool _useInternallySetLevel;
	public string levelName;
	public SignalSender onLoadComplete;
	
	void OnSignal()
	{
        StartCoroutine(LoadLevel());
	}
	
	IEnumerator LoadLevel()
	{
		Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
        string levelToLoad = levelName;
        if (_useInternallySetLevel)
        {
            levelToLoad = GlobalInGameData._pLevelToLoad;
        }
		GlobalInGameData._pLevelLoading = true;
		AsyncOperation levelLoader = Application.LoadLevelAdditiveAsync(levelToLoad);
		
		// Yielding the AsyncOperation resumes this coroutine only after the scene has finished
		// loading, so listeners are signalled once its objects exist.
		yield return(levelLoader);
		GlobalInGameData._pLevelLoading = false;
		
		onLoadComplete.SendSignals(this);
	}

}
