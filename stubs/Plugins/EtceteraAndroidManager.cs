using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
}
