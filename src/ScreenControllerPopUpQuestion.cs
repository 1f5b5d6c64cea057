/*
 * Handles a yes/no pop-up: each answer logs its own tracking metric and returns to the main menu,
 * and yes also opens an external page first.
 */
using UnityEngine;

public class ScreenControllerPopUpQuestion : ScreenController {

    private const string _coolStuffUrl = "http://coolstuff.example/";

    protected override void OnInitialiseInherited() {
    }
    protected override void OnScreenActivatedInherited(){}
    protected override void OnScreenDeactivatedInherited(){}

    protected override void OnLocationChangeInherited(string[] info){}


    protected override void OnUpdateInherited(){
        // Returns early when hidden; nothing else runs either way.
        if (!CheckFlag(SCREENFLAG.IsVisible))
        {
            return;
        }
    }

    protected override void OnFindGuiObjects(){}
 
    
    /// <summary>
    /// Logs, opens the page, then leaves for the main menu, in that order.
    /// </summary>
    private void OnTick(){

        //Tracking
        Facades<TrackingFacade>.Instance.LogCustomMetric("CoolStuffYes");

        //Open URL.
        Application.OpenURL(_coolStuffUrl);

        FollowLink("MainMenu", true);
    }

    private void OnCross(){

        //Tracking
        Facades<TrackingFacade>.Instance.LogCustomMetric("CoolStuffNo");

        FollowLink("MainMenu", true);
    }


    public void OnShow(){}
    public void OnHide(){}
}
