/*
 * Manages the screen docks kept under its "root" child and the fonts kept under its "fonts" child,
 * and registers itself as the GUILayoutFacade facade once built. Incoming neuron messages drive
 * it: "onLocationChange" switches docks either in place through OnLocationChange or, when the
 * static IS_MONO_SCREEN_MODE flag is set, through a path that loads a missing dock prefab in a
 * coroutine and destroys replaced docks. Both paths apply the same solo, overlay and modal rules
 * to decide which docks stay active and interactive, then notify the new dock's MonoScreen and
 * enable the GUI camera. Screen size is cached in _screenWidth and _screenHeight, filled lazily
 * from Unity's Screen and rewritten by ToggleFullscreen, which then refreshes every dock and the
 * render facade.
 */
using DeepThought;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The Singleton responsible for the user interface 
/// Handles Neurons:
/// -- Screen Delegates
/// --- Each delegate is responsible for a monolithic graphical user interface.
/// --- For example: GameUI, InGameMenus, MainMenus, Credits etc.
/// --- Global attributes like the HUD Resolution and Initial Screen are intended as
/// --- Convenient parallel access to the corresponding values stored in the Storyboard,
/// --- but are NOT storage.
/// /// </summary>
public class GUILayoutFacade : DeepThought.Neuron
{
    #region Public

    public GUILayoutFacade(DeepThought.Neuron parent, DeepThought.CreationParameters parameters)
        : base(parent, parameters)
    {
        // The fonts child is fetched before Initialise, and registration comes last, so the facade
        // is published only after its dimensions and font list are set up.
        _fonts = getChild("fonts");
        Initialise();
        Facades<GUILayoutFacade>.Register(this);
    }

    public float ScreenWidth
    {
        get
        {
            // Zero means not yet known; RefreshScreenDimensions leaves the cache at zero while
            // Unity reports a zero size, so this getter may return 0 and retries on each read.
            if (_screenWidth == 0)
                RefreshScreenDimensions();

            return _screenWidth;
        }
    }

    public float ScreenHeight
    {
        get
        {
            if (_screenHeight == 0)
                RefreshScreenDimensions();

            return _screenHeight;
        }
    }

    public bool interactive
    {
        get { return _interactive; }
        set { _interactive = value; }
    }

    public enum Message
    {
        Activate,
        Deactivate,
        Interactive,
        NonInteractive
    }

