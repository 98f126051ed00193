// The start: the host's part of Unity's player. It builds each scene in code, with the objects,
// children, tags and fields that the scripts of src/ read, runs the stand-in's frame loop at 50
// frames a second, and turns typed commands into button presses and contacts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game {
	// each pressable object and the method of the scene's script that a press calls; a lock overlay
	// without a method blocks the press
	readonly Dictionary<GameObject, string> buttons = new Dictionary<GameObject, string> ();
	/// <summary>
	/// Maps each lockable button to its lock overlay child, so Cover can send a press to the
	/// overlay for as long as that overlay is active.
	/// </summary>
	readonly Dictionary<GameObject, GameObject> locks = new Dictionary<GameObject, GameObject> ();
	// what the bullet overlaps; Unity sends it OnTriggerStay each frame while it is out
	readonly List<Collider> overlaps = new List<Collider> ();
	/// <summary>
	/// The scene's main script; button methods reach its GameObject by SendMessage. It stays null
	/// in scenes 0 and 4, which Build leaves empty, so a click there finds no button.
	/// </summary>
	MonoBehaviour script;
	/// <summary>
	/// Set only by BuildGameplay. Frame reads bullet only while overlaps has entries, and only aim
	/// adds them, from colliders made in the gameplay scene.
	/// </summary>
	GameObject ship, bullet;

	public static void Main ()
	{
		var game = new Game ();
		Console.WriteLine (game.Screen ());
		for (string line; (line = Console.ReadLine ()) != null;) {
			Console.WriteLine ("> " + line);
			Console.WriteLine (game.Run (line));
		}
	}

	public Game ()
	{
		// Time and AudioListener are statics that outlive a Game, so a pause left at zero by an
		// earlier game is undone here.
		Time.timeScale = 1;
		AudioListener.volume = 1;
		// build must be in place before Load, because Load calls it to make scene 1.
		Engine.build = Build;
		Engine.Load (1);
	}

	public string Run (string command)
	{
		// A command is a verb and exactly one argument. With any other word count, name is null
		// and every guard fails, so the input falls to the usage message; "wait 1 2", for example,
		// splits into three words and is rejected.
		string[] words = command.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string name = words.Length == 2 ? words[1] : null;
		switch (words.FirstOrDefault ()) {
		case "click" when name != null:
			// Search is in creation order. Lock overlays fail Shown, so they can't be named
			// directly.
			GameObject button = Engine.objects.FirstOrDefault (obj => obj.name == name && Shown (obj));
			if (button == null)
				return "no button " + name + " to press";
			// While the overlay is active, the press goes to the overlay's method instead. A
			// level's overlay has a null method, so pressing a locked level only runs a frame.
			button = Cover (button) ?? button;
			if (buttons[button] != null)
				script.gameObject.SendMessage (buttons[button]);
			// Running one frame applies any LoadScene the handler asked for, since Engine loads at
			// the end of Step.
			Frame ();
			break;
		case "wait" when float.TryParse (name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
			// The wait is rounded to whole 0.02 s frames: "wait 1" runs 50 frames and "wait 0.3"
			// runs 15; a negative wait runs none.
			for (int i = 0; i < Math.Round (seconds / Engine.frameTime); i++)
				Frame ();
			break;
		case "hit" when name != null:
		case "aim" when name != null:
			// The first active object with the tag in creation order; if that object has no
			// Collider, the result is null and the same message is given.
			Collider target = Engine.objects.FirstOrDefault (obj => obj.tag == name && obj.activeInHierarchy)?.GetComponent<Collider> ();
			if (target == null)
				return "nothing tagged " + name + " in sight";
			// hit is a single OnTriggerEnter to the ship's scripts. aim keeps the target, so the
			// bullet hears about it on every later frame until the target is removed.
			if (words[0] == "hit")
				ship.SendMessage ("OnTriggerEnter", target);
			else
				overlaps.Add (target);
			Frame ();
			break;
		// Build makes objects only for scenes 1 to 3, so loading 0 or 4 gives an empty scene that
		// Screen shows by number.
		case "load" when int.TryParse (name, out int index) && index >= 0 && index <= 4:
			SceneManager.LoadScene (index);
			Frame ();
			break;
		default:
			return "unknown command: " + command + " (click NAME, wait SECONDS, hit TAG, aim TAG, load N)";
		}
		return Screen ();
	}

	void Frame ()
	{
		// A removed target leaves the list for good. An inactive one stays listed but is skipped
		// below until it is active again.
		overlaps.RemoveAll (col => !Engine.objects.Contains (col.gameObject));
		foreach (Collider col in overlaps.ToArray ()) {
			// These messages go out before Step, so the bullet's handlers run ahead of this
			// frame's FixedUpdate and Update.
			if (bullet.activeInHierarchy && col.gameObject.activeInHierarchy)
				bullet.SendMessage ("OnTriggerStay", col);
		}
		Engine.Step ();
	}

	public string Screen ()
	{
		var screen = new StringBuilder ("scene " + Engine.scene + "\n");
		foreach (GameObject obj in Engine.objects.Where (obj => obj.activeInHierarchy && obj.GetComponent<Text> () != null))
			screen.Append (obj.name + ": " + obj.GetComponent<Text> ().text + "\n");
		// Lock overlays are values in locks, so Shown leaves them out; a button whose overlay is
		// active is marked locked.
		IEnumerable<string> shown = Engine.objects.Where (Shown).Select (obj => Cover (obj) != null ? obj.name + " (locked)" : obj.name);
		if (shown.Any ())
			screen.Append ("buttons: " + string.Join (", ", shown) + "\n");
		// Only the gameplay scene's script is a Player, so this status line appears only in scene
		// 3.
		if (script is Player player) {
			Vector3 at = player.transform.position;
			screen.Append ($"stones {Count<StoneRotator> ()}, enemies {Count<SaucerRotator> ()}, life bar {player.lifeImage.rectTransform.localScale.x}, ship ");
			// Child 3 is the wreck, the fourth child BuildGameplay makes under Player, after
			// shipCollider, shipBody and bullet. It being active means the ship is wrecked.
			screen.Append (player.transform.GetChild (3).gameObject.activeSelf ? "wrecked\n" : $"at ({at.x:0}, {at.y:0}, {at.z:0})\n");
		}
		if (Engine.scene == 4)
			screen.Append ("result: " + (StaticScript.GameOver ? "game over" : "level cleared") + "\n");
		return screen.ToString ();
	}

	// a button on screen; its lock overlay is pressed through it
	bool Shown (GameObject obj) => obj.activeInHierarchy && buttons.ContainsKey (obj) && !locks.ContainsValue (obj);

	// the button's lock overlay, while it is shown
	GameObject Cover (GameObject button) => locks.TryGetValue (button, out GameObject cover) && cover.activeSelf ? cover : null;

	static int Count<T> () => Engine.objects.Count (obj => obj.activeInHierarchy && obj.GetComponent<T> () != null);

	void Build (int index)
	{
		// Engine.Load has already dropped the old objects; these maps still point at them, so they
		// are emptied before anything new is made.
		buttons.Clear ();
		locks.Clear ();
		overlaps.Clear ();
		script = null;
		if (index == 1)
			BuildSelectGalaxy ();
		else if (index == 2)
			BuildSelectLevel ();
		else if (index == 3)
			BuildGameplay ();
	}

	void BuildSelectGalaxy ()
	{
		var select = Make ("SelectGalaxy").AddComponent<SelectGalaxy> ();
		script = select;
		select.buttonClick = Sound ("buttonClick");
		select.galaxySelection = Make ("galaxySelection");
		for (int i = 1; i <= 4; i++)
			Lock (Button ("Galaxy" + i, select.galaxySelection, "onClickGalaxy" + i), "onClickLocked");
		select.lockedDetail = Make ("lockedDetail", active: false);
		Button ("OK", select.lockedDetail, "onClickOK");
		Button ("Back", null, "onClickBack");
	}

	void BuildSelectLevel ()
	{
		var select = Make ("SelectLevel").AddComponent<SelectLevel> ();
		script = select;
		select.buttonClick = Sound ("buttonClick");
		select.selectLevel = Make ("selectLevel");
		for (int i = 1; i <= 28; i++)
			Lock (Button ("Level" + i, select.selectLevel, "onClick" + i, false), null);
		select.LoadingScreen = Make ("LoadingScreen", active: false);
		Button ("Back", null, "onClickBack");
	}

	void BuildGameplay ()
	{
		var player = Make ("Player").AddComponent<Player> ();
		script = player;
		// The children of Player must keep this order (shipCollider, shipBody, bullet, wreck),
		// because Screen finds the wreck by index.
		ship = Make ("shipCollider", player.gameObject);
		ship.AddComponent<Collider> ();
		ship.AddComponent<TriggerForStone> ();
		var crash = ship.AddComponent<carCollider> ();
		crash.playerScript = player;
		Make ("shipBody", player.gameObject);
		bullet = Make ("bullet", player.gameObject, false);
		bullet.AddComponent<Collider> ();
		bullet.AddComponent<PlayerBullet> ();
		Make ("wreck", player.gameObject, false);
		player.fireSound = Sound ("fireSound");
		player.blastSound = crash.blastSound = Sound ("blastSound");
		player.buttonClick = Sound ("buttonClick");

		player.levels = Make ("levels");
		for (int i = 1; i <= 28; i++) {
			GameObject level = Make ("level" + i, player.levels, false, "LevelCollider");
			GameObject planet = Make ("planet" + i, level, false, "Level");
			// Level i sits at x = 20i - 290, z = 400: level 1 at -270 and level 28 at 270. Its
			// LevelCollider and its planet share that spot.
			level.transform.position = planet.transform.position = new Vector3 (i * 20 - 290, 0, 400);
			level.AddComponent<Collider> ();
			planet.AddComponent<Collider> ();
		}
		player.galaxies = Make ("galaxies");
		for (int i = 1; i <= 4; i++)
			Make ("galaxy" + i, player.galaxies, false);
		player.cam = Make ("cam");
		GameObject backdrops = Make ("backdrops", player.cam);
		Make ("backdrop1", backdrops, false);
		Make ("backdrop2", backdrops, false);
		GameObject spawnPoints = Make ("spawnPoints", player.cam);
		for (int i = 0; i < 34; i++)
			Make ("spawnPoint" + i, spawnPoints).transform.position = new Vector3 (i * 4 - 66, i % 3 * 10 - 10, 150);

		// Slots 0 to 2 hold the stones and slots 3 to 5 the saucers; all are inactive and have no
		// parent.
		player.obstacle = new GameObject[6];
		for (int i = 0; i < 3; i++) {
			GameObject stone = player.obstacle[i] = Make ("stone" + (i + 1), null, false, "Stone");
			stone.AddComponent<Collider> ();
			stone.AddComponent<StoneRotator> ();
			Make ("rock", stone);
			Make ("stoneBlast", stone, false);
			GameObject saucer = player.obstacle[i + 3] = Make ("saucer" + (i + 1), null, false, "Enemy");
			saucer.AddComponent<Collider> ();
			saucer.AddComponent<SaucerRotator> ();
			GameObject parts = Make ("parts", saucer);
			Make ("hull", parts);
			Make ("lights", parts);
			Make ("saucerBlast", parts, false);
			GameObject gun = Make ("enemyBullet", parts);
			gun.AddComponent<EnemyBullet> ().blastSound = Sound ("saucerBlastSound", gun);
		}

		player.missionDetail = Make ("missionDetail", active: false);
		player.missionText = Make ("missionText", player.missionDetail).AddComponent<Text> ();
		Button ("OK", player.missionDetail, "onClickOk");
		player.Buttons = Make ("Buttons");
		Button ("Fire", player.Buttons, "onClickFire");
		Button ("Pause", player.Buttons, "onClickPause");
		player.arrow = Make ("arrow");
		player.pauseDetail = Make ("pauseDetail", active: false);
		Button ("Resume", player.pauseDetail, "onClickResume");
		Button ("Restart", player.pauseDetail, "onClickRestart");
		Button ("MainMenu", player.pauseDetail, "onClickMainMenu");
		player.loadingScreen = Make ("loadingScreen", active: false);
		player.timeCounterText = Make ("timeCounterText").AddComponent<Text> ();
		player.destroyText = Make ("destroyText").AddComponent<Text> ();
		player.lifeImage = Make ("lifeImage").AddComponent<Image> ();
	}

	static GameObject Make (string name, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		// The constructor adds the object to Engine.objects, so build order is the order that Run,
		// Screen and Count search.
		var obj = new GameObject (name) { tag = tag };
		obj.SetActive (active);
		if (parent != null)
			obj.transform.parent = parent.transform;
		return obj;
	}

	static AudioSource Sound (string name, GameObject parent = null) => Make (name, parent).AddComponent<AudioSource> ();

	GameObject Button (string name, GameObject parent, string method, bool active = true)
	{
		GameObject button = Make (name, parent, active);
		// A null method leaves the object pressable, but a press then only runs a frame.
		buttons[button] = method;
		return button;
	}

	// child 0 the button's face, child 1 its lock overlay, shown at first, which takes the press
	void Lock (GameObject button, string method)
	{
		// Made before the overlay, so the face is child 0 and the overlay child 1.
		Make ("face", button);
		locks[button] = Button ("lock", button, method);
	}
}
