/*
 * A URL request for the sign-in service, carried out on Android through the ExternalMessageHandler's web view: a
 * request with parameters is posted, one without is fetched, and the web view's answer comes back through
 * OnAndroidResponseSuccess or OnAndroidResponseFail.
 */
using UnityEngine;

public class UnityUrlRequest : IUrlRequest
{
	public string Url { get; set; }
	public string UrlParams { get; set; }
	public string ResponseText { get; set; }
	public string ErrorText { get; set; }

	public float Progress
	{
		get { return (ResponseText != null || ErrorText != null) ? 1.0f : 0.0f; }
	}

	public void startRequest(string encryptionType)
	{
		ResponseText = null;
		ErrorText = null;
		if (string.IsNullOrEmpty(UrlParams))
			ExternalMessageHandler.Instance.AndroidHttpGet(this);
		else
			ExternalMessageHandler.Instance.AndroidHttpPost(this);
	}

	public void OnAndroidResponseSuccess(string result)
	{
		ResponseText = result;
	}

	public void OnAndroidResponseFail(string result)
	{
		ErrorText = result;
	}
}
