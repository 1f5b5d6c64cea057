/*
 * Drives the whole game through Host.Run with a typed script of frame, press and key commands,
 * then checks the printed transcript. The scan searches for each expected fragment after the end
 * of the previous one, so the check fixes their order but allows other output between them.
 * ScreensTests.StartGame and ResetGame wrap each run around a PlayerPrefs file in the temp folder,
 * and after the game quits the test reads that file to see the progress was kept.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class HostTests : IDisposable
{
	static readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "HostTests.PlayerPrefs.txt");

	public void Dispose()
	{
		ScreensTests.ResetGame(_prefsFile);
	}

	[Fact]
	public void StartWalksTheMenusByTypedPressesPrintingEachScreenAndKeepsProgress()
	{
		ScreensTests.StartGame(_prefsFile);
		StringWriter output = new StringWriter();

		Host.Run(new StringReader("frames 200\npress sith\npress play\npress play\npress mission1\npress back\npress back\npress back\npress code\npress nothing\nkey escape\npress No\nkey escape\npress Yes\npress play\n"), output);

		string printed = output.ToString();
		int at = 0;
		foreach (string expected in new[] { "Location: LegalSplash", "> frames 200", "Location: SelectSide", "[sith] \"SITH\"", "> press sith",
			"Location: MainMenu", "title: \"SITHTITLE\"", "Location: PlanetSelect", "planet: \"CORUSCANT\"", "Location: MissionSelect",
			"[mission1] \"MISSION_1\"", "[mission2] \"MISSION_2\" (off)", "Location: GameBrief", "goal1: \"SITH_CORUSCANT1_1\"", "Location: MissionSelect",
			"Location: PlanetSelect", "Location: MainMenu", "Location: EnterCode", "No element nothing on EnterCode",
			"> key escape", "Dialog: \"Are you sure?\" \"Do you want to quit the game?\"", "[Yes]", "[No]", "> press No", "Location: EnterCode",
			"> key escape", "Dialog:", "> press Yes", "The game quit." })
		{
			// Ordinal search starting where the previous fragment ended; on a miss, the message
			// shows all the output that was left to search.
			int found = printed.IndexOf(expected, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "expected " + expected + " after:\n" + printed.Substring(at));
			at = found + expected.Length;
		}
		Assert.EndsWith("The game quit." + Environment.NewLine, printed);
		// the mission chosen was kept in the PlayerPrefs file on quitting
		Assert.Contains("yodaCron2013_menuData_local", File.ReadAllText(_prefsFile));
	}
}
