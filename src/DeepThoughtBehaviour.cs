using System;
using System.Collections;
using DeepThought;
using UnityEngine;

/// Gameobject for use in seeding Deep Thought from within unity, whilst also providing Initialisation operations such as
/// registering the Uplink & loading in prefabs.
[RequireComponent(typeof(XMLLoaderBehaviour))]
public sealed class DeepThoughtBehaviour : MonoBehaviour
{
	public delegate void ReturnFunction();
	
	#region Members

	static private DeepThoughtBehaviour _instance;
	private DeepThoughtRoot _rootNode;
	
	private XMLLoaderBehaviour _xmlLoader;
	
	public TextAsset rootXml;
	public bool createUplink;
	public int uplinkPort = 2012;
	public GameObject[] preInitialisationPrefabs;
	public GameObject[] delayedInitialisationPrefabs;
	public GameObject[] launchPrefabs;
	public GameObject[] launchPrefabs_Web;
	public GameObject[] launchPrefabs_Mobile;
	
	public bool allowAllDomains = true;
	public string[] trustedDomains;
	
	#endregion Members

	#region Properties

	static public DeepThoughtBehaviour Instance { 
		get {
			if( _instance == null ) {
				_instance = FindObjectOfType(typeof(DeepThoughtBehaviour)) as DeepThoughtBehaviour;
			}
			return _instance; 
		}
	}

	// gets the root node for deep thought within Unity
	public DeepThoughtRoot RootNeuron
	{
		get {
			return _rootNode; 
		}
	}

	public XMLLoaderBehaviour XMLLoader
	{
		get {
			// get xmlloader if not already got it
			if( _xmlLoader == null ) {
				_xmlLoader = GetComponent<XMLLoaderBehaviour>();
			}
			return _xmlLoader;
		}
	}
	#endregion Properties



	private bool CheckTrustedDomains()
	{
		if(Debug.isDebugBuild || Application.isEditor || allowAllDomains)
		{
			Debug.Log("Not Checking Trusted Domains");
			return true;
		}
		
		if(trustedDomains == null || trustedDomains.Length == 0)
		{
			//Developer hasn't setup allowed domains so let anything through
			return true;
		}
		foreach(string domain in trustedDomains)
		{
			if(Application.absoluteURL.StartsWith(domain))
			{
				Debug.Log("Application is running on allowed domain: " + domain);
				return true;
			}	
		}	
		
		return false;
	}
	
	#region Manager

	/// initialisation
	void Awake()
	{
		// only want 1 deep thought
		if (!CheckTrustedDomains())
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		if( FindSceneObjectsOfType(typeof(DeepThoughtBehaviour)).Length > 1 ) {
			if(Debug.isDebugBuild)
				Debug.Log("Deep Thought already initialised: skipping "+gameObject.name);
			
			Destroy(gameObject);
			return;
		}
		_instance = this;

        // Create a simple black texture for fading
        blackTexture = new Texture2D(1, 1);
        blackTexture.SetPixel(0, 0, Color.black);
        blackTexture.Apply();

        // make Deep Thought persist
        // we need the GO { DeepThough, CameraPostRender, EventSystem }
        DontDestroyOnLoad(this.gameObject);
		
		// make Deep Thought behaviour build the Neuron Factory classes
		gameObject.SendMessage("BindApplicationNeurons");
		
		// load the root xml file into a Neuron (uses the factory lookups to create their corresponding classes)
		try 
		{
			_rootNode = DeepThought.Neuron.generate(rootXml.text) as DeepThoughtRoot;
		} catch (Exception e) 
		{
			if(Debug.isDebugBuild)
				Debug.LogError("Problem initialising Deep Thought hierarchy: "+e);
			_rootNode = null;
			
			return;
		}

		if( createUplink ) 
		{
			try {
				if(Debug.isDebugBuild)
					Debug.Log("Attempting Deep Thought Inspector Uplink on port "+uplinkPort);
				
				_rootNode.add(String.Format("<UplinkFacade name=\"uplinkFacade\" port=\"{0}\" broadcastAddress=\"127.0.0.1\"/>", uplinkPort));
				
				if(Debug.isDebugBuild)
					Debug.Log("Deep Thought Inspector initialised on uplink port "+uplinkPort);
				
			} catch(Exception e) {
				if(Debug.isDebugBuild)
					Debug.LogWarning( "Problem Initialising Uplink, is the port being used? : \n"+e );
			}
		}
	}


