using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public static class GizmosPlus
{
    public static void DrawBoundingBox(Vector3 position, Quaternion rotation, Bounds bounds) { }
}
