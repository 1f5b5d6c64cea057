using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class UserAccountFacade : Neuron
{
    public UserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public enum RateAppType { ShowOnce }
    public class ProgressInfo { public ProgressInfo(string localProgress, string remoteProgress) { } }
    public static void EndExternalUIAction() { }
    public bool isSignedIn { get { return false; } }
    public void CheckSignIn() { }
    public void SignIn() { }
    public void LoadState() { }
    public void SaveState() { }
    public void RedeemCode(string code) { }
    public void RateApp(string title, string message, string yes, string no, RateAppType type) { }
    public void ShowUserNotification(string title, string message, string acceptText, UserNotificationCallback accept, string refuseText, UserNotificationCallback refuse) { }
    public void ShowProgressNotification(string title, string message, string prompt, UserNotificationCallback local, UserNotificationCallback remote, ProgressInfo info) { }
}
