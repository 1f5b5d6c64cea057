/*
 * Holds three damage reduction values set in the inspector: one general, and one each for Jedi and
 * Sith.
 */
using UnityEngine;

public class BuffSpawn : MonoBehaviour
{
    public float damageReduction = 0.0f;
    public float jediDamageReduction = 1.0f;
    public float sithDamageReduction = 1.0f;
}
