/*
 * Acts as a persistent, single-instance bridge between the game and external UI. It relays Android
 * WebView messages for login and HTTP responses, shows Android alert dialogs and a progress
 * spinner, makes host-page calls through Application.ExternalCall, and probes for an internet
 * connection. HTTP requests go out through the WebView and are remembered, and each response comes
 * back as a status message followed by a body message, which is routed to that request. A
 * connectivity probe shows the spinner and locks the GUI, then either waits on a configuration
 * load or polls a WWW request in Update until it finishes, fails or times out. After that it
 * restores the GUI and reports the result to the caller's callback. Alert button presses are
 * matched by label to an accept or refuse callback slot.
 */
using UnityEngine;


public class ExternalMessageHandler : MonoBehaviour
{
	/// <summary>
	/// The name is both the button label shown in the alert and the key matched when a button press
	/// comes back.
	/// </summary>
	public class CallbackInfo
	{
		public UserNotificationCallback callback = null;
		public string name = null;
	} // CallbackInfo

    /// <summary>
    /// This limit is compared against realtime in Update, so it is not affected by the game's time
    /// scale.
    /// </summary>
    private const float CONNECTION_TIMEOUT = 5f;   // 5 seconds
	
	//----------------------------------------------------------------------------------------------
	// AndroidHttpGet

	public void AndroidHttpGet(UnityUrlRequest unityUrlRequest)
	{
		Debug.Log("AndroidHttpGet: " + unityUrlRequest.Url);
		// Only one request is tracked, so a newer request replaces the older one and any late
		// response goes to the newest.
		_unityUrlRequest = unityUrlRequest;
		_webViewObject.HttpGet(_unityUrlRequest.Url);
	}

	//----------------------------------------------------------------------------------------------
	// AndroidHttpPost
	
	public void AndroidHttpPost(UnityUrlRequest unityUrlRequest)
	{
		Debug.Log("AndroidHttpPost: " + unityUrlRequest.Url);
		_unityUrlRequest = unityUrlRequest;
		_webViewObject.HttpPost(_unityUrlRequest.Url, _unityUrlRequest.UrlParams);
	}
	
	private static ExternalMessageHandler _instance = null;
    public static ExternalMessageHandler Instance
    { 
        get { return _instance; }
    }
	
	void Awake()
	{
		// When a scene brings a second copy, that copy destroys its own game object and the
		// existing instance keeps its role.
		if (FindSceneObjectsOfType(typeof(ExternalMessageHandler)).Length > 1) {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this);		
        _instance = this;
		
		// Alert button presses come back as the pressed label and are routed by name in
		// UserNotificationDialog.
		EtceteraAndroidManager.alertButtonClickedEvent += (string button) => { UserNotificationDialog(button); };
		
		_webViewObject = this.GetComponent<WebViewObject>();
		if (_webViewObject != null) {
			_webViewObject.Init((message, arg) => {
				Debug.Log("WebView: " + message + "(" + arg + ")");
				switch (message) 
				{
					// login message
					case "loginComplete":
						OnLoginComplete();
						break;
					case "loginQuit":
						OnLoginQuit();
						break;

					// response message
					case "responseSuccess":
						// A status message only records the outcome; the response body arrives in
						// a later message handled by the default case.
						_doProcessResponse = true;
						_responseSuccess = true;
						break;
					case "responseFail":
						_doProcessResponse = true;
						_responseSuccess = false;
						break;
						
					default:
						// A message that arrives with no pending status is only logged.
						if (_doProcessResponse == true) {
							OnProcessResponse(message);
						}
						break;
				} // switch
			});
		} else {
			Debug.LogError("ExternalMesageHandler::Awake - no webview object found on the External message handler object, one will be needed for Lego sign ins on android platform.");
		}
	} // Awake

	private WebViewObject _webViewObject;

	// process response state
	private UnityUrlRequest _unityUrlRequest;
	private bool _doProcessResponse = false;
	private bool _responseSuccess = false;

	void OnProcessResponse(string response)
	{
		// reset flag
		_doProcessResponse = false;
		
		// complete response handling
		if (_responseSuccess)
		{
			Debug.Log("Response Success");
			OnLegoResponseSuccess(response);
		} else
		{
			Debug.Log("Response Failure");
			OnLegoResponseFail(response);
		} // if

		// hide spinner
        HideSpinner();
	} // OnProcessResponse
	
