/*
 * Turns overlaps into hits while a shot is active. Each physics step this trigger touches an Enemy
 * or a Stone while StaticScript.isFire is set, it shows that object's blast and removes it half a
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerBullet : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void OnTriggerStay(Collider col)
	{
		Debug.Log ("before fire");
		if (StaticScript.isFire == true) {
            if (col.tag=="Enemy") {
				Debug.Log ("enemy");
				// Retagging stops later OnTriggerStay calls, during the 0.5 s delay, from counting
				// the same saucer again. The two counters feed Player's HUD and checker.
				col.tag="Untagged";
				StaticScript.DestroyedCount++;
				StaticScript.saucersToBeDestroyed--;
				col.transform.GetChild(0).gameObject.transform.GetChild(3).gameObject.GetComponent<EnemyBullet>().blastSound.Play();			
				col.transform.GetChild(0).gameObject.transform.GetChild(2).gameObject.SetActive(true);
				StartCoroutine (blastWaiter (col.gameObject, 0.5f));
		}
			// Stones are blown up but do not count toward the saucer target.
			if (col.tag == "Stone") {
				Debug.Log ("obstacle");
				col.gameObject.transform.GetChild(1).gameObject.SetActive(true);
				Destroy (col.gameObject, 0.5f);
			}
		}
	}
	IEnumerator blastWaiter(GameObject enemy, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Destroy(enemy);
	}
}
