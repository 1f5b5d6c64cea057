/*
 * Maps a world position to normalized map coordinates, using the corner transforms that are set in
 * the scene. Awake makes the most recently awoken MapSystem the static instance, which stays null
 * until one awakes. The objective flag arrays are read with bounds checks, so out-of-range indices
 * count as not in use.
 */
using UnityEngine;

public class MapSystem : MonoBehaviour
{
    public Transform topLeft;
    public Transform topRight;
    public Transform bottomLeft;
    public Transform bottomRight;
    public Texture mapTexture;
	static MapSystem _instance = null;
    public Transform[] objectives;
    public bool[] useObjective;

	public Transform[] bonusObjectives;
	public bool[] useBonusObjective;
	public BuildPoint[] buildPoints;

    public static MapSystem _pInstance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public bool IsObjectiveInUse(int i)
    {
        if (i < 0 || i >= useObjective.Length) { return false; }

        return useObjective[i];
    }

    public bool IsBonusObjectiveInUse(int i)
    {
        if (i < 0 || i >= useBonusObjective.Length) { return false; }

        return useBonusObjective[i];
    }

    /// <summary>
    /// Projects p onto the segment a→b in the XZ plane and divides by the segment's squared length.
    /// For example, a=(0,0,0), b=(10,0,0) and p=(5,0,3) give e=50, d=100 and a result of 0.5. The y
    /// values of p are ignored, but d uses all three axes. If a equals b, d is zero and the
    /// division gives infinity or NaN.
    /// </summary>
    float GetTPos(Vector3 a, Vector3 b, Vector3 p)
    {
        Vector3 position = p - a;

        Vector3 b2 = b - a; // could be topright - topleft
        
        float d = b2.sqrMagnitude;

        float e = position.x * b2.x + position.z * b2.z;

        float f = e / d;

        return f;
    }

    /// <summary>
    /// U runs from topLeft toward topRight and V from topLeft toward bottomLeft. Positions outside
    /// the map give values outside 0..1.
    /// </summary>
    public Vector2 GetUVPosition(Vector3 position)
    {
        Vector2 uv = new Vector2(GetTPos(topLeft.position, topRight.position, position), GetTPos(topLeft.position, bottomLeft.position, position));

        return uv;
    }
}
