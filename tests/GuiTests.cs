/*
 * Exercises the GUI layer against a root built from the services and gui sections of the real root
 * XML. Each test builds screens and elements the way a scene holds them, then runs a frame so they
 * register. It then drives location changes, layout messages or mouse input, and checks docks,
 * bounds, text meshes and which screen handlers were called. GuiTestScreen records the callbacks
 * it receives in order, and tests compare that record with the sequence they expect. Fonts,
 * facades and mono screen mode are static, so the constructor rebuilds them and Dispose clears
 * them for the next test in the shared "Game" collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DeepThought;
using UnityEngine;
using Xunit;

/// A screen controller as a scene would put beside a GUIEd_Screen: it records what the GUI system calls on it.
public class GuiTestScreen : ScreenController
{
	/// <summary>
	/// Callback names in arrival order. A location change appends the previous location, so a first
	/// change from nowhere records "location from " with nothing after it.
	/// </summary>
	public List<string> calls = new List<string>();
	/// <summary>
	/// Set by OnPlayPressed to the element whose release signal reached it, and stays null while
	/// every click misses or is refused.
	/// </summary>
	public GUIEd_Object pressed;

	protected override void OnScreenActivatedInherited() { calls.Add("activated"); }
	protected override void OnScreenDeactivatedInherited() { calls.Add("deactivated"); }
	protected override void OnInitialiseInherited() { }
	protected override void OnUpdateInherited() { }
	protected override void OnFindGuiObjects() { }
	protected override void OnLocationChangeInherited(string[] info) { calls.Add("location from " + info[0]); }
	/// <summary>
	/// Reached only by name, through the action string of a ReceiverItem, and it is handed the
	/// element that sent the release signal.
	/// </summary>
	private void OnPlayPressed(GUIEd_Object button) { pressed = button; }
	/// <summary>
	/// Takes no argument; SendMessageToScreenCallsTheNamedHandler shows the layout message finds it
	/// by name alone.
	/// </summary>
	private void OnCreditsPressed() { calls.Add("credits"); }
}

[Collection("Game")]
public class GuiTests : System.IDisposable
{
	/// <summary>
	/// GUI resolution given to SetScreenDimensions; H is also used to turn GUI y, measured from the
	/// top, into mouse y, measured from the bottom.
	/// </summary>
	const float W = 800, H = 600;

	GUILayoutFacade _layout;
	FontPack _font;

	public GuiTests()
	{
		// Clears frames, objects and input left by an earlier test, which matters because these
		// tests share static state.
		StandIn.Reset();
		DeepThoughtApplicationBinder.StaticInitialise();
		// The font pack is registered with GUIFont before the root is built, so labels given _font
		// can lay out glyph meshes.
		GameObject fontGo = new GameObject("Default");
		_font = fontGo.AddComponent<FontPack>();
		_font.fontsets = new[] { new FontSet { name = "Default", font = Resources.Load("Fonts/Default") as TextAsset } };
		GUIFont.StaticInitialise(-1, new[] { _font });

		// the root XML's gui and services sections, as the start generates them
		string rootXml = (Resources.Load("root") as TextAsset).text;
		// Only the services and gui sections are kept, behind tick and lateTick nodes, so the GUI
		// runs without the rest of the game's root.
		string xml = "<root name=\"root\"><node name=\"tick\"/><node name=\"lateTick\"/>" + Section(rootXml, "services") + Section(rootXml, "gui") + "</root>";
		DeepThoughtRoot root = Neuron.generate(xml) as DeepThoughtRoot;
		root.Initialise(null);
		_layout = Facades<GUILayoutFacade>.Instance;
		_layout.SetScreenDimensions(W, H);
	}

	public void Dispose()
	{
		// Statics outlive the test object, so each one is put back: mono screen mode (turned on by
		// the low-memory test), the font list and four facades.
		GUILayoutFacade.IS_MONO_SCREEN_MODE = false;
		GUIFont.StaticInitialise(-1, null);
		Facades<DeepThoughtRoot>.Register(null);
		Facades<GUILayoutFacade>.Register(null);
		Facades<GUIRenderFacade>.Register(null);
		Facades<LocalisationFacade>.Register(null);
		StandIn.Reset();
	}

	static string Section(string xml, string area)
	{
		// Singleline lets the dot cross line breaks, so a section spread over many lines is
		// captured whole. Group 1 is the text between the opening and closing markers.
		return Regex.Match(xml, "<!-- " + area + " -->(.*)<!-- /" + area + " -->", RegexOptions.Singleline).Groups[1].Value;
	}

	/// <summary>
	/// Offsets and size are in GUI pixels, or in fractions of the parent for a stretched axis, as
	/// ElementsPlaceThemselvesByTheirAnchors shows with 0.25 and 0.5.
	/// </summary>
	static GUIEd_Object Element(string name, Transform parent, float x, float y, float w, float h)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		GUIEd_Object e = go.AddComponent<GUIEd_Object>();
		e.xoffset = x;
		e.yoffset = y;
		e.width = w;
		e.height = h;
		return e;
	}

	/// <summary>
	/// Puts GUIEd_Screen on first and the controller beside it, the pair a scene holds; the next
	/// frame registers a dock under the GameObject's name.
	/// </summary>
	static GuiTestScreen Screen(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<GUIEd_Screen>();
		return go.AddComponent<GuiTestScreen>();
	}

	static void OnRelease(GUIEd_Object button, Component receiver, string action)
	{
		// Replaces any existing release signals, so the named method on the receiver's GameObject
		// is the only thing a release calls.
		button.onReleaseSignals = new SignalSender();
		button.onReleaseSignals.receivers = new[] { new ReceiverItem { receiver = receiver.gameObject, action = action } };
	}

	void Go(string from, string to)
	{
		// link repeats the target. An empty from marks the first location, which the screen then
		// reports as "location from ".
		_layout.message(string.Format("<node name=\"onLocationChange\" previousLocation=\"{0}\" currentLocation=\"{1}\" link=\"{1}\"/>", from, to));
	}

	static void Click(float x, float y)
	{
		// x, y in GUI pixels from the top left; the mouse counts y from the bottom
		StandIn.SetMouse(new Vector3(x, H - y, 0), true);
		// A press frame and then a release frame at the same point, because the signal is wired to
		// release; a press alone calls nothing.
		StandIn.RunFrame();
		StandIn.SetMouse(new Vector3(x, H - y, 0), false);
		StandIn.RunFrame();
	}

	[Fact]
	public void ScreenRegistersItsDockUnderRoot()
	{
		GuiTestScreen menu = Screen("MainMenu");
		GUIEd_Object play = Element("play", menu.transform, 10, 20, 100, 50);
		StandIn.RunFrame();

		// The dock is registered under the screen's name but starts inactive and hidden, and its
		// element's bounds are the plain offsets and size.
		GUIScreenDock dock = _layout.GetDock("MainMenu");
		Assert.NotNull(dock);
		Assert.Same(menu.GetComponent<GUIEd_Screen>(), dock.MonoScreen);
		Assert.Same(dock, play._object.Screen);
		Assert.False(dock.active);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(new Rect(10, 20, 100, 50), play._object.screenBounds);
	}

	[Fact]
	public void LocationChangeActivatesTargetAndDeactivatesPrevious()
	{
		GuiTestScreen menu = Screen("MainMenu");
		GuiTestScreen credits = Screen("Credits");
		StandIn.RunFrame();
		Go("", "MainMenu");
		Go("MainMenu", "Credits");

		Assert.False(_layout.GetDock("MainMenu").active);
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(_layout.GetDock("Credits").active);
		Assert.True(credits.gameObject.activeSelf);
		// Each screen is deactivated when its dock registers, so both lists start with
		// "deactivated"; only the screen that was left gets a second one.
		Assert.Equal(new[] { "deactivated", "activated", "location from MainMenu" }, credits.calls.ToArray());
		Assert.Equal(new[] { "deactivated", "activated", "location from ", "deactivated" }, menu.calls.ToArray());
	}

	[Fact]
	public void OverlayModalAndSoloDocksFollowTheirRules()
	{
		Screen("MainMenu");
		GUIEd_Screen overlay = Screen("popUp").GetComponent<GUIEd_Screen>();
		overlay.overlay = true;
		overlay.modal = true;
		GUIEd_Screen hud = Screen("Game").GetComponent<GUIEd_Screen>();
		hud.solo = true;
		StandIn.RunFrame();
		Go("", "MainMenu");

		Go("MainMenu", "popUp");
		// The modal overlay leaves the screen beneath it active but no longer interactive.
		Assert.True(_layout.GetDock("MainMenu").active);
		Assert.False(_layout.GetDock("MainMenu").interactive);
		Assert.True(_layout.GetDock("popUp").active);

		Go("popUp", "Game");
		// A solo screen deactivates every other dock, the overlay included.
		Assert.False(_layout.GetDock("MainMenu").active);
		Assert.False(_layout.GetDock("popUp").active);
		Assert.True(_layout.GetDock("Game").active);
	}

	[Fact]
	public void OnALowMemoryDeviceASoloDockUnloadsEveryOtherDockButTheExceptions()
	{
		GUILayoutFacade.IS_MONO_SCREEN_MODE = true;
		Screen("MainMenu");
		foreach (string name in new[] { "popUp", "UnitBuildScreen" })
		{
			GUIEd_Screen overlay = Screen(name).GetComponent<GUIEd_Screen>();
			overlay.overlay = true;
			overlay.modal = true;
		}
		Screen("Game").GetComponent<GUIEd_Screen>().solo = true;
		StandIn.RunFrame();
		Go("", "MainMenu");
		Go("MainMenu", "UnitBuildScreen");
		Go("UnitBuildScreen", "popUp");

		// One more frame lets the unloading finish. MainMenu and popUp are gone, while
		// UnitBuildScreen, reached in the same way, keeps its dock.
		Go("popUp", "Game");
		StandIn.RunFrame();
		Assert.Null(_layout.GetDock("MainMenu"));
		Assert.Null(_layout.GetDock("popUp"));
		Assert.NotNull(_layout.GetDock("UnitBuildScreen"));
		Assert.True(_layout.GetDock("Game").active);
	}

	[Fact]
	public void ButtonsIgnoreInputOutsideTheirMaskOrWhileInactive()
	{
		GuiTestScreen menu = Screen("MainMenu");
		GUIEd_Object round = Element("round", menu.transform, 100, 100, 100, 100);
		round.buttonMask = GUIEd_Object.ButtonMask.Ellipse;
		OnRelease(round, menu, "OnPlayPressed");
		StandIn.RunFrame();
		Go("", "MainMenu");

		// The ellipse fills the 100 by 100 box at (100, 100), so its centre is (150, 150) and its
		// radius 50. The point (105, 105) is inside the box but about 63.6 from the centre, so it
		// misses.
		Click(105, 105);
		Assert.Null(menu.pressed);

		// A centre click is refused first while the element is inactive, then while it is not
		// interactive. Only with both flags on does OnPlayPressed get the element.
		round._object.active = false;
		Click(150, 150);
		Assert.Null(menu.pressed);

		round._object.active = true;
		round._object.interactive = false;
		Click(150, 150);
		Assert.Null(menu.pressed);

		round._object.interactive = true;
		Click(150, 150);
		Assert.Same(round, menu.pressed);
	}

	[Fact]
	public void SendMessageToScreenCallsTheNamedHandler()
	{
		GuiTestScreen menu = Screen("MainMenu");
		StandIn.RunFrame();
		Go("", "MainMenu");

		_layout.message("<node name=\"sendMessageToScreen\" screen=\"MainMenu\" unityMessage=\"OnCreditsPressed\"/>");

		Assert.Contains("credits", menu.calls);
	}

	[Fact]
	public void DraggerMovesItsDrageeWithinItsContainer()
	{
		GuiTestScreen menu = Screen("MainMenu");
		GUIEd_Object slider = Element("slider", menu.transform, 0, 0, 400, 100);
		GUIEd_Object knob = Element("knob", slider.transform, 0, 0, 100, 100);
		// The final check reads the knob's "image" child, so the knob is given a texture before
		// its first frame.
		knob.image = new Texture2D(1, 1);
		StandIn.RunFrame();
		// The dragger is added after the first frame has registered the knob's GUI object.
		knob._object.add("<dragger name=\"dragger\"/>");
		Go("", "MainMenu");

		// The press at x 50 lands on the knob, which spans 0 to 100. Dragging to 200 and then 600
		// overshoots, so the knob stops at 400 - 100 = 300, where xPercentage is 300 / 300 = 1.
		StandIn.SetMouse(new Vector3(50, H - 50, 0), true);
		StandIn.RunFrame();
		StandIn.SetMouse(new Vector3(200, H - 50, 0), true);
		StandIn.RunFrame();
		StandIn.SetMouse(new Vector3(600, H - 50, 0), true);
		StandIn.RunFrame();

		Assert.Equal(300f, knob.xoffset);
		Assert.Equal(1f, knob._object.getChild("dragger").getNumber("xPercentage"));
		// The image centre sits at GUI x 300 + 50 = 350. World x counts from the middle of the
		// screen, which gives 350 - 400 = -50.
		Assert.Equal(350f - W / 2, knob.transform.FindChild("image").position.x);
	}

	[Fact]
	public void ElementsPlaceThemselvesByTheirAnchors()
	{
		GuiTestScreen menu = Screen("MainMenu");
		GUIEd_Object corner = Element("corner", menu.transform, 10, 20, 100, 50);
		corner.left = corner.top = false;
		corner.right = corner.bottom = true;
		GUIEd_Object bar = Element("bar", corner.transform, 0.25f, 0, 0.5f, 10);
		bar.anchorModeH = AnchorMode.Stretch;
		GUIEd_Object centred = Element("centred", menu.transform, 0, 0, 200, 100);
		centred.left = centred.top = false;
		StandIn.RunFrame();

		// Anchored right and bottom, the offsets count from those edges: x = 800 - 10 - 100 = 690
		// and y = 600 - 20 - 50 = 530.
		Assert.Equal(new Rect(690, 530, 100, 50), corner._object.screenBounds);
		// On the stretched axis the offset and width are fractions of corner's 100: x = 690 + 0.25
		// × 100 = 715 and width 0.5 × 100 = 50. y stays at corner's top.
		Assert.Equal(new Rect(715, 530, 50, 10), bar._object.screenBounds);
		// With none of its anchors set, the element is centred: (800 - 200) / 2 = 300 and (600 -
		// 100) / 2 = 250.
		Assert.Equal(new Rect(300, 250, 200, 100), centred._object.screenBounds);
	}

	[Fact]
	public void TextIdIsLocalisedAndLaidOutOneQuadPerGlyph()
	{
		GuiTestScreen credits = Screen("Credits");
		credits.GetComponent<GUIEd_Screen>().localisationRoot = "SaveFlow";
		GUIEd_Object label = Element("label", credits.transform, 0, 0, 400, 20);
		label.fontPack = _font;
		StandIn.RunFrame();
		Go("", "Credits");

		// The screen's localisation root decides where the "Confirm" id is looked up. Spaces count
		// as glyphs, so the 13 characters of the expected string give 52 vertices and 78 triangle
		// indices.
		label._object.guiText = "Confirm";
		Mesh mesh = label.transform.FindChild("text").GetComponent<MeshFilter>().mesh;
		Assert.Equal("Are you sure?".Length * 4, mesh.vertices.Length);
		Assert.Equal("Are you sure?".Length * 6, mesh.triangles.Length);

		// an element's own localisation root, and a text id written straight onto the element
		label._pOverrideLocalisationRoot = "Other";
		// Setting textid is enough; the next frame lays the label out again from the new id and
		// root.
		label.textid = "RateThisGameTitle";
		StandIn.RunFrame();
		Assert.Equal("Rate this game".Length * 4, mesh.vertices.Length);

		// an id missing from the strings shows itself
		label.textid = "1234";
		StandIn.RunFrame();
		Assert.Equal("1234".Length * 4, mesh.vertices.Length);
	}

	[Fact]
	public void TextWrapsAndFitsItsElementWhenAskedTo()
	{
		GuiTestScreen menu = Screen("MainMenu");
		GUIEd_Object label = Element("label", menu.transform, 0, 0, 59, 16);
		label.fontPack = _font;
		label.textfitting = GUIObjectTextData.Fitting.FIT_SMALLER;
		GUIEd_Object wrapped = Element("wrapped", menu.transform, 0, 50, 30, 40);
		wrapped.fontPack = _font;
		wrapped.wordwrap = true;
		StandIn.RunFrame();

		// ten glyphs 12 apart, each 10 wide from 1 in: 118 wide in a 59 wide element
		label._object.guiText = "ABCDEFGHIJ";
		// The row spans 118 in a 59-wide element, so FIT_SMALLER scales it by 59 / 118 = 0.5.
		Assert.Equal(0.5f, label.transform.FindChild("text").localScale.x, 3);

		// two words, 16 high lines of 14 high glyphs from 1 down
		wrapped._object.guiText = "AB CD";
		Vector3[] vertices = wrapped.transform.FindChild("text").GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(30f, vertices.Max(v => v.y) - vertices.Min(v => v.y));
		Assert.Equal(1f, wrapped.transform.FindChild("text").localScale.x);
	}

	[Fact]
	public void SceneLoaderLoadsTheLevelThePlatformCheckChose()
	{
		GameObject splash = new GameObject("Splash");
		SceneLoader loader = splash.AddComponent<SceneLoader>();
		splash.AddComponent<SendSignalsOnAwakeCheckPlatform>().loader = loader;
		StandIn.RunFrame();

		splash.SendMessage("OnSignal");
		// Right after the signal nothing has loaded yet, so progress reads 0; the chosen level is
		// loaded by the next frame.
		Assert.Equal(0f, loader.getLoadProgess());
		StandIn.RunFrame();

		Assert.Equal("Main", Application.loadedLevelName);
	}
}
