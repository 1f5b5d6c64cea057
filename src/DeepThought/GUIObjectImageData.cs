using UnityEngine;

/// <summary>
/// The image of a GUIObject: a child GameObject "image" holding one quad over the element's world rectangle,
/// with its GUIEd_Object's texture, corner colours and rotation (imagerot, about its centre). alphaInShader fades
/// it through its own copy of the shared material.
/// </summary>
public class GUIObjectImageData
{
	#region Members
	private const string _cShaderName = "Custom/VertexColorUnlit";

	private GUIObject _parentGuiObject;
	private GameObject _imageGameObject;
	private MeshFilter _filter;
	private MeshRenderer _renderer;
	private bool _materialIsUnique;
	private float _alphaInShader = 1f;
	#endregion

	internal GUIObjectImageData(GUIObject parentObj)
	{
		_parentGuiObject = parentObj;
	}

	#region Properties
	public float alphaInShader
	{
		set
		{
			_alphaInShader = value;
			ApplyAlpha();
		}
	}

	internal bool visible
	{
		set
		{
			if (_renderer != null)
			{
				_renderer.enabled = value;
			}
		}
	}
	#endregion

	#region Implementation
	/// Builds the quad; force also takes the texture again into a fresh material.
	public void Initialise(bool force)
	{
		GUIEd_Object mono = _parentGuiObject.monoObject;
		if (mono == null || mono.image == null)
		{
			return;
		}

		if (_imageGameObject == null)
		{
			_imageGameObject = new GameObject("image");
			_imageGameObject.layer = LayerMask.NameToLayer("GUI");
			_imageGameObject.transform.parent = _parentGuiObject.gameObject.transform;
			_filter = _imageGameObject.AddComponent<MeshFilter>();
			_renderer = _imageGameObject.AddComponent<MeshRenderer>();
			_renderer.castShadows = false;
			_renderer.receiveShadows = false;
			force = true;
		}

		Rect area = _parentGuiObject.GetWorldSpaceRect();
		float halfWidth = area.width * 0.5f;
		float halfHeight = area.height * 0.5f;
		_imageGameObject.transform.position = new Vector3(area.x + halfWidth, area.y - halfHeight, _parentGuiObject.inverseDepth);
		_imageGameObject.transform.localRotation = Quaternion.Euler(0f, 0f, mono.imagerot);

		if (_filter.mesh == null)
		{
			_filter.mesh = new Mesh();
		}
		else
		{
			_filter.mesh.Clear();
		}
		Mesh mesh = _filter.mesh;
		mesh.name = mono.name;
		mesh.vertices = new Vector3[]
		{
			new Vector3(-halfWidth, halfHeight, 0f), new Vector3(halfWidth, halfHeight, 0f),
			new Vector3(-halfWidth, -halfHeight, 0f), new Vector3(halfWidth, -halfHeight, 0f)
		};
		mesh.uv = new Vector2[] { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f) };
		mesh.colors = new Color[] { mono.topLeft, mono.topRight, mono.bottomLeft, mono.bottomRight };
		mesh.triangles = new int[] { 0, 1, 2, 1, 3, 2 };

		if (force)
		{
			string materialName = string.Format("{0}-{1}", mono.image.name, _cShaderName.Replace("/", "-"));
			_renderer.sharedMaterial = Facades<GUIRenderFacade>.Instance.GetSharedGuiMaterial(materialName, mono.image, _cShaderName, null, false);
			_materialIsUnique = false;
			ApplyAlpha();
		}
		_renderer.enabled = _parentGuiObject.visible;
	}

	private void ApplyAlpha()
	{
		if (_renderer == null || _renderer.sharedMaterial == null)
		{
			return;
		}
		if (!_materialIsUnique)
		{
			if (_alphaInShader == 1f)
			{
				return;
			}
			// an element of its own fades without fading the others that share its material
			_renderer.sharedMaterial = _renderer.material;
			_materialIsUnique = true;
		}
		if (_renderer.sharedMaterial.HasProperty("_Color"))
		{
			Color colour = _renderer.sharedMaterial.color;
			colour.a = _alphaInShader;
			_renderer.sharedMaterial.color = colour;
		}
	}
	#endregion
}