	//----------------------------------------------------------------------------------------------
	public void AddSomePoints()
	{
		Debug.Log("ExternalMessageHandler::AddSomePoints - Not implemented yet.... ");
	} // AddSomePoints
	
	void OnEnable()
	{
		// Installs OnLog as the log handler while enabled, and OnDisable clears it.
		Application.RegisterLogCallback(OnLog);
		
		Debug.Log("ExternalMessageHandler Enabled");
	} // OnEnable
	
	void OnDisable()
	{
		Application.RegisterLogCallback(null);
		
		Debug.Log("ExternalMessageHandler Disabled");
	} // OnDisable
	
	void OnLog(string message, string stacktrace, LogType type) {
		switch (type) 
		{
			case LogType.Error:
				break;
			case LogType.Assert:
				break;
			case LogType.Warning:
				break;	
			
		} // switch
	} // OnLog
	
	public void UserSignedIn ( int status )
	{
		// Only status 1 counts as signed in and sends the check-sign-in node to the account
		// facade; every other value goes down the not-signed-in path.
		if ( 1 == status )
		{
			Facades<UserAccountFacade>.Instance.message( "<node name=\"checkSignIn\"/>" );
		}
		else
		{
			Facades<GameUserAccountFacade>.Instance.HandleNotSignedIn();
			Debug.LogWarning("User did not sign in");
		}
	}
	
	public void RestartGame ( int arg )
	{
		Debug.Log("RestartGame " + arg);
	}
	
	public void QuitGame ( int arg )
	{
		Debug.Log("QuitGame " + arg);
	}
	
	public void ClearAllSaves()
	{		
		if ( !Application.isPlaying )
			return;
		
		// The title key is filled on first use from gameSaveKey; if both are null, nothing is
		// cleared.
		if ( SaveDataFacade.TITLE_SAVE_KEY == null )
		{
			string key = gameSaveKey;
			
			if ( key == null )
			{
				Debug.LogWarning("Cannot clear save data" );
				return;
			}
			
			SaveDataFacade.TITLE_SAVE_KEY = key;
		}
		
		string[] defaultKeys = SaveDataFacade.GetTitleSaveKeys() ;
		if ( defaultKeys != null ) {
			// Keys that are not present in PlayerPrefs are skipped without a message.
			foreach ( string tempKey in defaultKeys )
			{
				if ( PlayerPrefs.HasKey( tempKey ) )
				{
					Debug.Log("Clearing " + tempKey);
					SaveDataFacade.ClearLocalSaveData( tempKey );
				}
			}
		}
	}
	
	public void SetServiceConfiguration( object arg )
	{
		// Converting with "as" yields null for a non-string argument, and that null is passed on.
		string serviceEndpointConfig = arg as string;
		Debug.Log("Got service endpoint config: " + serviceEndpointConfig);
		Facades<LEGOIDFacade>.Instance.SetServiceConfiguration(serviceEndpointConfig);
	}
	
	[HideInInspector] public int selectedSaveKey = 0;	// Index selected
	
	public string gameSaveKey;
	
public CallbackInfo userNotificationCallback_accept = new CallbackInfo();
public CallbackInfo userNotificationCallback_refuse = new CallbackInfo();

public string currentLanguage = string.Empty;

	/// <summary>
	/// This entry point ends the external UI action before running the callback, whereas
	/// UserNotificationDialog ends it afterwards.
	/// </summary>
	public void UserNotificationDialog_Accept()
	{
		Debug.Log ("UserNotificationDialog_Accept");
		UserAccountFacade.EndExternalUIAction();
		if(userNotificationCallback_accept.callback != null)
		{
			Debug.Log ("Calling accept callback");
			userNotificationCallback_accept.callback();
		}
		else
		{
			Debug.LogWarning("No Callback Set!");
		}
	}


	public void UserNotificationDialog_Refuse()
	{
		Debug.Log ("UserNotificationDialog_Refuse");
		UserAccountFacade.EndExternalUIAction();
		if(userNotificationCallback_refuse.callback != null)
		{
			Debug.Log ("Calling refuse callback");
			userNotificationCallback_refuse.callback();
		}
		else
		{
			Debug.LogWarning("No Callback Set!");
		}
	}
	
