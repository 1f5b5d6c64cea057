using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Facades<T> where T : class
{
    public static T Instance { get { return null; } }
    public static void Register(T instance) { }
}
