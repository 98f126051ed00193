/*
 * Drives the game through Game.Run commands and checks the text screen, the console output and the
 * saved progress. Start saves the galaxy and level, points Console at a fresh StringWriter and
 * makes a new Game, so every test begins at galaxy selection with known progress, and Said counts
 * only lines written since then. Alive and Gone read Engine.objects directly. WaitFor advances in
 * one-second steps until enough tagged objects are active.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps static state, so the tests sit in one class, which xunit runs one test at a time.
public class GameTests {
	StringWriter output;
	Game game;

	// a new start of the game with this saved progress
	void Start (int galaxy, int level)
	{
		PlayerPrefs.SetInt ("Galaxy", galaxy);
		PlayerPrefs.SetInt ("Level", level);
		// Output is redirected before the Game is made, so ad lines written while the first scene
		// starts are counted.
		Console.SetOut (output = new StringWriter ());
		game = new Game ();
	}

	string Run (params string[] commands)
	{
		// Stays null when no commands are given.
		string screen = null;
		foreach (string command in commands)
			screen = game.Run (command);
		return screen;
	}

	// from galaxy selection through the briefing's OK
	void Fly (int galaxy, int level) => Run ("click Galaxy" + galaxy, "click Level" + level, "click OK");

	static GameObject[] Alive (string tag) => Engine.objects.Where (obj => obj.tag == tag && obj.activeInHierarchy).ToArray ();

	static bool Gone (GameObject obj) => !Engine.objects.Contains (obj);

	void WaitFor (string tag, int count)
	{
		// Gives up after 60 seconds of game time, so the test fails on the indexing or assertion
		// that follows instead of hanging.
		for (int second = 0; second < 60 && Alive (tag).Length < count; second++)
			Run ("wait 1");
	}

	int Said (string line) => output.ToString ().Split ('\n').Count (said => said == line);

	[Fact]
	public void GalaxySelection ()
	{
		Start (1, 7);
		Assert.Equal (1, Said ("[ads] banner shown at top"));
		Assert.Contains ("buttons: Galaxy1, Galaxy2, Galaxy3 (locked), Galaxy4 (locked), Back", game.Screen ());
		// The press goes to Galaxy3's lock overlay, which brings up the locked notice and its OK
		// button.
		Assert.Contains ("Galaxy4 (locked), OK, Back", Run ("click Galaxy3"));
		Assert.Contains ("Galaxy4 (locked), Back", Run ("click OK"));
		Assert.StartsWith ("scene 2", Run ("click Galaxy2"));
		Assert.Equal (2, StaticScript.galaxySelected);
		Assert.StartsWith ("scene 0", Run ("load 1", "click Back"));
	}

	[Fact]
	public void LevelSelection ()
	{
		Start (1, 8);
		string screen = Run ("click Galaxy2");
		Assert.Equal (1, Said ("[ads] video fetched"));
		Assert.Contains ("buttons: Level8, Level9, Level10 (locked), Level11 (locked), Level12 (locked), Level13 (locked), Level14 (locked), Back", screen);
		// Level10 is locked, so the click stays in scene 2.
		Assert.StartsWith ("scene 2", Run ("click Level10"));
		Assert.StartsWith ("scene 3", Run ("click Level9"));
		Assert.Equal (9, StaticScript.LevelSelected);
		Assert.Equal (1, Said ("[ads] interstitial shown"));
		Assert.StartsWith ("scene 1", Run ("load 2", "click Back"));
	}

	[Fact]
	public void MissionBriefing ()
	{
		Start (1, 8);
		Run ("click Galaxy2", "click Level9");
		Assert.Equal (1, Said ("[ads] banner hidden"));
		string[] shown = Engine.objects.Where (obj => obj.activeInHierarchy).Select (obj => obj.name).ToArray ();
		Assert.Contains ("planet9", shown);
		Assert.DoesNotContain ("planet8", shown);
		Assert.Equal (new[] { "galaxy2" }, shown.Where (name => name.StartsWith ("galaxy")));
		Assert.Equal (new[] { "backdrops", "backdrop1" }, shown.Where (name => name.StartsWith ("backdrop")));
		Assert.Contains ("missionText: Rescue the planet Hoiter from Enemy space Ships within  6 Minutes.", Run ("wait 1"));
		Assert.Contains ("timeCounterText: \n", game.Screen ());
		Assert.Contains ("timeCounterText: 05:59\ndestroyText: 0/6", Run ("click OK"));
	}

	[Fact]
	public void FlightAndHud ()
	{
		Start (0, 0);
		Fly (1, 1);
		Assert.Contains ("timeCounterText: 04:54\ndestroyText: 0/2", Run ("wait 5"));
		Assert.Contains ("life bar 1,", game.Screen ());
		GameObject[] spawned = Alive ("Stone").Concat (Alive ("Enemy")).ToArray ();
		Assert.True (spawned.Length >= 5);
		Transform points = Engine.objects.First (obj => obj.name == "cam").transform.GetChild (1);
		foreach (GameObject obj in spawned) {
			Assert.Equal ("cam", obj.transform.parent.gameObject.name);
			// Each spawned obstacle must hang under cam at exactly one of the 34 spawn points Game
			// builds.
			Assert.Contains (Enumerable.Range (0, 34), i => points.GetChild (i).position.Equals (obj.transform.position));
		}
		// Identity has w = 1, so a w below 0.99 means at least one obstacle has turned.
		Assert.True (spawned.Min (obj => obj.transform.rotation.w) < 0.99f);
	}

	[Fact]
	public void FireDestroysWhatTheBulletOverlaps ()
	{
		Start (0, 0);
		Fly (1, 1);
		WaitFor ("Enemy", 1);
		WaitFor ("Stone", 1);
		GameObject saucer = Alive ("Enemy")[0], stone = Alive ("Stone")[0];
		Assert.Contains ("destroyText: 1/2", Run ("click Fire", "aim Enemy", "aim Stone"));
		// Child 0 then 2 of a saucer is parts/saucerBlast, and child 1 of a stone is stoneBlast.
		// Game makes both inactive.
		Assert.True (saucer.transform.GetChild (0).GetChild (2).gameObject.activeSelf);
		Assert.True (stone.transform.GetChild (1).gameObject.activeSelf);
		Assert.Equal (1, Said ("[sound] saucerBlastSound"));
		Run ("wait 0.5");
		Assert.True (Gone (saucer) && Gone (stone));
		// a second shot within the first one's window keeps its own full 0.5 s
		WaitFor ("Enemy", 1);
		Assert.Contains ("destroyText: 2/2", Run ("click Fire", "wait 0.3", "click Fire", "wait 0.3", "aim Enemy"));
	}

	[Fact]
	public void CrashIntoStoneSaucerOrPlanetCollider ()
	{
		foreach (string tag in new[] { "Stone", "Enemy", "LevelCollider" }) {
			Start (0, 0);
			Fly (1, 1);
			WaitFor (tag, 1);
			GameObject hit = Alive (tag)[0];
			Assert.EndsWith ("ship wrecked\n", Run ("hit " + tag));
			Assert.True (Said ("[sound] blastSound") > 0);
			// Only a saucer is expected to be removed by the crash; stones and planet colliders
			// stay.
			Assert.Equal (tag == "Enemy", Gone (hit));
			// The end screen follows the crash by 3 s: after 145 frames the game is still in scene
			// 3, and 5 more frames reach scene 4.
			Assert.StartsWith ("scene 3", Run ("wait 2.9"));
			Assert.Equal ("scene 4\nresult: game over\n", Run ("wait 0.1"));
			Assert.True (StaticScript.GameOver);
		}
	}

	[Fact]
	public void WinByKillTarget ()
	{
		Start (0, 0);
		Fly (1, 1);
		WaitFor ("Enemy", 2);
		Run ("click Fire", "aim Enemy", "aim Enemy");
		// the ship flies to the planet, and 2 s later the progress is saved
		Assert.DoesNotContain ("ship at (0, 0, 0)", Run ("wait 1.9"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Level"));
		Assert.Equal ("scene 4\nresult: level cleared\n", Run ("wait 0.1"));
		// One interstitial comes on entering the level from level selection and one at the end.
		Assert.Equal (2, Said ("[ads] interstitial shown"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Level"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Galaxy"));
	}

	[Fact]
	public void TimeOut ()
	{
		Start (0, 0);
		Fly (1, 1);
		Assert.Contains ("timeCounterText: 00:00\ndestroyText: 0/2", Run ("wait 300"));
		Assert.Equal ("scene 4\nresult: game over\n", Run ("wait 3.1"));
	}

	[Fact]
	public void PauseMenu ()
	{
		Start (0, 0);
		Fly (1, 1);
		Assert.Contains ("Resume, Restart, MainMenu", Run ("click Pause"));
		// Pause zeroes both statics, which is why Game's constructor sets them back.
		Assert.Equal ((0f, 0f), (Time.timeScale, AudioListener.volume));
		// With timeScale 0, deltaTime is 0, so a second of frames leaves the counter where it was.
		Assert.Contains ("timeCounterText: 04:59", Run ("wait 1"));
		Run ("click Resume");
		Assert.Equal ((1f, 1f), (Time.timeScale, AudioListener.volume));
		Assert.Contains ("timeCounterText: 04:58", Run ("wait 1"));
		Assert.Contains ("missionText:", Run ("click Pause", "click Restart"));
		Assert.Equal (1f, AudioListener.volume);
		Assert.StartsWith ("scene 0", Run ("click OK", "click Pause", "click MainMenu"));
		Assert.Equal ((1f, 1f), (Time.timeScale, AudioListener.volume));
	}

	[Fact]
	public void ProgressRaisesGalaxyAfterItsLastLevelAndNotOnReplay ()
	{
		foreach (int level in new[] { 7, 14, 21 }) {
			// For levels 7, 14 and 21 the galaxy is 1, 2 and 3. Saved progress starts one level
			// and one galaxy behind, so clearing level 14 should save (14, 2).
			int galaxy = level / 7;
			Start (galaxy - 1, level - 1);
			Fly (galaxy, level);
			Assert.Equal ("scene 4\nresult: level cleared\n", Run ("hit Level", "wait 2"));
			Assert.Equal ((level, galaxy), (PlayerPrefs.GetInt ("Level"), PlayerPrefs.GetInt ("Galaxy")));
		}
		Start (1, 10);
		Fly (1, 3);
		Run ("hit Level", "wait 2");
		// Replaying level 3 with saved level 10 leaves progress unchanged.
		Assert.Equal ((10, 1), (PlayerPrefs.GetInt ("Level"), PlayerPrefs.GetInt ("Galaxy")));
	}

	[Fact]
	public void RunEndsOnce ()
	{
		Start (0, 0);
		Fly (1, 1);
		WaitFor ("Enemy", 1);
		WaitFor ("Stone", 1);
		// The first hit ends the run, and later hits are expected to change nothing: still game
		// over, one end interstitial and no level saved.
		Run ("hit Stone", "hit Enemy", "hit Level", "wait 3");
		Assert.Equal ("scene 4\nresult: game over\n", game.Screen ());
		Assert.Equal (2, Said ("[ads] interstitial shown"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Level"));

		Start (0, 0);
		Fly (1, 1);
		WaitFor ("Stone", 1);
		Assert.Equal ("scene 4\nresult: level cleared\n", Run ("hit Level", "hit Stone", "wait 3"));
		Assert.Equal (2, Said ("[ads] interstitial shown"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Level"));
	}

	[Fact]
	public void FiringWindow ()
	{
		Start (0, 1);
		Fly (1, 2);
		WaitFor ("Enemy", 3);
		GameObject[] saucers = Alive ("Enemy");
		// a saucer already overlapping when fire starts is caught, and counted once however long it overlaps
		Run ("aim Enemy", "wait 1");
		Assert.Contains ("destroyText: 0/4", game.Screen ());
		Assert.Contains ("destroyText: 1/4", Run ("click Fire", "wait 0.4"));
		// two saucers in one window are both destroyed
		Assert.Contains ("destroyText: 2/4", Run ("aim Enemy", "wait 1"));
		Assert.True (Gone (saucers[0]) && Gone (saucers[1]));
		// outside the window nothing counts
		Assert.Contains ("destroyText: 2/4", Run ("aim Enemy", "wait 1"));
		Assert.False (Gone (saucers[2]));
	}
}