    /// <summary>
    /// Each message type maps to one message neuron built once at field initialisation and reused
    /// on every call.
    /// </summary>
    public void SendMessage(Neuron root, Message messageType, string param = null)
    {
        switch (messageType)
        {
            case Message.Activate:
                root.message(_activateMessage);
                break;
            case Message.Deactivate:
                root.message(_deactivateMessage);
                break;
            case Message.Interactive:
                root.message(_interactiveMessage);
                break;
            case Message.NonInteractive:
                root.message(_noninteractiveMessage);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Binds each type string to the class given, so nodes created under those type names are built
    /// as these classes; it has to run before any such nodes are created.
    /// </summary>
    public static void StaticInitialise()
    {
        NeuronFactoryStore.add<GUIObject>("uiobj");
        NeuronFactoryStore.add<GUIScreenDock>("dock");
        NeuronFactoryStore.add<GUILoader>("GUILoader");
        NeuronFactoryStore.add<GUIFont>("GUIFont");
        NeuronFactoryStore.add<DeepThought.Neuron>("default");
        NeuronFactoryStore.add<GUIInputButton>("button");
        NeuronFactoryStore.add<GUIScrollArea>("scrollarea");
        NeuronFactoryStore.add<GUIDragger>("dragger");

        GUIObject.StaticInitialise();
    }

    /// <summary>
    /// The dock's MonoScreen game object is hidden as soon as the dock is attached, so MonoScreen
    /// must be non-null here.
    /// </summary>
    public void AddScreenDock(GUIScreenDock dock)
    {
        getChild("root").add(dock);
        dock.MonoScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// The base handler runs first. On initialise, a relay named after this node is created in the
    /// root's tick relay list and targeted at this facade; for a facade named "gui" the relay is
    /// "gui_relay".
    /// </summary>
    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);
        switch (messageItem.getName())
        {
            case Neuron.INITIALISE_STRING:
                if (Facades<DeepThoughtRoot>.Instance != null)
                {
                    Neuron tickList = Facades<DeepThoughtRoot>.Instance.GetTickRelayList();
                    Relay relay = Extensions.CreateNode(String.Format("{0}_relay", getName()),
                                                       "relay",
                                                       tickList,
                                                       String.Empty) as Relay;
                    relay.SetTarget(this);
                }
                break;

            case "guiRepaint":
                Repaint();
                break;

            case "postRender":
                PostRender();
                break;

            case "onLocationChange":
                if (IS_MONO_SCREEN_MODE)
                    OnLocationChangeMonoScreenMode(messageItem);
                else
                    OnLocationChange(messageItem);
                break;

            case "sendMessageToScreen":
                SendMessageToScreen(messageItem);
                break;

            case "onLocalisationLoaded":
                OnLocalisationLoaded(false);
                break;

            case Neuron.TICK_STRING:
                UpdateFullScreen();
                break;
        }
    }

    #endregion
    #region Private

    /// <summary>
    /// Static, so it is shared by every instance and picks the location-change path for all of
    /// them.
    /// </summary>
    public static bool IS_MONO_SCREEN_MODE = false;

    private Neuron _fonts;
    private float _screenWidth = 0;
    private float _screenHeight = 0;
    /// <summary>
    /// These defaults are what ToggleFullscreen restores outside the editor when leaving
    /// fullscreen; RefreshScreenDimensions replaces them with the real window size whenever Unity
    /// reports one.
    /// </summary>
    private float _defaultScreenWidth = 700;
    private float _defaultScreenHeight = 525;
    private bool _fullScreen = false;
    private bool _interactive = true;

    /// <summary>
    /// Docks named here are never killed in mono-screen mode; they are only deactivated, and in the
    /// solo case also made non-interactive.
    /// </summary>
    private static List<String> exceptionScreens = new List<String> { "UnitBuildScreen", "FadeIn", "popUpBonus" };

    #region Messages

    private Neuron _activateMessage = Extensions.CreateMessage("activate", "down");
    private Neuron _deactivateMessage = Extensions.CreateMessage("deactivate", "down");
    private Neuron _interactiveMessage = Extensions.CreateMessage("interactive", "down");
    private Neuron _noninteractiveMessage = Extensions.CreateMessage("noninteractive", "down");

    #endregion

    private void Initialise()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Initialising GUI Layout");
        }