	public void UserNotificationDialog ( string name )
	{
		Debug.Log ("UserNotificationDialog: " + name );
		// Accept is checked first, so when both slots share a label only accept runs. An unmatched
		// label runs no callback but still ends the external UI action.
		if(userNotificationCallback_accept.callback != null && userNotificationCallback_accept.name == name)
		{
			userNotificationCallback_accept.callback();
		}
		else if (userNotificationCallback_refuse.callback != null && userNotificationCallback_refuse.name == name)
		{
			userNotificationCallback_refuse.callback();	
		}

		UserAccountFacade.EndExternalUIAction();
	}
	
	public void ShowAlert( string title, string message)
    {
		HideSpinner();
		
		string[] buttons;
		// A null refuse label gives a one-button alert that shows only the accept label.
		if(userNotificationCallback_refuse.name == null)
		{
			buttons = new string [] {userNotificationCallback_accept.name};
		}
		else
		{
			buttons = new string [] {userNotificationCallback_accept.name, userNotificationCallback_refuse.name};
		}
		Debug.Log ("ShowAlert: title [" + title + "] message [" + message + "] buttons [" + string.Join(",",buttons) + "]");	
		if(buttons.Length == 2)
		{
    		EtceteraAndroid.showAlert( title, message, buttons[0], buttons[1]);
		}
		else
		{
			EtceteraAndroid.showAlert( title, message, buttons[0]);
		}
    }
	
	public static void OnConnectRequestMessage()
	{
		LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
		// Resets both slots to a single localised OK button with no callback, so pressing it only
		// ends the external UI action.
		Instance.userNotificationCallback_accept.callback = null;
		Instance.userNotificationCallback_accept.name = localisationFacade.GetStringOrEmpty("DIALOG/OK");
		Instance.userNotificationCallback_refuse.name = null;
		Instance.ShowAlert(string.Empty, localisationFacade.GetStringOrEmpty("SaveFlow/ConnectRequest"));
	}

    /// <summary>
    /// This shared flag makes repeated ShowSpinner calls a no-op, so one HideSpinner closes the
    /// dialog.
    /// </summary>
    private static bool _spinnerOn = false;

    public static void ShowSpinner()
    {
        if( _spinnerOn )
            return;

        Debug.Log( "ANDROID: showProgressDialog" );
        LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
        EtceteraAndroid.showProgressDialog( string.Empty, localisationFacade.GetStringOrEmpty("QuestionPopUp.PleaseWaitTitle") );

        _spinnerOn = true;
    }

    public static void HideSpinner()
    {
        if (!_spinnerOn)
            return;

        Debug.Log( "ANDROID: hideProgressDialogue" );
        EtceteraAndroid.hideProgressDialog();
        _spinnerOn = false;
    }
    
    public void SetLanguage ( string language )
    {
		Debug.Log ( "Setting Language to " + language );
		Facades<LocalisationFacade>.Instance.Language = language;
	}
    
	#region WEBVIEW SPECIFIC CODE	

	
	/// <summary>
	/// Prefixes the function with the configured namespace; for example, namespace text "ns" and fn
	/// "init" call "ns.init".
	/// </summary>
	public static void ExternalCall(string fn, params object[] args)
	{		
		DeepThought.Neuron config = null;
		
		if( Facades<DeepThoughtRoot>.Instance != null )
            config = Facades<DeepThoughtRoot>.Instance.tryGetNeuron("config/javascriptNamespace");
		
		// A missing or empty namespace leaves fn unchanged.
		if(config != null && config.Text != string.Empty){
			fn = string.Format("{0}.{1}", config.Text, fn);
		}
		
		Application.ExternalCall(fn, args);

	}
	
	public void WebUISuccess()
	{
		Facades<UserAccountFacade>.Instance.CheckSignIn();
	}

    public void WebUIQuit()
    {
		Debug.LogWarning("User not signed in because they quit");
		Facades<GameUserAccountFacade>.Instance.HandleNotSignedIn();
    }

    public void WebUIFail()
    {
		Debug.LogError("User not signed in because of error");
		Facades<GameUserAccountFacade>.Instance.HandleNotSignedIn();
	}
	
	/// <summary>
	/// This stays null until OnSuccessfulFirstConnectionToInternet stores a URL; until then, probes
	/// use the configuration load instead of a WWW request.
	/// </summary>
	string _internetTestUrl = null;
	bool _waitingForInternetConnection = false;
	OnInternetRequest _onInternetRequestCallback = null;
	bool _previousGUIInteractiveState = true;
	
	public void OnSuccessfulFirstConnectionToInternet(string url)
	{
		Debug.Log("OnSuccessfulFirstConnectionToInternet");
		_internetTestUrl = url;
	}
	
