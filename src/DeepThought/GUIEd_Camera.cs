using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class GUIEd_Camera : MonoBehaviour
{
    public void Refresh() { }
    public float Width { get { return 0; } }
    public float Height { get { return 0; } }
}
