/*
 * Shows one achievement's details: on activation it reads the selected icon index, title and
 * description from global popup data and displays them. Initialise records the instance for static
 * access, and the close button navigates back to the achievements screen.
 */
using UnityEngine;

public class ScreenControllerAchievementDetails : ScreenController
{
	private static ScreenControllerAchievementDetails _instance;
	
	// GUI OBJECTS
	
	public GUIEd_Object achievementNameLbl;
	public GUIEd_Object achievementDescriptionLbl;
	
	public GUIEd_Object[] achi_Icons;
	/// <summary>
	/// Set only on activation; before then it is 0, so SetAchievementDetails hides no icons.
	/// </summary>
	private int numAchiIcons;
		
	public static ScreenControllerAchievementDetails _pInstance
	{
		get
		{
			return _instance;
		}
	}
	
	// INHERITED METHODS
	protected override void OnInitialiseInherited()
	{
		_instance = this;
	}
	
	protected override void OnScreenActivatedInherited()
	{
		numAchiIcons = achi_Icons.Length;
		SetAchievementDetails(GlobalInGameData._pAchiPopupIcon, GlobalInGameData._pAchiPopupTitle, GlobalInGameData._pAchiPopupDesc);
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
	
	// END GUI HANDLING
	
	public void OnCloseDetailsPanelPressed()
	{
		FollowLink("Achievements");
	}
	
	/// <summary>
	/// Every icon is hidden before the chosen one is shown, so only one is visible; ShowIcon must
	/// be a valid index into achi_Icons or the array access throws.
	/// </summary>
	public void SetAchievementDetails(int ShowIcon, string AchievementTitle, string AchievementDescription)
	{
		for(int d = 0; d < numAchiIcons; d++)
		{
			achi_Icons[d].gameObject.SetActive(false);
		}
		
		achi_Icons[ShowIcon].gameObject.SetActive(true);
		
		// The title and description are assigned to textid rather than displayed text.
		achievementNameLbl.textid = AchievementTitle;
		achievementDescriptionLbl.textid = AchievementDescription;
	}
}
