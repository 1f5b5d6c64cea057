/*
 * Chooses the main scene by device memory and, on Android, sends its launch signals only once the
 * main expansion package is found on the device. If the package is missing, it starts a fetch, and
 * Update checks once more 1.5 seconds of real time later. The signals go out only if the package
 * is present then. Off Android, no signals are sent from here.
 */
using UnityEngine;
using System.Collections;

public class SendSignalsOnAwakeCheckPlatform : MonoBehaviour
{
	public SceneLoader loader;
	public SignalSender signals;

	private bool _fetchedObb;
	private float _timeOfFetch;
	private string _expPath;

	void Start ()
	{
		// systemMemorySize is in megabytes. Under 256 selects the low-memory scene and sets
		// IS_MONO_SCREEN_MODE.
		bool mobHasLowMem = SystemInfo.systemMemorySize < 256;
		GUILayoutFacade.IS_MONO_SCREEN_MODE = mobHasLowMem;

		loader.levelName = mobHasLowMem ? "MainLowMemory" : "Main";
		
		// only run on android
		if ( GooglePlayDownloader.RunningOnAndroid () )
		{
			_expPath = GooglePlayDownloader.GetExpansionFilePath();
			if ( _expPath != null )
			{
				Debug.Log("Google Play Downloader: expansion path = "+_expPath);

				string mainPath = GooglePlayDownloader.GetMainOBBPath( _expPath );
				Debug.Log (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring( _expPath.Length ));
				
				if ( mainPath == null ) 
				{
					Debug.Log ( "Fetching OBB ..." );
					GooglePlayDownloader.FetchOBB();
					_fetchedObb = true;
					_timeOfFetch = Time.realtimeSinceStartup;
				}
				else
				{
					signals.SendSignals ( this );
				}
			}
			else
			{
				Debug.LogWarning ("Google Play Downloader: no expansion file path found");
			}
		}
	}

	void Update ()
	{
		// apparently OBB fetching doesnt return a signal when done. 
		if ( _fetchedObb && Time.realtimeSinceStartup - _timeOfFetch >= _timeToDelay )
		{
			// Cleared first, so this check runs at most once per fetch. realtimeSinceStartup keeps
			// the wait independent of time scale.
			_fetchedObb = false;

			_expPath = GooglePlayDownloader.GetExpansionFilePath();
			if ( _expPath != null )
			{
				Debug.Log("Google Play Downloader: expansion path attempt 2 = "+_expPath);

				string mainPath = GooglePlayDownloader.GetMainOBBPath( _expPath );
				Debug.Log (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring( _expPath.Length ));
				
				if ( mainPath != null ) 
				{
					signals.SendSignals ( this );
				}
				else
				{
					Debug.Log ( "OBB apparently fetched but it cant be found on device.");
				}
			}
			else
			{
				Debug.LogWarning ("Google Play Downloader: no expansion file path found");
			}
		}
	}

	protected IEnumerator PostFetchOBB ()
	{
		string mainPath;
		do
		{
			yield return new WaitForSeconds ( 1.0f );
			mainPath = GooglePlayDownloader.GetMainOBBPath( _expPath );
			Debug.Log ( "Waiting for OBB ... " + mainPath );
		}
		while ( mainPath == null );

		Debug.Log ( "Fetching OBB done, sending launch signals.");
		
		signals.SendSignals ( this );
	}

	const float _timeToDelay = 1.5f;
}
