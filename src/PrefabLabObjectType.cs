using DeepThought;
using UnityEngine;
/// <summary>
/// Prefab lab object type is used by the PrefabLabController to differentiate Skinned objects from Root objects
///
/// Root objects contain LOD_LOW in the filename.  SkinnedMesh object doesnt contain this indicator
/// </summary>
public enum PrefabLabObjectType
{
	Root			= 0,
	SkinnedMesh		= 1,
	NotSpecified	= 2, // note - Old results in NotSpecified also
	Old				= 3,
}
