using System;
using DeepThought;
using UnityEngine;
using Xunit;

// Services the screens run on: the front end flow, localisation, and the scene initialise that joins them to the GUI.
[Collection("Game")]
public class ServicesTests : IDisposable
{
	DeepThoughtRoot _root;

	public ServicesTests()
	{
		StandIn.Reset();
		// The DeepThought object binds the vocabulary and builds the shipped root tree, as DeepThoughtBehaviour does
		GameObject binder = new GameObject("DeepThought");
		binder.AddComponent<GameApplicationBinder>();
		binder.SendMessage("BindApplicationNeurons");
		_root = Neuron.generate((Resources.Load("root") as TextAsset).text) as DeepThoughtRoot;
		_root.Initialise(null);
	}

	public void Dispose()
	{
		Facades<FlowFacade>.Register(null);
		StandIn.Reset();
	}

	// A screen the scene would hold: its GUIEd_Screen becomes a dock under the GUI layout on its first frame
	static GUIScreenDock MakeScreen(string location)
	{
		GUIEd_Screen screen = new GameObject(location).AddComponent<GUIEd_Screen>();
		StandIn.RunFrame();
		return screen._object;
	}

	static FlowFacade InitialiseScene()
	{
		GameObject scene = new GameObject("GameScene");
		scene.AddComponent<FlowLoader>();
		scene.AddComponent<GameSceneInitialise>().Initialise();
		return Facades<FlowFacade>.Instance;
	}

	[Fact]
	public void SceneInitialiseEntersTheStartLocationOnTheGui()
	{
		SaveDataFacade.TITLE_SAVE_KEY = null;
		GUIScreenDock splash = MakeScreen("LegalSplash");

		FlowFacade flow = InitialiseScene();

		Assert.Equal("yodaCron2013", SaveDataFacade.TITLE_SAVE_KEY);
		Assert.Equal("LegalSplash", flow.CurrentLocation);
		Assert.True(splash.active);
	}

	[Fact]
	public void FollowingALinkAndGoingBackSwitchTheScreens()
	{
		GUIScreenDock splash = MakeScreen("LegalSplash");
		GUIScreenDock side = MakeScreen("SelectSide");
		GUIScreenDock menu = MakeScreen("MainMenu");
		FlowFacade flow = InitialiseScene();

		ScreenController.CheckAndFollowLink("SelectSide");
		ScreenController.CheckAndFollowLink("MainMenu");
		Assert.Equal("MainMenu", flow.CurrentLocation);
		Assert.Equal("SelectSide", flow.PreviousLocation);
		Assert.True(menu.active);
		Assert.False(side.active);

		flow.GoBack(string.Empty);
		Assert.Equal("SelectSide", flow.CurrentLocation);
		Assert.Equal("MainMenu", flow.PreviousLocation);
		Assert.True(side.active);
		Assert.False(menu.active);
		Assert.False(splash.active);
	}

	[Fact]
	public void ALoopInTheFlowIsCutFromTheWayBack()
	{
		FlowFacade flow = InitialiseScene();
		foreach (string link in new[] { "SelectSide", "MainMenu", "PlanetSelect", "MissionSelect", "GameBrief", "MissionSelect" })
		{
			flow.FollowLink(link);
		}
		Assert.Equal("GameBrief", flow.PreviousLocation);

		flow.GoBack(string.Empty);
		Assert.Equal("PlanetSelect", flow.CurrentLocation);
		flow.GoBack(string.Empty);
		flow.GoBack(string.Empty);
		flow.GoBack(string.Empty);
		Assert.Equal("LegalSplash", flow.CurrentLocation);

		// Nowhere further back, and no link of that name: the player stays put
		flow.GoBack(string.Empty);
		flow.FollowLink("Nowhere");
		Assert.Equal("LegalSplash", flow.CurrentLocation);
		Assert.Equal("SelectSide", flow.PreviousLocation);
	}

	[Fact]
	public void ALocalisedTextIdResolvesAndAMissingOneFallsBack()
	{
		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
		Assert.True(_root.LocalisationLoaded);

		LocalisationNode saveFlow = localisation.GetNode("SaveFlow");
		Assert.Equal("Are you sure?", saveFlow.GetStringOrEmpty("Confirm"));
		Assert.Null(saveFlow.GetStringOrEmpty("1234"));
		Assert.Equal("OK", localisation.GetStringOrEmpty("DIALOG/OK"));
		Assert.Equal(string.Empty, localisation.GetStringOrEmpty("GAME/MISSING"));
		Assert.Null(localisation.GetString("GAME/MISSING"));
		Assert.Null(localisation.GetNode("MISSINGROOT"));
	}

	[Fact]
	public void ALanguageWithNoStringsFallsBackToEnglish()
	{
		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
		_root.LocalisationLoaded = false;

		localisation.Language = "FR";

		Assert.Equal("EN_UK", localisation.Language);
		Assert.True(_root.LocalisationLoaded);
		Assert.Equal("Please wait...", localisation.GetStringOrEmpty("QuestionPopUp.PleaseWaitTitle"));
		Assert.Equal("EN_UK", localisation.GetMetadata("Languages", "list").Text);
	}
}
