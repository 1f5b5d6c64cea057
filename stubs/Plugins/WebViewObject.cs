using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string message, string arg);
    public void Init(Callback cb) { }
    public void LoadURL(string url) { }
    public void EvaluateJS(string js) { }
    public void SetVisibility(bool v) { }
    public void HttpGet(string url) { }
    public void HttpPost(string url, string urlParams) { }
}
