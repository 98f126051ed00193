using UnityEngine;

public class StoneRotator : MonoBehaviour {
	int spinAxis;
	// Use this for initialization
	void Start () {
		// Chooses a spin axis at random: 0 for X, 1 for Y, 2 for Z.
		spinAxis = Random.Range (0, 3);
	}
	
	// Update is called once per frame
	void Update () {
		if (spinAxis == 0) {
			// Spins at 270 degrees per second (90 × 3).
			transform.Rotate (new Vector3 (90, 0, 0) * Time.deltaTime * 3);
		} else if (spinAxis == 1) {
			transform.Rotate (new Vector3 (0, 90, 0) * Time.deltaTime * 3);
		} else if (spinAxis == 2) {
			transform.Rotate (new Vector3 (0, 0, 90) * Time.deltaTime * 3);
		}
	}
}
