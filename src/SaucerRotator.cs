/*
 * Spins its object about the y axis at 135 degrees per second.
 */
using UnityEngine;

public class SaucerRotator : MonoBehaviour {

	void FixedUpdate () {
		transform.Rotate (new Vector3 (0, 90, 0) * Time.deltaTime * 1.5f);
	}
}
