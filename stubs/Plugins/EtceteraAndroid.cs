using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public static class EtceteraAndroid
{
    public static void showAlert(string title, string message, string positiveButton) { }
    public static void showAlert(string title, string message, string positiveButton, string negativeButton) { }
    public static void showProgressDialog(string title, string message) { }
    public static void hideProgressDialog() { }
}
