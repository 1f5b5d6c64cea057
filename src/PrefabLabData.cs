/*
 * Component that holds a type, a data string and two import flags for its GameObject.
 */
using UnityEngine;

public class PrefabLabData : MonoBehaviour {
    public PrefabLabObjectType Type = PrefabLabObjectType.Old;
    public string Data;
    public bool ImportAnimationsAutomatically = true;
    public bool SkinnedMeshes;

    public PrefabLabData() {
    }
}
