// Stand-in for the unity-webview plugin's WebViewObject (the Android web view used for the sign-in page and the
// service's HTTP requests). There is no web view and no network behind it: a page that is loaded cannot be shown,
// so the player leaves it ("loginQuit"), and an HTTP request fails ("responseFail", then the error text). Answers go
// through the callback given to Init, as the plugin's messages do.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string message, string arg);

	Callback _callback;

	public void Init(Callback cb)
	{
		_callback = cb;
	}

	public void LoadURL(string url)
	{
		Debug.Log("WebViewObject::LoadURL - no web view to show " + url);
		Send("loginQuit");
	}

	/// With no page loaded there is no script to run.
	public void EvaluateJS(string js)
	{
	}

	/// There is no web view to show or hide.
	public void SetVisibility(bool v)
	{
	}

	public void HttpGet(string url)
	{
		Fail(url);
	}

	public void HttpPost(string url, string urlParams)
	{
		Fail(url);
	}

	void Fail(string url)
	{
		Debug.Log("WebViewObject - no network to reach " + url);
		Send("responseFail");
		Send("unreachable: " + url);
	}

	void Send(string message)
	{
		if (_callback != null)
		{
			_callback(message, string.Empty);
		}
	}
}
