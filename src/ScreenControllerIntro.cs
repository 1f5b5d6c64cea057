/// <summary>
/// Script responsible for controlling the Intro screen.
/// </summary>

using UnityEngine;

public class ScreenControllerIntro : ScreenController 
{
	/// <summary>
	/// Override function called to initialise the screen.
	/// </summary>
	protected override void OnInitialiseInherited()
	{

	}
	
	/// <summary>
	/// Override function called when the screen is being activated.
	/// </summary>
	protected override void OnScreenActivatedInherited()
	{

	}

	/// <summary>
	/// Override function called when another screen is requesting 
	/// that the current screen is deactivated.
	/// </summary>
	protected override void OnScreenDeactivatedInherited()
	{

	}
	
	/// <summary>
	/// Override function called when a location within the front end flow graph has changed.
	/// </summary>
	/// <param name='info'>
	/// Information about the new location.
	/// </param>
	protected override void OnLocationChangeInherited(string[] info)
	{
	}
	
	/// <summary>
	/// Override function called to update the screen.
	/// </summary>
	protected override void OnUpdateInherited()
	{

	}

	protected override void OnFindGuiObjects()
	{

	}
}
