/*
 * A URL request for the sign-in service, carried out on Android through the ExternalMessageHandler's web view, whose
 * answer comes back through OnAndroidResponseSuccess or OnAndroidResponseFail. Nothing here makes one or reads its
 * answer, so the answer is let go.
 */
public class UnityUrlRequest
{
	public string Url { get; set; }
	public string UrlParams { get; set; }

	public void OnAndroidResponseSuccess(string result)
	{
	}

	public void OnAndroidResponseFail(string result)
	{
	}
}
