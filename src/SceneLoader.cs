using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class SceneLoader : MonoBehaviour
{
    public string levelName;
    public float getLoadProgess() { return 0; }
}
