using UnityEngine;
using System.Collections.Generic;
using DeepThought;

/// <summary>
/// Main core class for GUIBuilder.
/// Handles layout and font creation, and refresh of GUIEd_Screens.
/// Handles events that apply to the layout as a whole, e.g. OnLocalisationLoaded.
/// 
/// 1. Assets are laid out in the scene using the GUIEd_Screen components attached to children of this game object.
/// 2. Refresh is called, which starts creating the layout facade.
/// 3. Assets are built from GUIEd_Asset classes (image, rectangle, button, text, etc.)
///   added to GUIEd_Screen children of this game object.
/// 
/// </summary>
// Execute editor script even when not playing
[ExecuteInEditMode]
public class GUIEd_Layout : MonoBehaviour
{
	// Static instance variable
	private static GUIEd_Layout _instance;
	public static GUIEd_Layout Instance
	{
		get
		{
			// If instance has not been set, find it
			if(_instance == null)
				_instance = FindObjectOfType(typeof(GUIEd_Layout)) as GUIEd_Layout;
				
			return _instance;
		}
		set{ _instance = value; }
	}
	
	//------------------------------------------------------------
	// Global values
	private const float REFRESH_AFTER_RESIZE_DELAY = 1.0f;
	public Camera GuiCamera;
	
	// Underlying facade
	private GUILayoutFacade _facade;

	//------------------------------------------------------------
	// Fonts
	public FontPack[] fonts;
	
	
	//------------------------------------------------------------
	// Screens
	public int currentScreen;
	private int _currentScreen;
	public List<GUIEd_Screen> screens;
	public string[] screenNames;
	public bool refresh;
	public bool dirtyObject;
	
	//------------------------------------------------------------
	// Localisation	
	public string currentLanguage = "EN_UK";
	private string _currentLanguage;
	public string localisationXML = "http://localisation.example/screens.xml";

	//------------------------------------------------------------
	// Asset root folder, i.e. with Fonts/Images/Prefabs folders
	public string assetRoot;
	
	// Whether we are building the gui game objects for this screen
	private bool _buildAssets;
	
	public bool buildAssets
	{
		get{ return _buildAssets; }
	}
	
	void Start()
	{
		Instance = this;
		
		_currentScreen = currentScreen;
		_currentLanguage = currentLanguage;

		if(Application.isPlaying)
			return;
				
		Refresh(false);
	}

	public void Refresh(bool force = false)
	{
		if(Application.isPlaying)
			return;

		_buildAssets = false;

		// Clear the facade updaters (which are all the assets)
		GUIEd_ExternalUpdater.Instance.Clear();
		
		CreateLayout(force);
	}

	private float lastResizeTime = System.Single.PositiveInfinity;
	
	private float prevScreenWidth;
	private float prevScreenHeight;
	
	/// <summary>
	/// Create the gui layout with the specified window surface dimensions (width, height).
	/// </summary>
	private void CreateLayout(bool force)
	{
		if(Application.isPlaying)
			return;

		if(fonts == null || fonts.Length == 0)
		{
			Debug.LogError("Cannot create a ui layout facade with no fonts!");
			return;
		}
		
		GUIEd_Camera cam = GuiCamera.GetComponent<GUIEd_Camera>();
		cam.Refresh();
		
		float screenWidth = cam.Width;
		float screenHeight = cam.Height;
		
		// If no facade exists, we need to create it
		if(force || Facades<GUILayoutFacade>.Instance == null)
		{
			if(Debug.isDebugBuild)
				Debug.Log("Creating layout: (" + screenWidth + ", " + screenHeight + ")");

			DeepThoughtApplicationBinder.StaticInitialise();
			GUILayoutFacade.StaticInitialise();
			GUIFont.StaticInitialise(-1, fonts);

			string fontNames = string.Format("<GUILayoutFacade name=\"guiLayoutFacade\" debugMaterial=\"Materials/Debug/DebugRender\">"
				+ "<node name=\"root\"/>"
				+ "<node name=\"fonts\" default=\"{0}\">",
				fonts[0].name);
			int _numFonts = fonts.Length;
			for(int ifont = 0; ifont < _numFonts; ifont++)
			{
				fontNames += string.Format("<GUIFont name=\"{0}\" value=\"{0}\"/>",
				 	fonts[ifont].name);
			}
			fontNames += "</node></GUILayoutFacade>";
			
			_facade = Neuron.generate(fontNames, null) as GUILayoutFacade;
			// Post an initialise message so the unreference XML can be created
			_facade.message("<node name=\"initialise\"/>");

			// Must set the dimensions before refreshing anything
			// Set the screen dimensions
			_facade.SetScreenDimensions(screenWidth, screenHeight);
			
			// Create the GUI render facade
			// Stereography tweak: gui cameras start at depth 10
			Neuron.generate("<GUIRenderFacade name=\"guiRenderFacade\"><node name=\"guiCameras\" guiCamStartDepth=\"10\"/></GUIRenderFacade>", null);
		
			// Register this facade as the GUI Layout facade so assets can use it to add
			//  theselves as updaters (they are added in awake which may have been called already)
			Facades<GUILayoutFacade>.Register( _facade );

			// Create the localisation facade to load text for assets as they are created
			LocalisationFacade.StaticInitialise(this);
			
			string localization = "<LocalisationFacade name=\"localisationFacade\">";
			// Load localisations with the current language and no prefix
			localization += "<node name=\"currentLanguage\" value=\"" + currentLanguage + "\" />";
			// Don't use warnings in localisations
			localization += "<node name=\"useWarnings\" value=\"false\" />";
			// Don't show the 'key=text' debug messages (key value = text value)
			localization += "<node name=\"useDoubleText\" value=\"false\" />";			

			// Special fontset definitions for localisation create the chinese, japanese, russian and korean characters			
			localization += "<node name=\"fontsets\"><node name=\"Chinese\" values=\"ZHSI\"/></node>";
			localization += "<node name=\"fontsets\"><node name=\"Japanese\" values=\"JP\"/></node>";
			localization += "<node name=\"fontsets\"><node name=\"Korean\" values=\"KO\"/></node>";
			localization += "<node name=\"fontsets\"><node name=\"Russian\" values=\"RU\"/></node>";

			// 'nodesAsNames' flag tells localisation to use node names as language Keys
			localization += "<xml name=\"localisationXML\" value=\"" + localisationXML 
				+ "\" create=\"self\" nodesAsNames=\"true\"/>";
			localization += "</LocalisationFacade>";
				
			Neuron.generate(localization, null);
		}
		
	}

