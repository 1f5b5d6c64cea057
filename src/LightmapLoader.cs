/*
 * On Start, records the lightmaps present at that moment in LightmapManager under a scene named
 * after this GameObject.
 */
using UnityEngine;

public class LightmapLoader : MonoBehaviour
{
    void Start()
    {
        LightmapManager.Instance.AssociateLightmapsWithScene(gameObject.name);
    }
}
