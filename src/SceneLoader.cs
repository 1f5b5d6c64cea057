using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the scene levelName in the background when a signal arrives (OnSignal), and reports how far the load has
/// got for the splash screen's loading bar.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	#region Members
	public string levelName;

	private AsyncOperation _levelLoader;
	#endregion

	#region Implementation
	/// 0 before the load starts, 1 once it is done.
	public float getLoadProgess()
	{
		if (_levelLoader == null)
		{
			return 0f;
		}
		return _levelLoader.isDone ? 1f : _levelLoader.progress;
	}

	private void OnSignal()
	{
		if (_levelLoader == null)
		{
			StartCoroutine(LoadLevel());
		}
	}

	private IEnumerator LoadLevel()
	{
		Debug.Log("SceneLoader::LoadLevel - loading " + levelName);
		_levelLoader = Application.LoadLevelAsync(levelName);
		yield return _levelLoader;
	}
	#endregion
}