        // Outside play mode the dimensions stay at zero until ScreenWidth or ScreenHeight is first
        // read.
        if (Application.isPlaying)
        {
            RefreshScreenDimensions();
            _fullScreen = false;
        }
    }

    private void RefreshScreenDimensions()
    {
        if (Screen.width == 0 || Screen.height == 0)
            return;

        SetScreenDimensions(Screen.width, Screen.height);

        // The current window size also becomes the default, so leaving fullscreen returns to it.
        _defaultScreenWidth = Screen.width;
        _defaultScreenHeight = Screen.height;
    }

    private void UpdateFullScreen()
    {
    }

    private void SendMessageToScreen(Neuron messageItem)
    {
        // The message carries the dock name under "screen" and a Unity method name under
        // "unityMessage"; the method is sent to the MonoScreen component, and a missing receiver
        // is not an error.
        string screen = messageItem.getText("screen");
        GUIScreenDock dock = GetDock(screen);
        if (dock != null && dock.MonoScreen != null)
        {
            dock.MonoScreen.enabled = true;
            dock.MonoScreen.SendMessage(messageItem.getText("unityMessage"), SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.LogWarning(screen + " not found, or has no mono screen");
        }
    }

    public void SetScreenDimensions(float width, float height)
    {
        // Only the cached values change here; the window itself is resized separately by
        // ToggleFullscreen through Screen.SetResolution.
        Debug.Log("SetScreenDimensions: " + width + " by " + height);
        _screenWidth = width;
        _screenHeight = height;
    }

    private void Repaint()
    {
    }

    private void PostRender()
    {
    }

    private void OnLocationChange(Neuron messageItem)
    {
        string from = messageItem.getText("previousLocation");
        string to = messageItem.getText("currentLocation");
        string link = messageItem.getText("link");
        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("GUI Layout Facade: Flow Location Has Changed From {0} to {1} via link {2}", from, to, link));
        }

        // Get the GUIScreenDock for the from and to locations
        GUIScreenDock dock1 = GetDock(from);
        GUIScreenDock dock2 = GetDock(to);
        // An unknown target only logs a warning; the GUI camera is still enabled at the end.
        if (dock2 != null)
        {
            // If the dock we are about to go to is not currently active then we have work to do
            // ... we may want to load a new screen
            // ... we may want to hide / unload existing screens
            if (dock2 != dock1)
            {
                // Check to see if the dock is solo
                if (dock2.solo)
                {
                    // Set other screen definitions to not solo (visible)
                    foreach (GUIScreenDock gui in getChild("root"))
                    {
                        // A solo dock deactivates every other dock under root, the previous one
                        // included, and makes them non-interactive; each child is cast to
                        // GUIScreenDock by the foreach.
                        if (gui != dock2)
                        {
                            gui.active = false;
                            gui.interactive = false;
                        }
                    }
                }
                else if (dock1 != null)
                {
                    // If the new dock is not overlay OR both docks are modal then
                    // Make the previous screen non visible, as they are "replaced" by the next dock up the chain
                    if (!dock2.overlay || (dock1.modal && dock2.modal))
                    {
                        // Worked cases: if dock2 is an overlay and not modal, dock1 stays active
                        // and interactive; if dock2 is a modal overlay and dock1 is not modal,
                        // dock1 stays visible but loses input; if both are modal, dock1 is hidden.
                        dock1.active = false;
                    }
                    // If the new dock is modal ( blocks) and the previous dock is active, then set the previous dock non interactive
                    if (dock2.modal && dock1.active)
                    {
                        // dock1.active is read after the possible deactivation above, so a hidden
                        // previous dock keeps its interactive flag.
                        dock1.interactive = false;
                    }
                }

                // If the new current dock is not currently active set it to active
                if (!dock2.active)
                    dock2.active = true;

                // Re-entering the same dock skips every flag change above but still notifies its
                // MonoScreen below.
                if (!dock2.interactive)
                    dock2.interactive = true;
            }

            if (dock2.MonoScreen != null)
            {
                dock2.MonoScreen.enabled = true;
                // Unity's SendMessage calls OnLocationChange on components of the game object with
                // the array {from, link}.
                dock2.MonoScreen.gameObject.SendMessage("OnLocationChange", new string[] { from, link }, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            Debug.LogWarning("Current dock was null via link " + link);
        }

        // Enables the "gui00" camera through the write-only visible property.
        visible = true;
    }

    /// <summary>
    /// Outside play mode nothing happens unless force is true; the message handler always passes
    /// false.
    /// </summary>
    public void OnLocalisationLoaded(bool force = false)
    {
        Debug.Log("GUILayoutFacade: OnLocalisationLoaded");

        if (!force && !Application.isPlaying)
        {
            return;
        }

        // Re-init the fonts that have dependancies on the localisation
        Debug.Log("Initialising Fonts");

        // Only GUIFont children are re-initialised; other children of the fonts node are skipped.
        foreach (Neuron n in _fonts)
        {
            if (n is GUIFont)
            {
                (n as GUIFont).Initialise();
            }
        }
    }

    /// <summary>
    /// Docks are found by path under root, so "MainMenu" is looked up as "root/MainMenu"; a
    /// non-dock neuron at that path also yields null.
    /// </summary>
    public GUIScreenDock GetDock(string name)
    {
        if (name == null || name == String.Empty)
            return null;

        string path = "root/" + name;
        Neuron dockNeuron = tryGetNeuron(path);

        if (dockNeuron != null)
        {
            return dockNeuron as GUIScreenDock;
        }

        return null;
    }

    #region Font Facade

    /// <summary>
    /// Linear scan using exact string equality on _pFontName; the first match wins, so a later font
    /// with the same name is never returned. With no match a warning is logged and null returned.
    /// </summary>
    public GUIFont GetFont(string fontName)
    {
        if (_fonts.numChildren > 0)
        {

            foreach (Neuron f in _fonts)
            {
                if (f is GUIFont)
                {
                    GUIFont guiF = f as GUIFont;
                    if (guiF._pFontName == fontName)
                        return guiF;
                }
            }

        }
        Debug.LogWarning("JQD - GUILayoutFacade::GetFont - the font requested can not be found. Font Name: " + fontName);
        return null;
    }

    #endregion

    // Duplicate code. Replacing the original call which was causing problems.
    #region Mono Screen Duplication
    private Neuron _locationChangeTempStorage;

    /// <summary>
    /// The message is kept in a field because the completion callback takes no arguments; a second
    /// location change before loading finishes overwrites it, and changeDock then reads the newer
    /// message.
    /// </summary>
    private void OnLocationChangeMonoScreenMode(Neuron messageItem)
    {
        Debug.Log("GUILayoutFacade: Received notification of location change.");
        string to = messageItem.getText("currentLocation");
        string from = messageItem.getText("previousLocation");
        // When the location has not changed, nothing is done, not even enabling the camera.
        if (from == to)
        {
            Debug.Log("GUILayoutFacade: Location is already [" + to + "], not changing screen.");
            return;
        }
        GUIScreenDock dock2 = GetDock(to);
        _locationChangeTempStorage = messageItem;
        if (dock2 == null)
        {
            // A missing dock is loaded by coroutine on the DeepThoughtBehaviour instance, with
            // changeDock run once the dock exists.
            DeepThoughtBehaviour.Instance.StartCoroutine(loadDock(to, from, changeDock));
        }
        else
        {
            changeDock();
        }
    }

    /// <summary>
    /// Same rules as OnLocationChange, except that there is no check of dock2 against dock1 and
    /// replaced docks are destroyed through killDock unless listed in exceptionScreens.
    /// </summary>
    private void changeDock()
    {
        string from = _locationChangeTempStorage.getText("previousLocation");
        string to = _locationChangeTempStorage.getText("currentLocation");
        string link = _locationChangeTempStorage.getText("link");

        Debug.Log(string.Format("GUI Layout Facade: Flow Location Has Changed From {0} to {1} via link {2}", from, to, link));

        GUIScreenDock dock1 = GetDock(from);
        GUIScreenDock dock2 = GetDock(to);
        if (dock2 != null)
        {
            Debug.Log("Activating " + dock2.getName());
            if (dock2.solo)
            {
                // Set other screen definitions to not solo (visible)
                foreach (GUIScreenDock gui in getChild("root"))
                {
                    if (gui != null && gui != dock2)
                    {
                        gui.active = false;
                        if (!exceptionScreens.Contains(gui.getName()))
                        {
                            killDock(gui);
                        }
                        else
                        {
                            gui.interactive = false;
                        }
                    }
                }
            }
            else if (dock1 != null)
            {
                Debug.Log("Previous dock non null");
                if (!dock2.overlay || (dock1.modal && dock2.modal))
                {
                    dock1.active = false;
                    // The exception check uses the location name from, not the dock's own name.
                    if (dock1 != dock2 && !exceptionScreens.Contains(from))
                    {
                        killDock(dock1);
                    }
                }
                // As in OnLocationChange, dock1.active is read after the possible deactivation
                // above.
                if (dock2.modal && dock1.active)
                {
                    dock1.interactive = false;
                }
            }
            else
            {
                Debug.Log("Previous dock null");
            }

            if (!dock2.active)
                dock2.active = true;

            if (!dock2.interactive)
                dock2.interactive = true;

            if (dock2.MonoScreen != null)
            {
                dock2.MonoScreen.enabled = true;
                dock2.MonoScreen.gameObject.SendMessage("OnLocationChange", new string[] { from, link }, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            Debug.LogWarning("Current dock was null via link " + link);
        }
        // The camera is enabled here even when the target dock was not found.
        visible = true;
    }

    /// <summary>
    /// The previous dock loses input and the fade alpha goes to 1 while loading; the prefab is
    /// loaded from a Resources path equal to the dock name, and after instantiation the coroutine
    /// waits frame by frame until a dock of that name appears under root, then clears the fade and
    /// calls onComplete.
    /// </summary>
    private System.Collections.IEnumerator loadDock(string dockName, string previousDockName, DeepThoughtBehaviour.ReturnFunction onComplete)
    {
        Debug.Log("GUILayoutFacade: Loading dock [" + dockName + "]...");
        GUIScreenDock previousDock = GetDock(previousDockName);
        if (previousDock != null) previousDock.interactive = false;
        DeepThoughtBehaviour.Instance.totalFadeAlpha = 1;
        yield return new WaitForEndOfFrame();

        GameObject dockPrefab = (GameObject)Resources.Load(dockName);
        yield return new WaitForEndOfFrame();

        UnityEngine.Object.Instantiate(dockPrefab);

        yield return new WaitForEndOfFrame();

        GUIScreenDock currentDock = null;
        // The do-while waits at least one more frame before the first lookup.
        do
        {
            yield return new WaitForEndOfFrame();
            currentDock = GetDock(dockName);
        } while (currentDock == null);

        DeepThoughtBehaviour.Instance.totalFadeAlpha = 0;
        Debug.Log("GUILayoutFacade: Dock [" + dockName + "] loaded.");
        if (onComplete != null) onComplete();
    }

    private void killDock(GUIScreenDock dock)
    {
        // Null docks and docks that are no longer Alive are skipped with a log message.
        if (dock == null || !dock.Alive)
        {
            Debug.Log("GUILayoutFacade: Cannot kill that which does not live [" + (dock == null ? "Null" : dock.getName()) + "]");
            return;
        }
        Debug.Log("GUILayoutFacade: Dock killed [" + dock.getName() + "]");
        // The game object is taken before kill and Dispose so it can still be destroyed after the
        // dock is torn down.
        GameObject dockMonoScreenGameObject = dock.MonoScreen.gameObject;
        dock.kill();
        dock.Dispose();
        // Destroy defers removal in play mode; DestroyImmediate is used outside it, where Destroy
        // cannot be used.
        if (Application.isPlaying)
            GameObject.Destroy(dockMonoScreenGameObject);
        else
            GameObject.DestroyImmediate(dockMonoScreenGameObject);
        // Runs after every kill so assets only the destroyed screen used can be freed.
        Resources.UnloadUnusedAssets();
    }
    #endregion

    /// <summary>
    /// Trace from windowed: _fullScreen and Screen.fullScreen are both false, so goingFullscreen is
    /// false and equals Screen.fullScreen; the else branch picks a fullscreen resolution, sets
    /// _fullScreen true, and SetResolution is called with fullscreen true. On the next call, once
    /// Screen.fullScreen is true, goingFullscreen is false and differs from it, so the windowed
    /// size is restored.
    /// </summary>
    public void ToggleFullscreen()
    {
        bool goingFullscreen = !(_fullScreen == Screen.fullScreen);
        if (Screen.fullScreen != goingFullscreen)
        {
            // In the editor the current window size is kept; elsewhere the defaults are used.
            SetScreenDimensions(Application.isEditor ? Screen.width : _defaultScreenWidth,
    				            Application.isEditor ? Screen.height : _defaultScreenHeight);
            _fullScreen = false;
        }
        else
        {
            Resolution[] supportedFullScreenResolutions = Screen.resolutions;

            if (Debug.isDebugBuild)
            {
                foreach (Resolution resolution in supportedFullScreenResolutions)
                {
                    Debug.Log(string.Format("Layout Facade: supported full screen res: [{0}, {1}]", resolution.width, resolution.height));
                }
                Debug.Log("Selecting highest screen resolution ...");
            }

            // For now, set to highest
            Resolution supportedFullScreenRes = supportedFullScreenResolutions[supportedFullScreenResolutions.Length - 1];
            SetScreenDimensions(Application.isEditor ? Screen.width : supportedFullScreenRes.width,
                                            Application.isEditor ? Screen.height : supportedFullScreenRes.height);
            _fullScreen = true;
        }
        // Bit of a nasty hack to keep screen aspect ratio when switching back from fullscreen
        if (!goingFullscreen || (_fullScreen && (Screen.width != _screenWidth || Screen.height != _screenHeight)))
            Screen.SetResolution((int)_screenWidth, (int)_screenHeight, _fullScreen);
        // Every dock's MonoScreen is refreshed, so each dock under root needs a MonoScreen;
        // non-dock children are skipped.
        foreach (Neuron n in getChild("root"))
        {
            GUIScreenDock dock = n as GUIScreenDock;

            if (dock != null)
                dock.MonoScreen.Refresh();
        }

        // Visibility is rebuilt from the flow facade: the current dock is always reactivated, and
        // when it is an overlay the previous dock is shown beneath it, taking input only if the
        // current dock is not modal.
        GUIScreenDock currentDock = GetDock(Facades<FlowFacade>.Instance.CurrentLocation);
        GUIScreenDock prevDock = GetDock(Facades<FlowFacade>.Instance.PreviousLocation);
        if (prevDock != null && currentDock != null && currentDock.overlay)
        {
            prevDock.active = true;
            prevDock.interactive = !currentDock.modal;
            prevDock.MonoScreen.SendRefreshMessage();
        }
        if (currentDock != null)
        {
            currentDock.active = true;
            currentDock.MonoScreen.SendRefreshMessage();
        }

        Facades<GUIRenderFacade>.Instance.Refresh();
    }

    /// <summary>
    /// Write-only; it enables or disables the "gui00" camera of the render facade.
    /// </summary>
    public bool visible
    {
        set
        {
            Facades<GUIRenderFacade>.Instance.GetCamera("gui00").enabled = value;
        }
    }

    #endregion
}
