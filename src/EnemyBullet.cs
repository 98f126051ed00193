/*
 * Holds the blast sound that Game attaches to each saucer's enemyBullet child.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour {
	public AudioSource blastSound;
}
