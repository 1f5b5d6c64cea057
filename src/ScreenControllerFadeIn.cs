using UnityEngine;

public class ScreenControllerFadeIn : ScreenController
{
	#region Const Variables

	private const float _cOneOverFadeOutTime = 1.25f;
	private const float _cOneOverFadeInTime = 4.0f;

	#endregion

	#region Static Variables

	private static ScreenControllerFadeIn _instance;

	#endregion

	#region Public Variables

	public GUIEd_Object _imageEd;

	#endregion

	#region Private Variables

	private bool _doWaitFrame;
	private bool _isFading;
    private GlobalDefines.FADE_TYPE _fadeType = GlobalDefines.FADE_TYPE.FADE_OUT;
	private float _currentAlpha = 1.0f;
    private float _fadeLastRealTime;

    private MeshRenderer _screenRenderer;
    private GUIObjectImageData _backgroundImageData;

    #endregion

    #region Public Properties

    public bool _pShouldFadeIn
    {
        get
        {
            return (_fadeType == GlobalDefines.FADE_TYPE.FADE_IN);
        }
    }

    public bool _pShouldFadeOut
    {
        get
        {
            return (_fadeType == GlobalDefines.FADE_TYPE.FADE_OUT);
        }
    }

    public bool _pIsFading
    {
        get
        {
            return _isFading;
        }
    }

	public GlobalDefines.FADE_TYPE _pFadeType
	{
		set
		{
			_fadeType = value;
		}
	}

	public float _pCurrentFadeAlpha
	{
		get
		{
			return _currentAlpha;
		}
		set
		{
			_currentAlpha = Mathf.Clamp01(value);
            if (_backgroundImageData != null)
            {
                _backgroundImageData.alphaInShader = _currentAlpha;
            }
		}
	}

	public static ScreenControllerFadeIn _pInstance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(ScreenControllerFadeIn)) as ScreenControllerFadeIn;
			}

			return _instance;
		}
	}
	#endregion

	#region Screen Controller Base Function Overloads

	protected override void OnInitialiseInherited()
	{
        if (_imageEd != null)
        {
            _backgroundImageData = _imageEd._object.imageData;
        }

        if (_screenInspectorScript != null)
        {
            _screenRenderer = _screenInspectorScript.GetComponentInChildren<MeshRenderer>();
        }

        SetFlag(SCREENFLAG.UpdateEvenIfNotVisible, true);
	}

	protected override void OnScreenActivatedInherited()
	{
	}

	protected override void OnScreenDeactivatedInherited()
	{
	}

	protected override void OnLocationChangeInherited(string[] info)
	{
	}

	protected override void OnUpdateInherited()
	{
        float timeBetweenFrames;
        // we have to slip a frame if we were indeed doing an actual fade so that the clear screen is definitely rendered first before actually commencing the fade in
        if (_doWaitFrame == true || (_pShouldFadeIn && _pCurrentFadeAlpha >= 1.0f) || (_pShouldFadeOut && _pCurrentFadeAlpha <= 0.0f))
        {
            _doWaitFrame = false;
            return;
        }

        // count how much the alpha needs to change to before fade completely animates within a fixed amount of time..
        timeBetweenFrames = Time.realtimeSinceStartup - _fadeLastRealTime;
        _fadeLastRealTime = Time.realtimeSinceStartup;

        // if we're fading in, then just add - otherwise subtract
        _pCurrentFadeAlpha += (timeBetweenFrames * (_pShouldFadeIn ? _cOneOverFadeInTime : -_cOneOverFadeOutTime));

        // We are doing a fade to transparent so the screen is NOT fading
        // and shouldn't be rendered anymore until we aren't transparent anymore as that would be
        // a waste of CPU/GPU and cause memory/performance issues
        // if we've reached transparent, then clear the screen.
        if(_pCurrentFadeAlpha <= 0.0f && _pShouldFadeOut == true)
        {
            _screenRenderer.enabled = false;	// hide texture.
            _isFading = false;
        }
        else if (_pCurrentFadeAlpha >= 1.0f && _pShouldFadeIn == true)
        {
            _isFading = false;
        }
    }

	protected override void OnFindGuiObjects()
	{}

	#endregion

	#region Public Utility Functions

	public void FadeOut()
	{
		if(_screenRenderer != null)
		{
			_fadeType = GlobalDefines.FADE_TYPE.FADE_OUT;
			_currentAlpha = 1.0f;
            _fadeLastRealTime = Time.realtimeSinceStartup;
			_isFading = true;
            _screenRenderer.enabled = true;
		}
	}

	public void FadeIn()
	{
		if(_screenRenderer != null)
		{
			_fadeType = GlobalDefines.FADE_TYPE.FADE_IN;
			_currentAlpha = 0.0f;
            _fadeLastRealTime = Time.realtimeSinceStartup;
			_isFading = true;
            _screenRenderer.enabled = true;
		}
	}

    public void Blacken()
    {
        if (_screenRenderer != null)
        {
            _pCurrentFadeAlpha = 1.0f;
            _screenRenderer.enabled = true;
        }
    }

	#endregion

}
