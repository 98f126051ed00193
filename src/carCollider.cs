/*
 * Decides the outcome when this trigger meets a tagged object: a Stone fails the round, a
 * LevelCollider crashes it, and a Level wins it.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 

public class carCollider : MonoBehaviour {
	public Player playerScript;
	public AudioSource blastSound;
	// Use this for initialization
	void Start () {
		StaticScript.isEnd = false;
		StaticScript.isCrashed = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTriggerEnter(Collider col)
	{
		// StaticScript.isEnd, reset in Start, lets only the first matching contact act. Player's
		// own isEnd guard still applies on top of it.
		if (StaticScript.isEnd == false) {	
			if (col.tag == "Stone") {
				StaticScript.isEnd = true;
				StaticScript.isCrashed = true;
				blastSound.Play ();
				Debug.Log ("stone hit");
				playerScript.failed ();
			}
			if (col.tag == "LevelCollider") {
				StaticScript.isEnd = true;
				StaticScript.isCrashed = true;
				blastSound.Play ();
				Debug.Log ("failed");
				// crashed plays Player's blast effects and then calls failed, so this path ends
				// the round just as the Stone path does, plus those effects.
				playerScript.crashed ();
			}
			if (col.tag == "Level") {
				StaticScript.isEnd = true;
				Debug.Log ("successful");
				playerScript.Sucessful ();
			}
		}
	}
}
