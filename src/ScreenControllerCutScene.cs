/*
 * Has no lifecycle logic. Its only action is the skip button, which follows the link to
 * "GameBrief" with true as FollowLink's second argument.
 */
using UnityEngine;

public class ScreenControllerCutScene : ScreenController
{
	#region Screen Controller Base Function Overloads

	protected override void OnInitialiseInherited()
	{}

	protected override void OnScreenActivatedInherited()
	{}

	protected override void OnScreenDeactivatedInherited()
	{}

	protected override void OnLocationChangeInherited(string[] info)
	{}

	protected override void OnUpdateInherited()
	{
	}

	protected override void OnFindGuiObjects()
	{}

	#endregion

	#region Public Button Delegate Methods

	public void OnSkipPressed()
	{
		FollowLink("GameBrief", true);
	}

	#endregion
}
