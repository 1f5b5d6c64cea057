using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class UnityUrlRequest : IUrlRequest
{
    public string Url { get; set; }
    public string UrlParams { get; set; }
    public string ResponseText { get; set; }
    public string ErrorText { get; set; }
    public float Progress { get { return 0; } }
    public void startRequest(string encryptionType) { }
    public void OnAndroidResponseSuccess(string result) { }
    public void OnAndroidResponseFail(string result) { }
}
