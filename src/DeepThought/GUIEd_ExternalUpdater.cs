using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class GUIEd_ExternalUpdater
{
    public static GUIEd_ExternalUpdater Instance { get { return null; } }
    public void Clear() { }
}
