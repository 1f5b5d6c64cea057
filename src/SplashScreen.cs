/*
 * Shows a persistent loading overlay. Awake claims the single static instance, loads the splash
 * texture from Resources, builds a one-pixel background and lays out the rectangles. Each OnGUI
 * call fills the screen with the background, redoes the layout if the screen size changed, then
 * draws the splash image, the bar backing and a bar filled from the scene loader's progress in
 * small steps.
 */
using UnityEngine;

/// <summary>
/// <para>Simple class for displaying a splash screen and possibly a loading bar.</para>
/// </summary>
public class SplashScreen : MonoBehaviour
{
	/// <summary>
	/// Largest step the drawn fill can move per OnGUI call, as a fraction of the full bar width.
	/// </summary>
	private const float _cArtificialIncreasMultiplier = 0.01f;

	public static SplashScreen Instance;
	public SceneLoader sceneLoader;
	public string defaultSplashImageLocation;
	public string[] iOSSplashImageLocations;
	public Texture2D loadingBarBackground, loadingBar;
	public Color backgroundColour = Color.black;

	private Rect loadingBarRect = new Rect(0f, 0f, 0f, 0f);
	private Rect displayRect = new Rect(0f, 0f, 0f, 0f);
	private float _lastWidth, _lastHeight;
	private float _lastProgress;

	private Texture2D splashImage;
	private Texture2D backgroundTexture;

	//--Sets up the instance, loads the splash image and creates the background texture
	private void Awake()
	{
		// A newer splash screen replaces an older one, so at most one survives scene loads.
		if (Instance != null)
		{
			Instance.DestroySplashScreen();
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		_lastProgress = 0f;
		//--Load in the appropriate splash screen 
		splashImage = Resources.Load(defaultSplashImageLocation) as Texture2D;

		// A 1x1 texture drawn over the whole screen stretches into a solid fill of
		// backgroundColour.
		backgroundTexture = new Texture2D(1, 1);
		backgroundTexture.SetPixel(0, 0, backgroundColour);
		backgroundTexture.Apply();

		calculateDisplayRect();
	}

	private void OnDestroy()
	{
		if (backgroundTexture != null)
		{
			Destroy(backgroundTexture);
		}
		// Unity destroys the replaced instance only after Awake has pointed Instance at its
		// successor, so this check stops that late OnDestroy from clearing the new instance.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void DestroySplashScreen()
	{
		if (splashImage != null)
		{
			Resources.UnloadAsset(splashImage);
		}
		Destroy(gameObject);
	}

	//--Size the displayable rectangles and align them to the screen
	private void calculateDisplayRect()
	{
		if (splashImage != null)
		{
			//--Set up the rect used for displaying the splash screen
			displayRect.width = splashImage.width;
			displayRect.height = splashImage.height;
			displayRect.x = (Screen.width - displayRect.width) * 0.5f;
			displayRect.y = (Screen.height - displayRect.height) * 0.5f;
		}

		//--Check that the pointer to the loading bar exist
		if (loadingBarBackground != null || loadingBar != null)
		{
			//--Set up the sizes and positions that the images will display at
			loadingBarRect.width = loadingBar != null ? loadingBar.width : loadingBarBackground.width;
			// Scales the bar width with screen width: on a 1050-pixel-wide screen the texture
			// width is doubled.
			loadingBarRect.width = loadingBarRect.width * (Screen.width / 525f);
			loadingBarRect.height = loadingBar != null ? loadingBar.height : loadingBarBackground.height;
			loadingBarRect.x = (Screen.width - loadingBarRect.width) * 0.5f;
			// Places the bar 80% of the way down the free vertical space rather than centred.
			loadingBarRect.y = (Screen.height - loadingBarRect.height) * 0.8f;
		}

		//--Store these values in case they ever change
		_lastWidth = Screen.width;
		_lastHeight = Screen.height;
	}

	//--Draws the background, the splash image and the loading bar
	private void OnGUI()
	{
		//--Display the background
		GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), backgroundTexture);

		//--Check for the screen size changing 
		if (Screen.width != _lastWidth || Screen.height != _lastHeight)
		{
			calculateDisplayRect();
		}

		//--Check that the pointer to the splash image exist
		if (splashImage != null)
		{
			//--Draw the splash screen
			GUI.DrawTexture(displayRect, splashImage);
		}

		//--Check that the pointer to the loading bar exist
		if (loadingBarBackground != null)
		{
			//--Draw the loading bar background
			GUI.DrawTexture(loadingBarRect, loadingBarBackground);
		}

		if (loadingBar != null && sceneLoader != null)
		{
			// Keeps the fill rising by at most the step each call: with last 0.30 and loader 0.90
			// it clamps to 0.31, and with the loader still at 0.30 the step is added to reach
			// 0.31.
			float progress = Mathf.Clamp(sceneLoader.getLoadProgess(), _lastProgress, _lastProgress + _cArtificialIncreasMultiplier);
			if (progress <= _lastProgress)
			{
				progress += _cArtificialIncreasMultiplier;
			}
			_lastProgress = progress;
			
			//--Display how far along in the loading the game is using the loadingbar
			Rect r = loadingBarRect;
			r.width = loadingBarRect.width * _lastProgress;
			GUI.DrawTexture(r, loadingBar);
			// Once the fill is full it restarts from zero, so the next call draws an empty bar
			// again.
			if (_lastProgress >= 1f)
				_lastProgress = 0f;
		}
	}
}