	public void RequestInternetConnection(OnInternetRequest onInternetRequestCallback)
	{
		Debug.Log("RequestInternetConnection");
		_onInternetRequestCallback = onInternetRequestCallback;
			
        ShowSpinner();
		
		// The current state is saved so the found and not-found handlers restore it, instead of
		// forcing the GUI back to interactive.
		_previousGUIInteractiveState = Facades<GUILayoutFacade>.Instance.interactive;
		Facades<GUILayoutFacade>.Instance.interactive = false;

		// With no test URL, the success or failure of the configuration load decides the result
		// through OnInternetFound or OnInternetNotFound.
		if(_internetTestUrl == null)
		{
			Facades<LEGOIDFacade>.Instance.LoadConfiguration(new DeepThoughtBehaviour.ReturnFunction(OnInternetFound), new DeepThoughtBehaviour.ReturnFunction(OnInternetNotFound));
			return;
		}
		
		// Update polls this request from now on, with startTime opening the 5 second window.
		_waitingForInternetConnection = true;
		www = new WWW(_internetTestUrl);
		Debug.Log ("1");
		startTime = Time.realtimeSinceStartup;
	}
	
	void OnInternetFound()
	{
        HideSpinner();
		
		Facades<GUILayoutFacade>.Instance.interactive = _previousGUIInteractiveState;
		// The caller's callback runs before the waiting flag is cleared.
		_onInternetRequestCallback(true);
		_waitingForInternetConnection = false;
	}

	void OnInternetNotFound()
	{
        HideSpinner();
		
		Facades<GUILayoutFacade>.Instance.interactive = _previousGUIInteractiveState;
		_onInternetRequestCallback(false);
		_waitingForInternetConnection = false;
	}
	
	WWW www;
	private float startTime;
	
	void Update()
	{
		if(_waitingForInternetConnection)
		{
			// Waiting continues while the request is unfinished, younger than 5 s and error-free;
			// for example, still unfinished at 5.2 s counts as not found.
			if (!www.isDone && Time.realtimeSinceStartup - startTime < CONNECTION_TIMEOUT && www.error == null) {
				Debug.Log ("Waiting: " + (Time.realtimeSinceStartup - startTime));
			} else {
				// Only a finished request with no error counts as found; a timeout or an error
				// both lead to not found.
				if(www.isDone && www.error == null) {
					Debug.Log ("Internet found");
					www.Dispose();
					// The field is cleared after Dispose so the disposed request is not polled
					// again.
					www = null;
					OnInternetFound();
				} else {
					Debug.Log ("Internet NOT found");
					Debug.Log (www.error);
					www.Dispose();
					www = null;
					OnInternetNotFound();
				} 
			} 
		}
	}
	
	public void OpenWebView(string url, string domain)
	{
		Debug.Log("OpenWebView at " + url);

		HideSpinner();

		if (_webViewObject == null) {
			Debug.LogError ("ExternalMesageHandler::OpenWebView - trying to open webview, but no component found, does the external message handler object have this component in tools. ");
			return;
		}

		_webViewObject.LoadURL(url);
		// The injected script sends "loaded" through Unity.call when the page loads. That message
		// lands in the default case of the WebView handler in Awake.
		_webViewObject.EvaluateJS( "window.addEventListener('load', function() {   Unity.call('loaded');}, false);");
	}

	void OnLoginComplete()
	{
		Debug.Log ("On Login Complete");

        // Hides the WebView, starts the sign-in check and then shows the spinner, which a later
        // HideSpinner call closes.
        if( _webViewObject != null )
            _webViewObject.SetVisibility(false);
		WebUISuccess();
		
		ShowSpinner();
	}

	void OnLoginQuit()
	{
		Debug.Log ("On Login Quit");
		WebUIQuit();
	} 

	void OnLegoResponseSuccess(string result)
	{
		// A response with no recorded request is logged and dropped.
		if (_unityUrlRequest == null)
		{
			Debug.Log ("Android web handler not linked to original request: cannot process response!");
			return;
		}
		_unityUrlRequest.OnAndroidResponseSuccess(result);
	} // OnLegoResponseSuccess

	void OnLegoResponseFail(string result)
	{
		if (_unityUrlRequest == null)
		{
			Debug.Log ("Android web handler not linked to original request: cannot process response!");
			return;
		}
		_unityUrlRequest.OnAndroidResponseFail(result);
	} // OnLegoResponseFail
		
	#endregion
}