	/// start load sequence (so we can async the loads if required e.g. on web)
	void Start() 
	{
        StartCoroutine(LoadPrefabs());
    }
	
	
	
	/// load any gameobjects that are already in the project
	IEnumerator LoadPrefabs() 
	{
		Debug.Log ("Loading Prefabs");
		
		// pre init items (which non-editor users will not normally modify but is a seam if they need to)
		foreach(GameObject prefab in preInitialisationPrefabs) {
			Instantiate(prefab);
			yield return new WaitForEndOfFrame();
		}

		// initialises DT now this has been set if no errors
		if (_rootNode == null)
		{
			Debug.LogError("Deep Thought root neuron not available: skipping initialisation");
			yield break;
		}
		_rootNode.Initialise(this);

		// any prefab above here (in the editor) simply will begin the initialisation process e.g.
		// the LUFConfig.prefab will load it's corresponding hierarchy/config data for the DT facade to read

		// keep checking for the presence of certain nodes to keep the app moving on to the next stage
		while(_rootNode.tryGetChild("config") == null)
		{
			yield return new WaitForEndOfFrame();
		}
		Debug.Log ("Config Loaded");

		while (_rootNode.LocalisationLoaded == false) 
		{
			yield return new WaitForEndOfFrame();
		}
		Debug.Log("Localisation Loaded");

		// launchPrefabs load after the XML has been unfolded and processed...
		foreach(GameObject prefab in launchPrefabs) {
			Instantiate(prefab);
			yield return new WaitForEndOfFrame();
		}

		// grab and run by scene initialise components
		GetComponent<GameSceneInitialise>().Initialise();

		// load prefabs after all the above have finished initialising
		foreach(GameObject prefab in delayedInitialisationPrefabs) 
		{
			Instantiate(prefab);
			yield return new WaitForEndOfFrame();
		}
		
		foreach(GameObject prefab in launchPrefabs_Mobile) 
		{
			Instantiate(prefab);
			yield return new WaitForEndOfFrame();
		}

        if(AmmoPool._pInstance == null)
	    {
	        Debug.LogWarning("DeepThoughtBehaviour::LoadPrefabs - ammo pool cant be found. ");
	    }

        // clear xml tables
        Xml.Release();
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

        yield return null;
    }

	/// run through nodes
	/// DYNAMIC TIME-STEP
	void Update()
	{
		// _rootNode might not be initialised especially when in the editor as theres no mechanism to
		// cancel LoadPrefabs and it's dependency on _rootNode.Initialise();
		if (_rootNode == null) 
		{
			return;
		}
		_rootNode.Update();
	}
	
	/// run through nodes
	/// DYNAMIC TIME-STEP (AFTER UPDATE)
	void LateUpdate()
	{
		// _rootNode might not be initialised especially when in the editor as theres no mechanism to
		// cancel LoadPrefabs and it's dependency on _rootNode.Initialise();
		if (_rootNode == null) 
		{
			return;
		}
		_rootNode.LateUpdate();
	}

	/// run through nodes
	void OnDrawGizmos()
	{
		if (_rootNode == null) 
		{
			return;
		}
		_rootNode.DrawGizmos();
	}

	void OnGUI()
	{
        if (totalFadeAlpha <= 0)
            return;

        float oldA = GUI.color.a;
        float newAlpha = Mathf.Clamp01(totalFadeAlpha);
        setGUIAlpha(newAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
        setGUIAlpha(oldA);
	}





    /*
    * Bodge things that error if put in neuron.OnGUI
    */
    public float totalFadeAlpha = 0f;
    public Texture2D blackTexture;

    void setGUIAlpha(float newAlpha)
    {
        var tempCol = GUI.color;
        tempCol.a = newAlpha;
        GUI.color = tempCol;
    }
	#endregion Manager

}
