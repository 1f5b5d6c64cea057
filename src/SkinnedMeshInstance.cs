/*
 * Bakes this object's skinned mesh each frame and builds one static mesh with a copy at each
 * output transform. Awake makes the combine slots, one shared bake mesh, and a separate
 * CombinedObject with the skinned material. Update rebakes the mesh and rebuilds the combined one.
 */
using UnityEngine;

/*
 * Animate once per skinned mesh
 * Generate combined static meshes for each instance
 */

public class SkinnedMeshInstance : MonoBehaviour
{
	private SkinnedMeshRenderer _skinnedRef;
	public Transform[] outputTransforms;
	private Mesh _tempMesh;
	private CombineInstance[] _combineInstances;

	private Mesh _combinedMesh;
	private GameObject _combinedObject;

	private void Awake()
	{
		_skinnedRef = GetComponent<SkinnedMeshRenderer>();
		
		// outputTransforms must be set before Awake, because its length fixes the slot count.
		_combineInstances = new CombineInstance[outputTransforms.Length];
		_tempMesh = new Mesh();
		for(var i = 0; i < outputTransforms.Length; i++)
		{
			_combineInstances[i] = new CombineInstance();
			_combineInstances[i].mesh = _tempMesh;
		}

		_combinedObject = new GameObject("CombinedObject");
		_combinedMesh = new Mesh();
		
		var mr = _combinedObject.AddComponent<MeshRenderer>();
		mr.sharedMaterial = _skinnedRef.sharedMaterial;
		var mf = _combinedObject.AddComponent<MeshFilter>();
		mf.sharedMesh = _combinedMesh;
	}

	private void Update()
	{
		if (_combineInstances == null)
			return;
		
		_skinnedRef.BakeMesh(_tempMesh);

		for (var i = 0; i < outputTransforms.Length; i++)
		{
			// World matrices put the copies in world space, and CombinedObject sits at its default
			// origin.
			_combineInstances[i].transform = outputTransforms[i].localToWorldMatrix;
			_combineInstances[i].mesh = _tempMesh;
		}

		_combinedMesh.CombineMeshes(_combineInstances);
	}
}
