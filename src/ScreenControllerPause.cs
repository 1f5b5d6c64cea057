/*
 * Freezes game time while the pause screen is shown, by storing Time.timeScale and setting it to
 * 0. The quit and replay handlers stop sound effects, tell the level's ScriptCoreController that
 * the level is finishing, and then move to another screen. Quit and help pick their target by
 * whether rank monitoring is on.
 */
using UnityEngine;
using Object=UnityEngine.Object;

public class ScreenControllerPause : ScreenController
{
	private float _originalTimeScale = 1f;
	
	protected override void OnInitialiseInherited()
	{
	}
	
	protected override void OnScreenActivatedInherited ()
	{
		
	}
	
	protected override void OnScreenDeactivatedInherited ()
	{
	}
	
	protected override void OnLocationChangeInherited(string[] info)
	{
		// The current scale is kept before zeroing, so the value in force before pausing is not
		// lost.
		_originalTimeScale = Time.timeScale;
		Time.timeScale = 0;
	}
		
	protected override void OnUpdateInherited()
	{
	}
	
	protected override void OnFindGuiObjects()
	{
	}
	
	//BUTTON LOGIC
	
	private void OnQuit()
	{
		if(SoundManager.Instance != null){
			SoundManager.Instance.StopAllSFX();
		}
		
		// If the named object or its component is missing, the notice is skipped but navigation
		// still happens.
		GameObject scriptGo = GameObject.Find(GlobalDefines.GameDefines._cNameScriptCoreController);
		if(scriptGo!=null)
		{
			ScriptCoreController sccScript = scriptGo.GetComponent<ScriptCoreController>();
			if(sccScript!=null)
			{
				sccScript.OnLevelFinish();
			}
		}
		
		// Rank-monitored play returns to the bonus picker; otherwise it returns to the main
		// mission picker.
		if(GlobalInGameData._pIsMonitoringRank)
		{
			FollowLink("MiniMissionSelect", true);
		}
		else
		{
			FollowLink("MissionSelect", true);
		}
	}
	
	protected override void OnHelpPressed()
	{
		if(GlobalInGameData._pIsMonitoringRank)
		{
			FollowLink("MiniLevel_Result", true);
		}
		else
		{
			FollowLink("GameBrief", true);
		}
	}
	
	private void OnReplay()
	{
		if(SoundManager.Instance != null){
			SoundManager.Instance.StopAllSFX();
		}
		
		GameObject scriptGo = GameObject.Find(GlobalDefines.GameDefines._cNameScriptCoreController);
		if(scriptGo!=null)
		{
			ScriptCoreController sccScript = scriptGo.GetComponent<ScriptCoreController>();
			if(sccScript!=null)
			{
				// Replay passes true to OnLevelFinish, unlike quit, and then goes to the building
				// screen.
				sccScript.OnLevelFinish(true);
			}
		}
		
		FollowLink("BuildingScreen", true);
	}
}