	public void OnLocalisationLoaded()
	{
		Facades<LocalisationFacade>.Instance.Language = currentLanguage;
		
		Facades<GUILayoutFacade>.Instance.OnLocalisationLoaded(true);
		
		RefreshScreenArrays();

		int iscreen = 0;
		foreach(GUIEd_Screen screen in screens)
		{
			// Refresh the current screen (taking into account whether localisation asked for it first)
			if(iscreen == _currentScreen)
			{
				// Activate screen (may be off)
				screen.gameObject.SetActive(true);
				screen.Refresh();
				// The asset holder is optional and not created/required when playing
				//  each asset is associated with a screen
				if(screen._object != null)
				{
					screen._object.gameObject.SetActive(true);
				}
			}
			else
			{
				screen.gameObject.SetActive(false);
				if(screen._object != null)
				{
					screen._object.gameObject.SetActive(false);
				}
			}

			iscreen++;
		}
		
		GetLanguages();
	}
	
	private void RefreshScreenArrays()
	{
		int childCount = transform.childCount;
		
		screens.Clear();

		int iscreen = 0;
		for(iscreen = 0; iscreen < childCount; iscreen++)
		{
			GameObject child = transform.GetChild( iscreen ).gameObject;
			GUIEd_Screen screen = child.GetComponent<GUIEd_Screen>();
			if(screen != null)
			{
				screens.Add(screen);
			}
		}
		
		if(screens.Count > 0)
		{
			iscreen = 0;
			screenNames = new string[screens.Count];
			foreach(GUIEd_Screen screen in screens)
			{
				screenNames[iscreen++] = screen.name;
			}
		}
		else
		{
			screenNames = new string[]{"no screens"};
		}
	}

	// Get the current GUIEd_Screen
	public GUIEd_Screen CurrentScreen
	{
		get
		{
			return screens[ _currentScreen ];
		}
	}
	
	public GUIEd_Screen OnChangeScreen()
	{
		int iscreen = 0;
		GUIEd_Screen curScreen = null;
		foreach(GUIEd_Screen screen in screens)
		{
			screen.gameObject.SetActive(iscreen == _currentScreen);
			if(iscreen == _currentScreen)
			{
				curScreen = screen;
			}
			iscreen++;
		}

		Refresh(false);
		
		return curScreen;
	}
	
	public void Build()
	{
		int iscreen = 0;
		
		// Clear the facade updaters
		GUIEd_ExternalUpdater.Instance.Clear();
		
		_buildAssets = true;
		
		foreach(GUIEd_Screen screen in screens)
		{
			if(iscreen == _currentScreen)
			{
				// Activate screen (may be off)
				screen.gameObject.SetActive(true);
				screen.Refresh();
				// The asset holder is optional and not created
				//  each asset is associated with a screen
				if(screen._object != null)
				{
					screen._object.gameObject.SetActive(true);
				}
			}
			else
			{
				screen.gameObject.SetActive(false);
				if(screen._object != null)
				{
					screen._object.gameObject.SetActive(false);
				}
			}
			
			iscreen++;
		}


		_buildAssets = false;
	}

	public string[] GetLanguages()
	{
		if(Facades<LocalisationFacade>.Instance != null)
		{
			Neuron lists = Facades<LocalisationFacade>.Instance.GetMetadata("Languages", "list");
			if(lists != null)
			{
				string languageList = lists.Text;

				if(languageList != null)
				{
					return languageList.Split(new char[]{'|'});
				}
				return new string[]{"language list empty"};
			}
			return new string[]{"no languages list"};
		}
		return new string[]{"loading languages..."};
	}
	
	private void UpdateNodeValues()
	{
		if(_currentLanguage != currentLanguage)
		{
			_currentLanguage = currentLanguage;
			// Recreate with the current language from the inspector
			CreateLayout(true);
		}
		
		if(_currentScreen != currentScreen)
		{
			_currentScreen = currentScreen;

			OnChangeScreen();
		}
	}
}
