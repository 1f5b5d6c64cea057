/*
 * Builds and tracks the orthographic cameras that draw the GUI layer, and caches shared materials
 * by name. The constructor reads an optional start depth and the camera child nodes from the
 * guiCameras node. Initialise then creates a camera for each node and registers this object with
 * Facades. Cameras are stored by node name. AddCamera appends a new node and camera at runtime,
 * and Refresh resizes every camera to the current layout screen height.
 */
using UnityEngine;
using System.Collections.Generic;

using DeepThought;

public class GUIRenderFacade : Neuron
{
	#region Members
	/// <summary>
	/// Base depth for every GUI camera; a camera node's own depth child is added on top of it.
	/// </summary>
	byte						_guiCamStartDepth;
	List<Neuron>				_cameraNodes = new List<Neuron>();
	Dictionary<string, Material> _materialDictionary;
	#endregion
	
	public GUIRenderFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Neuron guiCameras = tryGetChild("guiCameras");
		if (guiCameras != null) 
		{
			Neuron guiCamStartDepth = guiCameras.tryGetChild("guiCamStartDepth");
			if (guiCamStartDepth != null) 
			{
				// The configured number is cast to a byte, so any fraction is dropped.
				_guiCamStartDepth = (byte)(guiCamStartDepth.getValue().getNumber());
			}
			guiCameras.getChildren("camera", _cameraNodes);
		}
		_materialDictionary = new Dictionary<string, Material>();
		Initialise();
	}
	
	#region Implementation
    /// <summary>
    /// Adds a factory entry that maps the 'camera' node name to the plain Neuron type.
    /// </summary>
    public static void StaticInitialise() 
    {        
        NeuronFactoryStore.add<Neuron>("camera");
    }
	
	void Initialise() 
	{
		if (Debug.isDebugBuild)
		{
	        Debug.Log("Initialising GUI Rendering");
		}
        byte guiCameraCount = 0;
        foreach (Neuron camRootNode in _cameraNodes) 
        {
            guiCameraCount += (byte)(CreateCamera(camRootNode) ? 1 : 0);
        }
		
		// Registration comes after the cameras are built, so code that reaches this facade through
		// Facades finds them already in place.
		Facades<GUIRenderFacade>.Register(this);
	}
	
    /// <summary>
    /// Returns the cached material for materialName when one exists, ignoring every other argument.
    /// Otherwise it builds one from the named shader, sets the main texture when one is given, and
    /// caches it. A null name or an unknown shader returns null and caches nothing, so the next
    /// call tries again.
    /// </summary>
    public Material GetSharedGuiMaterial(string materialName, Texture texture=null, 
										 string shaderName="Custom/VertexColorUnlit", 
										 string gradientTexture=null,
                                         bool distanceFont=false)
    {
        if (materialName == null) 
        {
			if (Debug.isDebugBuild)
			{
	        	Debug.LogError("Material name is null!");
			}
            return null;
        }
		if (_materialDictionary == null)
		{
			_materialDictionary = new Dictionary<string, Material>();
		}
         if (_materialDictionary.ContainsKey(materialName))
        {
            return _materialDictionary[materialName];
        }
        Shader shader = Shader.Find(shaderName);
        if (shader == null) 
        {
			if (Debug.isDebugBuild)
			{
	            Debug.LogError("Could not find shader "+shaderName);
			}
            return null;
        }
        
        Material mat = new Material(shader);
        mat.name = materialName;
        if (texture != null) 
        {
            mat.mainTexture = texture;
        }
        if (gradientTexture != null) 
        {
            if (mat.HasProperty("_GradientMap")) 
            {
                Texture gradient = null;
                if (gradient == null)
                {
            		Debug.LogError("ELDELIA - GUIObject::GetSharedGuiMaterial Could not Load Gradient: "+gradientTexture);
                }
                else
                {
                    mat.SetTexture("_GradientMap", gradient);
                }
            }
        }
        
        _materialDictionary[materialName] = mat;
        
        return mat;
    }
	
	public Camera GetCamera(string name)
	{
		// An unknown name throws KeyNotFoundException, so check HasCamera first.
		return _cameras[name].camera;
	}
	
	public bool HasCamera(string name)
	{
		return _cameras.ContainsKey(name);
	}
	
	/// <summary>
	/// Unlike the constructor, this uses getChild rather than tryGetChild. The far clip of 102 set
	/// on the node overrides the default of 1 that CreateCamera applies.
	/// </summary>
	public Neuron AddCamera(string name)
	{
		Neuron cameras = getChild("guiCameras");
		Neuron cameraNode = cameras.addChild("camera", name, "0");
		cameraNode.setValue("depth", 0f);
		cameraNode.setValue("farClipPlane", 102f);
		
		CreateCamera(cameraNode);
		return cameraNode;
	}
	
	/// <summary>
	/// Creates a GameObject named after the node, with an orthographic camera whose size is half
	/// the screen height, making the view exactly ScreenHeight units tall. The camera renders only
	/// the GUI layer and clears only depth. The node's depth, farClipPlane and enabled children
	/// then override the defaults.
	/// </summary>
	protected bool CreateCamera(Neuron camRootNode)
	{
		if (camRootNode == null)
		{
			Debug.LogWarning("ELDELIA - GUIRenderFacade::CreateCamera - the cam root node passed in is not valid, no camera will be created.");
			return false;
		}
		
		GameObject camGO = new GameObject(camRootNode.getName());
		if (camGO == null)
		{
			Debug.LogWarning("ELDELIA - GUIRenderFacade::CreateCamera - a new Game object for camera was not created investigate in code. Camera:" + camRootNode.getName());
			return false;
		}
		
		Camera cam = camGO.AddComponent<Camera>();
		
		
		if (cam == null)
		{
			Debug.LogWarning("ELDELIA - GUIRenderFacade::CreateCamera - a new camera was not created investigate in code. Camera:" + camRootNode.getName());
			
			GameObject.Destroy(camGO);
			
			return false;
		}
		
		cam.orthographic = true;
		cam.orthographicSize = Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f;
		cam.depth = _guiCamStartDepth;
		cam.clearFlags = CameraClearFlags.Depth;
		cam.nearClipPlane = 0f;
		cam.farClipPlane = 1f;
		cam.cullingMask = 1 << LayerMask.NameToLayer("GUI");
		cam.rect = new Rect(0f,0f,1f,1f);
		cam.backgroundColor = Color.clear;
		cam.transform.position =  new Vector3(0,0,0);
		
		camGO.transform.position =  new Vector3(0,0,-1);
		
		camGO.layer = LayerMask.NameToLayer("GUI");

		camGO.AddComponent("DontDestroyOnLoad");
		
		Neuron depth = camRootNode.tryGetChild("depth");
		if (depth != null) 
		{
			// Example: a start depth of 10 and a depth child of 3 give a camera depth of 13.
			cam.depth = cam.depth + (byte)(depth.getValue().getNumber());
		}

		depth = camRootNode.tryGetChild("farClipPlane");
		if (depth != null) 
		{
			cam.farClipPlane = depth.getValue().getNumber();
		}
		
		Neuron enabledNeuron = camRootNode.tryGetChild(ENABLED_STRING);
		// A missing enabled node means the camera is enabled; otherwise the node's Boolean
		// decides.
		cam.enabled 		 = (enabledNeuron == null) || enabledNeuron.Boolean;
		
		Debug.Log("Created camera '"+camGO.name+"', enabled = " + cam.enabled);
		
		// Node names must be unique: Dictionary.Add throws on a repeated name, after the
		// GameObject has already been created.
		_cameras.Add(camRootNode.getName(), camGO);
		return true;
	}	
	
	Dictionary<string, GameObject>	_cameras = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// Reapplies the half-height orthographic size to every stored camera and leaves their other
	/// settings alone. Call it after the screen size changes.
	/// </summary>
	public void Refresh()
	{
		foreach (GameObject cam in _cameras.Values)
		{
			cam.camera.orthographicSize = Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f;
		}
	}
	#endregion
}
