/*
 * On activation, shows the icon matching the player's allegiance and hides the other. The three
 * link buttons only log a warning.
 */
using UnityEngine;

public class ScreenControllerCoolStuff : ScreenController
{
	public GUIEd_Object sithIcon;
	public GUIEd_Object jediIcon;

	protected override void OnInitialiseInherited()
	{

	}

	protected override void OnScreenActivatedInherited()
	{
		// An allegiance outside these two cases leaves both icons as they were. Both icon fields
		// must be assigned, since they are dereferenced unchecked.
		switch(ActorAllegiance._pPlayerAllegiance)
		{
			case GlobalDefines.ALLEGIANCE.JEDI :
				jediIcon.gameObject.SetActive(true);
				sithIcon.gameObject.SetActive(false);
				break;

			case GlobalDefines.ALLEGIANCE.SITH :
				jediIcon.gameObject.SetActive(false);
				sithIcon.gameObject.SetActive(true);
				break;
		}
	}

	protected override void OnScreenDeactivatedInherited()
	{

	}

	protected override void OnLocationChangeInherited(string[] info)
	{

	}

	protected override void OnUpdateInherited()
	{

	}
	
	protected override void OnFindGuiObjects()
	{

	}

	public void OnBiosPressed()
	{
 		Debug.LogWarning("LINK OUT - Bios");		
 	}

	public void OnVideosPressed()
	{
		Debug.LogWarning("LINK OUT - Videos");
	}

	public void OnNewsPressed()
	{
		Debug.LogWarning("LINK OUT - News");
	}
}
