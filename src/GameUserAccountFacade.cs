/*
 * Bridges the online account service and the game's save data. Account events arrive through
 * onMessage: a sign-in starts a deferred server load, and no sign-in starts a deferred local load.
 * A loaded server save is either replaced by uploading local data, adopted silently, or offered to
 * the player as a two-step choice whose answer is logged as tracking metrics. _server_data holds
 * the loaded save between the load and the choice. _screenCallbackSucess holds a one-shot
 * callback, set by RedeemCode, that fires and is cleared after a load resolves or a code is
 * accepted.
 */
using System.Collections;
using UnityEngine;
using DeepThought;
using System.Collections.Generic;

public class GameUserAccountFacade : Neuron
{
    /// <summary>
    /// HandleSignedIn sets this and HandleNotSignedIn clears it; UserName and the editor branch of
    /// isSignedIn read it.
    /// </summary>
    bool _signedIn = false;
    MonoBehaviour _mono;
    DeepThoughtBehaviour.ReturnFunction _screenCallbackSucess;
    DeepThoughtBehaviour.ReturnFunction _screenCallbackFail;
    OnSaveComplete _saveCompleteCallback;
    /// <summary>
    /// Holds the save received from the server until it is resolved; the adopt, keep-local and
    /// load-fail paths set it back to null.
    /// </summary>
    Neuron _server_data = null;
    string _userName = string.Empty;

    /// <summary>
    /// Whole-number percentages, filled only when the two saves differ; they feed the prompt text
    /// and the Higher/Lower metrics.
    /// </summary>
    int localProgress = 0;
    int legoIdProgress = 0;

