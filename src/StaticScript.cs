/*
 * Holds static game state that survives scene loads, passing the chosen galaxy and level and the
 * round's counters between scripts and scenes.
 */
using UnityEngine;

public class StaticScript : MonoBehaviour {

	public static int LevelSelected=1;
	public static int galaxySelected = 1;
	public static int privevioGames = 1;
	public static bool GameOver;
	public static bool isEnd;
	public static bool isCrashed;
	public static bool isFire;
	public static float life;
	public static int DestroyedCount;
	public static int saucersToBeDestroyed;
}
