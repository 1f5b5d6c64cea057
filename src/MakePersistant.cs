/*
 * Keeps its GameObject alive across scene loads by marking it DontDestroyOnLoad as soon as it
 * wakes, and logs when it does.
 */
using UnityEngine;

public class MakePersistant : MonoBehaviour
{

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Debug.Log("PERSISTANT!");
    }
}
