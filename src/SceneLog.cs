/*
 * Writes the serialized message field to the Unity console whenever OnSignal runs.
 */
using UnityEngine;

public class SceneLog : MonoBehaviour
{
    public string message;
    private void OnSignal()
    {
        Debug.Log(message);
    }
}
