/*
 * Tracks which lightmap textures arrived with which scene so that a scene's lightmaps can be
 * released later. AssociateLightmapsWithScene takes the instance IDs of far lightmaps that no
 * earlier scene has claimed. DestroySceneLightmap clears the matching entries in
 * LightmapSettings.lightmaps. Each scene must be associated right after it loads, before the next
 * scene adds its lightmaps, or those lightmaps are credited to the wrong scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightmapManager : MonoBehaviour
{
    public static LightmapManager Instance;

    /// <summary>
    /// Every lightmap instance ID claimed so far across all scenes; an ID is credited only to the
    /// first scene that sees it.
    /// </summary>
    private List<int> _loadedUIDs = new List<int>();
    private Dictionary<string, SceneLightmapData> _sceneLightmapPairs = new Dictionary<string, SceneLightmapData>();

    public class SceneLightmapData
    {
        public string sceneName;
        public List<int> lightmapUIDs;

        public SceneLightmapData(string sn, List<int> lmuid)
        {
            sceneName = sn;
            lightmapUIDs = lmuid;
        }
    }

    void Awake()
    {
        // Other classes reach the manager through this static field; the last instance to wake
        // replaces any earlier one.
        Instance = this;
    }

    public void DestroySceneLightmap(string sceneName)
    {
        if (!_sceneLightmapPairs.ContainsKey(sceneName))
            return;

        LightmapData[] lmds = LightmapSettings.lightmaps;

        for (int i = 0; i < lmds.Length; i++)
        {
            LightmapData lmd = lmds[i];

            if (lmds[i] != null && lmds[i].lightmapFar != null && _sceneLightmapPairs[sceneName].lightmapUIDs.Contains(lmd.lightmapFar.GetInstanceID()))
                lmds[i].lightmapFar = null;
        }

        // Assigning the array back applies the cleared slots, and because its length and order are
        // unchanged, the lightmap indices used by other scenes stay valid.
        LightmapSettings.lightmaps = lmds;
    }

    public void AssociateLightmapsWithScene(string sceneName)
    {
        List<int> lmu = new List<int>();

        LightmapData[] lmds = LightmapSettings.lightmaps;
        
        foreach (LightmapData lmd in lmds)
        {
            if (lmd.lightmapFar != null && !_loadedUIDs.Contains(lmd.lightmapFar.GetInstanceID()))
            {
                lmu.Add(lmd.lightmapFar.GetInstanceID());
                _loadedUIDs.Add(lmd.lightmapFar.GetInstanceID());
            }
        }

        // A repeat call for the same scene name replaces that scene's earlier list.
        _sceneLightmapPairs[sceneName] = new SceneLightmapData(sceneName, lmu);
    }
}
