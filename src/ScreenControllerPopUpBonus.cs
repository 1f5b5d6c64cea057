/*
 * Fills a bonus pop-up with platform-specific titles, a mission letter and images whenever its
 * location changes, treating the editor the same as the web player. OnFindGuiObjects resolves the
 * seven editor references first, and any that remain null are skipped.
 */
using UnityEngine;

public class ScreenControllerPopUpBonus : ScreenController {
    public GUIEd_Object _txtTitle_Ed;
    public GUIEd_Object _txtSubTitle_Ed;
    public GUIEd_Object _txtMissionLetter_Ed;
    public GUIEd_Object _imageA_Ed;
    public GUIEd_Object _imageB_Ed;
    public GUIEd_Object _imageApple_Ed;
    public GUIEd_Object _imageAndroid_Ed;

    private GUIObject _txtTitle;
    private GUIObject _txtSubTitle;
    private GUIObject _txtMissionLetter;
    private GUIObject _imageA;
    private GUIObject _imageB;
    private GUIObject _imageApple;
    private GUIObject _imageAndroid;

    /// <summary>
    /// Title and subtitle texts for each platform, chosen by OnLocationChangeInherited; they
    /// default to empty.
    /// </summary>
    public string _titleMobile = string.Empty;
    public string _titleWeb = string.Empty;
    public string _subTitleMobile = string.Empty;
    public string _subTitleWeb = string.Empty;

    protected override void OnInitialiseInherited() {}
    protected override void OnScreenActivatedInherited() {}
    protected override void OnScreenDeactivatedInherited() {}

    protected override void OnLocationChangeInherited(string[] info) {
        // True in the web player or the editor, and false on every other platform.
        bool bIsWeb = ( (Application.isWebPlayer == true) || (Application.isEditor == true) );

        if (_txtTitle != null)
        {
            _txtTitle.guiText = (bIsWeb == true) ? _titleWeb : _titleMobile;
        }

        if (_txtSubTitle != null)
        {
            _txtSubTitle.guiText = (bIsWeb == true) ? _subTitleWeb : _subTitleMobile;
        }

        if (_txtMissionLetter != null)
        {
            // The letter is "B" on web and "A" otherwise.
            _txtMissionLetter.guiText = (bIsWeb == true) ? "B" : "A";
        }

        if (_imageA != null)
        {
            // Image A shows only off the web, while image B and both store icons show only on web.
            _imageA.active = !bIsWeb;
        }

        if (_imageB != null)
        {
            _imageB.active = bIsWeb;
        }

        if (_imageApple != null)
        {
            _imageApple.active = bIsWeb;
        }

        if (_imageAndroid != null)
        {
            _imageAndroid.active = bIsWeb;
        }
    }

    protected override void OnUpdateInherited() {}

    protected override void OnFindGuiObjects() {
        FindSingleGuiObject(ref _txtTitle_Ed, ref _txtTitle);
        FindSingleGuiObject(ref _txtSubTitle_Ed, ref _txtSubTitle);
        FindSingleGuiObject(ref _txtMissionLetter_Ed, ref _txtMissionLetter);
        FindSingleGuiObject(ref _imageA_Ed, ref _imageA);
        FindSingleGuiObject(ref _imageB_Ed, ref _imageB);
        FindSingleGuiObject(ref _imageApple_Ed, ref _imageApple);
        FindSingleGuiObject(ref _imageAndroid_Ed, ref _imageAndroid);
    }

    public void OnShow() {}
    public void OnHide() {}
}