    /// <summary>
    /// Registers this instance for Facades lookup and creates a hidden GameObject (HideAndDontSave
    /// keeps it out of the hierarchy and out of saved scenes); its DontDestroyOnLoad component in
    /// _mono runs the load coroutines.
    /// </summary>
    public GameUserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent,parameters)
    {
        Facades<GameUserAccountFacade>.Register(this);
        GameObject mono = new GameObject();
        _mono = mono.AddComponent<DontDestroyOnLoad>();
        mono.hideFlags = HideFlags.HideAndDontSave;
    }

    /// <summary>
    /// Returns the placeholder "NotSignedIn" until a sign-in message arrives, then the name that
    /// message carried.
    /// </summary>
    public string UserName
    {
        get 
        { 
            if (!this._signedIn)
                return "NotSignedIn";
            return this._userName;
        }
    }

    /// <summary>
    /// In the editor the answer comes from the flag set by sign-in messages; elsewhere
    /// UserAccountFacade answers.
    /// </summary>
    public bool isSignedIn
    {
        get
        {
            if (Application.isEditor)
            {
                return _signedIn;
            }
            return Facades<UserAccountFacade>.Instance.isSignedIn;
        }
    }

    /// <summary>
    /// Dispatches account events by message name after base handling. Sign-in success and failure
    /// need no action here, and unknown names are only logged.
    /// </summary>
    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        string messageName = messageItem.getName();
        switch (messageName)
        {
            // Sign In
            case "USER_NOT_SIGNED_IN":
                HandleNotSignedIn();
                break;
            case "USER_SIGNED_IN":
                HandleSignedIn(messageItem);
                break;
            case "SIGNIN_SUCCESS":
                // Nothing here
                break;
            case "SIGNIN_FAIL":
                // Nothing here
			break;
            // Load State
            case "LOAD_STATE_SUCCESS":
                // The payload is the "savedata" child; SaveDataIsEmpty treats both a null and a
                // childless payload as empty.
                HandleLoadSuccess(messageItem.tryGetChild("savedata"));
                break;
            case "LOAD_STATE_FAIL":
                HandleLoadFail();
                break;
            // Save state
            case "SAVE_STATE_SUCCESS":
                HandleSaveSuccess();
                break;
            case "SAVE_STATE_FAIL":
                HandleSaveFail();
                break;
            default:
                Debug.Log("Game UA unhandled message: " + messageName);
                break;
        }
    }

    /// <summary>
    /// An empty server save is overwritten by uploading local data. Equal progress, or no local
    /// progress, adopts the server save without asking. Any other difference asks the player.
    /// </summary>
    void HandleLoadSuccess(Neuron server_data)
    {
        _server_data = server_data;

        // SaveData is missing the gameState
        if (SaveDataIsEmpty(server_data))
        {
            Debug.Log("GameUserAccountFacade: Loaded a state from a LEGO ID. Data was empty. Saving local data to server.");

            _saveCompleteCallback = OnSavedToNewAccount;
            Facades<UserAccountFacade>.Instance.SaveState();

            // Screens are told the load is complete right after the upload is requested, without
            // waiting for it to finish.
            informScreensOfLoadComplete();
        }
        else
        {
            float server_progress = Facades<GameDataFacade>.Instance.WorkOutGameCompletion(server_data);
            float local_progress = Facades<GameDataFacade>.Instance.WorkOutGameCompletion(null); // null means use local data

            Debug.Log("GameUserAccountFacade: LEGOID progress [" + server_progress + "], Local progress [" + local_progress + "]");

			// Exact float comparison: server 40 with local 0 adopts the server save without
			// asking, while server 40 with local 40.5 goes to the prompt.
			if (local_progress == 0 || server_progress == local_progress)
            {
                // Continue without prompting the user
                Debug.Log("GameUserAccountFacade: Loaded a state from a LEGO ID. Save data progress was identical. Automatically synchronising saves.");

                OnSelectLEGOidProgress();
            }
            else
            {                
                // The casts truncate, so 40.5 is shown as 40%.
                localProgress = (int)local_progress;
                legoIdProgress = (int)server_progress;
                // Give the user a choice
                Debug.Log("GameUserAccountFacade: Loaded a state from a LEGO ID. Save data progress was different. Prompting user for decision.");

                AskTheWhichProgressToKeepQuestion();
            }
        }
    }

    /// <summary>
    /// Calls OnUserSignedIn on every screen docked directly under the GUI root. Children that
    /// aren't docks, docks without a screen object, and screens without a ScreenController are
    /// skipped.
    /// </summary>
    void informScreensOfLoadComplete()
    {
        Neuron root = Facades<GUILayoutFacade>.Instance.getChild("root");

        for (int idx = 0; idx < root.numChildren; ++idx)
        {
            GUIScreenDock screenDock = root.getChild(idx) as GUIScreenDock;

            if (null == screenDock)
            {
                continue;
            }

            // The ternary avoids dereferencing a dock whose MonoScreen is missing.
            ScreenController script = screenDock.MonoScreen == null ? null : screenDock.MonoScreen.gameObject.GetComponent<ScreenController>();

            if (script == null)
            {
                continue;
            }

            script.OnUserSignedIn();
        }
    }

    void QuitLoginScreen()
    {
        if (Facades<FlowFacade>.Instance.CurrentLocation == "Login")
        {
            Facades<FlowFacade>.Instance.GoBack(string.Empty);
        }
    }

    void HandleSaveSuccess()
    {
    }

    void HandleSaveFail()
    {
    }

    /// <summary>
    /// Records the sign-in and the username, with "NoUsername" passed as the fallback, then starts
    /// the server load as a coroutine.
    /// </summary>
    public void HandleSignedIn(Neuron messageItem)
    {
        _signedIn = true;
        _userName = messageItem.VerifyProperty("username", "NoUsername").Text;

        _mono.StartCoroutine(LoadState());
    }

    public void HandleNotSignedIn()
    {
        _signedIn = false;
        Debug.Log("Not signed in, loading local save data");
        _mono.StartCoroutine(LoadLocal());
    }

    /// <summary>
    /// Waits for the end of the current frame, so the load request is issued after the message
    /// handler that started it has returned.
    /// </summary>
    IEnumerator LoadState()
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("Signed in, loading online save data");
        Facades<UserAccountFacade>.Instance.LoadState();
        yield return null;
    }

    /// <summary>
    /// Same deferral as LoadState, but reads the local save instead of asking the server.
    /// </summary>
    IEnumerator LoadLocal()
    {
        yield return new WaitForEndOfFrame();
        Facades<GameDataFacade>.Instance.LoadAllData();
        yield return null;
    }

    void OnSavedToNewAccount(bool success)
    {
        if (_screenCallbackSucess != null)
        {
            _screenCallbackSucess();
            _screenCallbackSucess = null;
        }
    }

    /// <summary>
    /// Shows both percentages in the two-choice dialog. Either answer leads to a confirmation whose
    /// No reopens this dialog, so the player can loop until they confirm one side.
    /// </summary>
    private void AskTheWhichProgressToKeepQuestion()
    {
        Facades<UserAccountFacade>.Instance.ShowProgressNotification("SaveFlow/WhichProgressTitle", "SaveFlow/SaveGameChoice",
                                                                        "SaveFlow/Prompt_LOCAL",
                                                                        OnLocalSelected_Confirm,
                                                                        OnLegoSelected_Confirm,
                                                                        new UserAccountFacade.ProgressInfo(string.Format("{0}%", localProgress), string.Format("{0}%", legoIdProgress))
                                                                        );
    }

    private void OnLocalSelected_Confirm()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OnLocalSelected_Confirm");
        }

        Facades<UserAccountFacade>.Instance.ShowUserNotification("SaveFlow/Confirm", "SaveFlow/LocalWarning", 
                                                                    "SaveFlow/Yes", OnLocalSelected, 
                                                                    "SaveFlow/No", AskTheWhichProgressToKeepQuestion);
    }

    /// <summary>
    /// Logs AccountLocal, then AccountHigher or AccountLower by comparing the kept progress with
    /// the discarded one; a tie counts as Higher. Example: local 30 and server 60 logs
    /// AccountLower.
    /// </summary>
    private void OnLocalSelected()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OnLocalSelected");
        }

        // track that they chose this one
        Facades<TrackingFacade>.Instance.LogCustomMetric("AccountLocal");

        string logString = "";
        if (localProgress >= legoIdProgress)
            logString += "Higher";
        else
            logString += "Lower";

        Facades<TrackingFacade>.Instance.LogCustomMetric("Account"+logString);

        OnSelectLocalProgress();
    }


    private void OnLegoSelected_Confirm()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OnLegoSelected_Confirm");
        }

        Facades<UserAccountFacade>.Instance.ShowUserNotification("SaveFlow/Confirm", "SaveFlow/LEGOIDWarning",
                                                                    "SaveFlow/Yes", OnLegoSelected,
                                                                    "SaveFlow/No", AskTheWhichProgressToKeepQuestion);
    }

    /// <summary>
    /// Mirror of OnLocalSelected for the server side: server 60 and local 30 logs AccountLego and
    /// then AccountHigher.
    /// </summary>
    private void OnLegoSelected()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OnLegoSelected");
        }

        // track that they chose this one
        Facades<TrackingFacade>.Instance.LogCustomMetric("AccountLego");

        string logString = "";
        if (legoIdProgress >= localProgress)
            logString += "Higher";
        else
            logString += "Lower";

        Facades<TrackingFacade>.Instance.LogCustomMetric("Account" + logString);

        OnSelectLEGOidProgress();
    }

    /// <summary>
    /// A null payload and one with no children are both empty; debug builds log the result.
    /// </summary>
    bool SaveDataIsEmpty(Neuron server_data)
    {
        bool isSaveEmpty = (server_data == null || server_data.numChildren == 0);

        if (Debug.isDebugBuild)
        {
            Debug.Log("SaveDataIsEmpty: " + isSaveEmpty);
        }

        return isSaveEmpty;
    }

    /// <summary>
    /// Replaces the game data with the held server save, then notifies screens and fires the
    /// one-shot success callback. HandleLoadSuccess also calls this directly when no prompt is
    /// needed.
    /// </summary>
    public void OnSelectLEGOidProgress()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Select LEGO id Save Game");
        }

        Facades<GameDataFacade>.Instance.LoadAllFromServerData(_server_data);
        _server_data = null;

        informScreensOfLoadComplete();

        if (_screenCallbackSucess != null)
        {
            _screenCallbackSucess();
            _screenCallbackSucess = null;
        }
    }

    /// <summary>
    /// Keeps local progress by saving it over the server copy; the held server save is dropped
    /// without being loaded.
    /// </summary>
    public void OnSelectLocalProgress()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Select Local Save Game");
        }

        Facades<UserAccountFacade>.Instance.SaveState();
        _server_data = null;

        informScreensOfLoadComplete();

        if (_screenCallbackSucess != null)
        {
            _screenCallbackSucess();
            _screenCallbackSucess = null;
        }
    }

    /// <summary>
    /// Screens get the same OnUserSignedIn notification as on success; only the fail callback
    /// differs.
    /// </summary>
    void HandleLoadFail()
    {
        if (Debug.isDebugBuild)
        {
            Debug.LogWarning("GameUserAccountFacade: Something went wrong when loading a state from a LEGO ID");
        }

        _server_data = null;

        informScreensOfLoadComplete();

        if (_screenCallbackFail != null)
        {
            _screenCallbackFail();
            _screenCallbackFail = null;
        }
    }

    /// <summary>
    /// Stores onSuccess as the one-shot success callback, then forwards the code; the result comes
    /// back through OnRedeemCodeComplete. The load paths above also fire and clear this same field.
    /// </summary>
    public void RedeemCode(string codeToRedeem, DeepThoughtBehaviour.ReturnFunction onSuccess)
    {
        _screenCallbackSucess = onSuccess;
        Facades<UserAccountFacade>.Instance.RedeemCode(codeToRedeem);
    }

    public void OnRedeemCodeComplete(Neuron message)
    {
        // Reads the numeric ValidationResult child as an int. 0 is the only success; every listed
        // negative code and any unlisted value ends in redeemCodeFail and differs only in its
        // debug log.
        int validationResult = (int)message.getChild("ValidationResult").Number;
        switch (validationResult)
        {
            // Error codes
            case -1000: // Not signed in - should never see this in the game flow, but maybe testing scene
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("JALNOTRA ERROR: USER NOT SIGNED IN.");
                }
                redeemCodeFail();
                break;
            case -1001: // The submitted code wasn't the right format for the code
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("JALNOTRA ERROR: CODE IS IN THE WRONG FORMAT.");
                }
                redeemCodeFail();
                break;
            case -1002: // Any fail response that isn't explicitly handled below. Shouldn't really occur.
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("JALNOTRA ERROR: GENERIC VALIDATION FAIL RESPONSE.");
                }
                redeemCodeFail();
                break;

            // Server authenticator error codes
            case -2: // The code has already been validated and can't be used again
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("JALNOTRA ERROR: CODE ALREADY VALIDATED.");
                }
                redeemCodeFail();
                break;
            case -3: // The code set that this code refers to hasn't been activated or has expired
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("JALNOTRA ERROR: CODE SET EXPIRED / NOT ACTIVE.");
                }
                redeemCodeFail();
                break;
            case -4: // The code set requires a full JALNOTRA account, not an anonymous one.
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("JALNOTRA ERROR: CODE REQURIES NON-ANONYMOUS ALLOCATION.");
                }
                redeemCodeFail();
                break;
            case -5: // An error occured in trying to access the web server database.
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("JALNOTRA ERROR: DATABASE ERROR.");
                }
                redeemCodeFail();
                break;

            // Success codes
            case 0:
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("JALNOTRA SUCCESS: CODE VALIDATED.");
                }
                redeemCodeSucess();
                break;

            // Undocumented cases
            default:
                // Unrecognised results fetch the ERROR_TEXT child only to include its text in the
                // debug log.
                Neuron errorMessage = message.getNeuron("ERROR_TEXT", true);
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("JALNOTRA ERROR: VALIDATION RESPONSE NOT RECOGNISED [" + validationResult + "]. Error message [" + errorMessage.Text + "]");
                }
                redeemCodeFail();
                break;
        }
    }

    /// <summary>
    /// Fires the stored callback once and clears it, so a repeated success does nothing.
    /// </summary>
    void redeemCodeSucess()
    {
        if (_screenCallbackSucess != null)
        {
            _screenCallbackSucess();
            _screenCallbackSucess = null;
        }
    }

    void redeemCodeFail()
    {
    }
}
