/*
 * Crashes the round when this trigger meets a Stone or an Enemy, calling crashed on the Player
 * component of its parent. An Enemy is destroyed on contact first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TriggerForStone : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
	void OnTriggerEnter(Collider col)
	{
		Debug.Log ("Stone collission.........");
		if (col.tag == "Stone") {
			Debug.Log ("Stone collission");
			transform.parent.GetComponent<Player> ().crashed ();
		}
		if (col.tag == "Enemy") {
			Debug.Log ("Stone collission");
			Destroy(col.gameObject);
			transform.parent.GetComponent<Player> ().crashed ();
		}
	}
}
