/*
 * Runs the side-selection screen: it starts the menu music once, and each side's handler sets the
 * player allegiance, switches music when needed, logs tracking, plays a select sound and returns
 * to the main menu.
 */
using UnityEngine;

public class ScreenControllerSelectSide : ScreenController {
    
    #region PRIVATE FIELDS

    /// <summary>
    /// Latches once the menu music has been started by OnUpdateInherited.
    /// </summary>
    private bool isStarted = false;

    #endregion
    
    #region PUBLIC METHODS

    protected override void OnInitialiseInherited() {}
    protected override void OnScreenActivatedInherited() {}
    protected override void OnScreenDeactivatedInherited() {}

    protected override void OnLocationChangeInherited(string[] info) {}

    /// <summary>
    /// OnUpdate this screen controller.
    /// </summary>
    protected override void OnUpdateInherited()
    {
        if (isStarted)
        {
            return;
        }

        // Retries every frame until the sound manager exists. Music is only started when nothing
        // is playing, so while other music plays the latch stays unset and the check repeats.
        if (SoundManager.Instance == null)
        {
            return;
        }

        if (SoundManager.Instance.CurrentMusic == string.Empty)
        {
            SoundManager.Instance.PlayMusic("mu_menu_jedi");
            isStarted = true;
        }
    }

    protected override void OnFindGuiObjects() {}

    public void OnJediPressed() {

        // Presses are ignored while button input is not allowed.
        if (!_pAllowButtonInput){
            return;
        }

        //Sound
        string currentMusic = SoundManager.Instance.CurrentMusic;
        
        // The track only changes when a different track is playing; the allegiance is set in both
        // cases.
        if (currentMusic == "mu_menu_jedi"){
            ActorAllegiance._pPlayerAllegiance = GlobalDefines.ALLEGIANCE.JEDI;
            
        } else{
            SoundManager.Instance.FadeMusicOutAndPlay("mu_menu_jedi");
            ActorAllegiance._pPlayerAllegiance = GlobalDefines.ALLEGIANCE.JEDI;
        }

        // Update tracking metric
        Facades<TrackingFacade>.Instance.setMetricData("side", "Jedi");
        Facades<TrackingFacade>.Instance.LogCustomMetric("SelectJedi");

        SoundManager.Instance.PlayOneShotSoundGui("gu_select_jedi", 0.125f, true);


        FollowLink("MainMenu", true);
    }

    public void OnSithPressed() {
        
        if (!_pAllowButtonInput){
            return;
        }

        // Sound
        string currentMusic = SoundManager.Instance.CurrentMusic;
        
        // Mirrors OnJediPressed with the Sith track, allegiance and metrics.
        if (currentMusic == "mu_menu_sith"){
            ActorAllegiance._pPlayerAllegiance = GlobalDefines.ALLEGIANCE.SITH;
        } else {
            SoundManager.Instance.FadeMusicOutAndPlay("mu_menu_sith");
            ActorAllegiance._pPlayerAllegiance = GlobalDefines.ALLEGIANCE.SITH;
        }

        // Update tracking metric
        Facades<TrackingFacade>.Instance.setMetricData("side", "Sith");
        Facades<TrackingFacade>.Instance.LogCustomMetric("SelectSith");

        SoundManager.Instance.PlayOneShotSoundGui("gu_select_sith", 0.125f, true);

        FollowLink("MainMenu", true);
        
    }
    
    #endregion
}
