using UnityEngine;

public class StoneRotator : MonoBehaviour {
	int rotator;
	// Use this for initialization
	void Start () {
		// Chooses a spin axis at random: 0 for X, 1 for Y, 2 for Z.
		rotator = Random.Range (0, 3);
	}
	
	// Update is called once per frame
	void Update () {
		if (rotator == 0) {
			// Spins at 270 degrees per second (90 × 3).
			transform.Rotate (new Vector3 (90, 0, 0) * Time.deltaTime * 3);
		} else if (rotator == 1) {
			transform.Rotate (new Vector3 (0, 90, 0) * Time.deltaTime * 3);
		} else if (rotator == 2) {
			transform.Rotate (new Vector3 (0, 0, 90) * Time.deltaTime * 3);
		}
	}
}
