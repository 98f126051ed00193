/*
 * Runs one round of play. Start reads the chosen galaxy and level from StaticScript, turns on that
 * galaxy's level objects, sets the round's timer and saucer target, starts obstacle spawning, and
 * freezes time behind the mission panel. Nothing counts down until onClickOk sets isEnd false.
 * From then on, Update runs the timer, redraws the life bar and destroyed count, and calls
 * checker, which ends the round by success or by timeout. Collisions elsewhere call crashed,
 * failed or Sucessful, and isEnd lets only the first ending through. After a short coroutine delay
 * scene 4 loads, with progress saved on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Player : MonoBehaviour {

	public AudioSource fireSound, blastSound;
	public GameObject levels,galaxies;
	public Text missionText;

	/// <summary>
	/// Seconds left in the round. LevelSelected sets it and Update counts it down.
	/// </summary>
	private float timeCounter;
	public Text timeCounterText;

	public AudioSource buttonClick;
	public GameObject pauseDetail,missionDetail;

	public GameObject loadingScreen;

	/// <summary>
	/// True whenever no round is running: before the mission panel is closed, and after any ending.
	/// It gates both Update's HUD work and every ending path.
	/// </summary>
	private bool isEnd;
	public GameObject Buttons,arrow;

	public Image lifeImage;

	/// <summary>
	/// spawnObstacle picks indexes 0 to 5 only, so this array needs at least six entries.
	/// </summary>
	public GameObject[] obstacle;
	private GameObject tempObject;

	/// <summary>
	/// Child 0 holds the objects galaxySelected turns on. Child 1 holds the spawn points, and
	/// spawnObstacle indexes up to 33 of them.
	/// </summary>
	public GameObject cam;

	public Text destroyText;

	/// <summary>
	/// Set only by Sucessful and reset by Start. While it is true, Update flies the player toward
	/// the level object.
	/// </summary>
	public bool isSuccess;
	public int overDestroyed;
	/// <summary>
	/// The fireWaiter currently running, kept so that the next shot can stop it.
	/// </summary>
	private Coroutine fireRoutine;
	// Use this for initialization
	void Start () {
		Heyzap.HZBannerAd.Hide ();
		isSuccess = false;
		isEnd = true;
		// These statics outlive the previous round's scene, so they are reset here before anything
		// reads them.
		StaticScript.isCrashed = false;
		StaticScript.isFire = false;
		StaticScript.life = 1.0f;
		StaticScript.DestroyedCount = 0;
		// The interval is drawn once per round, not once per spawn. A draw of 0.9 means one
		// obstacle every 0.9 s for the whole round.
		InvokeRepeating ("spawnObstacle", 0, Random.Range(0.7f,1.1f));
		// LevelSelected is 1-based and child indexes are 0-based, so level 9 turns on child 0 of
		// levels child 8. That is the same object Objective returns.
		levels.transform.GetChild (StaticScript.LevelSelected - 1).transform.GetChild (0).gameObject.SetActive (true);
		galaxies.transform.GetChild (StaticScript.galaxySelected - 1).gameObject.SetActive (true);
		galaxySelected ();
		LevelSelected ();
		// The panel opens with time stopped and isEnd still true, so the timer and HUD stay idle
		// until onClickOk.
		missionDetail.SetActive (true);
		Time.timeScale = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// This runs after the round has ended. The player moves 20 units per second along its
		// local forward axis and re-aims at the level object every frame, while the HUD below
		// stays frozen.
		if (isSuccess == true) {
			transform.Translate (Vector3.forward * Time.deltaTime*20);
			transform.LookAt (levels.transform.GetChild (StaticScript.LevelSelected - 1).transform);
		}
		if (isEnd == false) {
			if(StaticScript.life>0 || StaticScript.life<1)
			{
				// The bar's width tracks life by scaling x, so a life of 0.5 draws it at half
				// width.
				lifeImage.rectTransform.localScale =new Vector3(StaticScript.life,1,1);
			}

			timeCounter -= Time.deltaTime;
			// Minutes and seconds come from the remaining time. With 125.4 s left, min = 2 and sec
			// = floor(5.4) = 5, so the text reads "02:05".
			float min = Mathf.Floor (timeCounter/60);
			float sec = Mathf.Floor (timeCounter%60);
			// Once the time is at or below zero the text stops updating, so it holds the last
			// positive reading, normally 00:00.
			if (timeCounter > 0) {
				timeCounterText.text = min.ToString ("00") + ":" + sec.ToString ("00");
			}
			destroyText.text = StaticScript.DestroyedCount.ToString()+"/"+overDestroyed.ToString();
			checker ();
		}

	}

	public void spawnObstacle()
	{
		// Integer Random.Range excludes the upper bound, so posNum lies in 0 to 33 and obsNum in 0
		// to 5.
		int posNum=Random.Range(0,34);
		int obsNum = Random.Range (0, 6);
		tempObject = Instantiate(obstacle[obsNum]);
		// The obstacle is parented to the camera so it moves with the view. The position and
		// rotation set next are world values copied from the chosen spawn point.
		tempObject.transform.parent = cam.transform;
		tempObject.transform.position = cam.transform.GetChild(1).gameObject.transform.GetChild(posNum).gameObject.transform.position;
		tempObject.transform.rotation = cam.transform.GetChild(1).gameObject.transform.GetChild(posNum).gameObject.transform.rotation;
		// Activated after placement, so an inactive template still spawns visible.
		tempObject.SetActive (true);
	}
	public void galaxySelected()
	{
		// Galaxy g turns on levels children 7(g-1) through 7(g-1)+6; for example, galaxy 2 turns
		// on children 7 to 13, which are levels 8 to 14. Galaxies 1 and 2 use camera child 0/0,
		// and galaxies 3 and 4 use child 0/1. Any other value changes nothing.
		if (StaticScript.galaxySelected == 1) {
			cam.transform.GetChild (0).gameObject.transform.GetChild (0).gameObject.SetActive (true);
			for (int i = 0; i <= 6; i++) {
				levels.transform.GetChild (i).gameObject.SetActive (true);
			}
		} else if (StaticScript.galaxySelected == 2) {
			cam.transform.GetChild (0).gameObject.transform.GetChild (0).gameObject.SetActive (true);
			for (int i = 7; i <= 13; i++) {
				levels.transform.GetChild (i).gameObject.SetActive (true);
			}
		} else if (StaticScript.galaxySelected == 3) {
			cam.transform.GetChild (0).gameObject.transform.GetChild (1).gameObject.SetActive (true);
			for (int i = 14; i <= 20; i++) {
				levels.transform.GetChild (i).gameObject.SetActive (true);
			}
		} else if (StaticScript.galaxySelected == 4) {
			cam.transform.GetChild (0).gameObject.transform.GetChild (1).gameObject.SetActive (true);
			for (int i = 21; i <= 27; i++) {
				levels.transform.GetChild (i).gameObject.SetActive (true);
			}
		}
	}

	public void failed()
	{
		// The guard means only the first ending of a round schedules a scene load. Repeated hits
		// or a later timeout do nothing.
		if (isEnd == false) {
			isEnd = true;
			arrow.SetActive (false);
			// WaitForSeconds runs on scaled time, so pausing during the 3 s delay postpones the
			// load.
			StartCoroutine (waitForFailed (3));
		}
	}
	public void failedWaiter()
	{
		Heyzap.HZInterstitialAd.Show ();
		// Both outcomes load scene 4. This sets GameOver true, and SucessfulWaiter sets it false,
		// so the flag carries which outcome led there.
		StaticScript.GameOver = true;
		SceneManager.LoadScene (4);
	}
	public void crashed()
	{
		blastSound.Play ();
		StaticScript.isCrashed = true;
		// The blast sound and these child swaps happen even if the round has already ended. Only
		// the call to failed is guarded.
		this.gameObject.transform.GetChild (3).gameObject.SetActive (true);
		this.gameObject.transform.GetChild (1).gameObject.SetActive (false);
		failed ();
	}

	public Transform Objective()
	{
		return levels.transform.GetChild (StaticScript.LevelSelected - 1).GetChild (0);
	}


	public void Sucessful()
	{
		if (isEnd == false) {
			isEnd = true;
			arrow.SetActive (false);
			// Setting isSuccess starts the flight toward the level in Update during the 2 s wait.
			isSuccess = true;
			StartCoroutine (waitForSuccessful (2));
		}
	}
	public void SucessfulWaiter()
	{		
		// Progress is saved only when the newest unlocked level is cleared. With a saved Level of
		// 4, clearing level 5 stores 5, while replaying level 3 stores nothing. An unset Level
		// reads as 0, so level 1 is the first to count.
		if (StaticScript.LevelSelected == PlayerPrefs.GetInt ("Level") + 1) 
		{
			PlayerPrefs.SetInt ("Level", PlayerPrefs.GetInt ("Level") + 1);
			// Levels 7, 14 and 21 end galaxies 1 to 3. Clearing each one for the first time raises
			// the saved Galaxy value that SelectGalaxy reads.
			if (StaticScript.LevelSelected == 7) {
				PlayerPrefs.SetInt ("Galaxy", PlayerPrefs.GetInt ("Galaxy") + 1);
			}
			if (StaticScript.LevelSelected == 14) {
				PlayerPrefs.SetInt ("Galaxy", PlayerPrefs.GetInt ("Galaxy") + 1);
			}
			if (StaticScript.LevelSelected == 21) {
				PlayerPrefs.SetInt ("Galaxy", PlayerPrefs.GetInt ("Galaxy") + 1);
			}
		}
		Heyzap.HZInterstitialAd.Show ();
		StaticScript.GameOver = false;
		SceneManager.LoadScene (4);
	}

	public void LevelSelected()
	{
		// Within each group of seven levels, the time starts at 300 s and grows 60 s per level up
		// to 660 s, while the target rises with both level and galaxy. Level 10 gives 420 s, 8
		// saucers and "7 Minutes", since 420/60 is float division. A level outside 1 to 28 leaves
		// timeCounter at 0 and the target unchanged, so checker fails the round on the first frame
		// after OK.
		switch (StaticScript.LevelSelected) {
		case 1:
			timeCounter = 300;
			StaticScript.saucersToBeDestroyed = 2;
			missionText.text = "Rescue the planet Mercury from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 2:
			timeCounter = 360;
			StaticScript.saucersToBeDestroyed = 4;
			missionText.text = "Rescue the planet Venus from Enemy space Ships within " + timeCounter / 60 + " Minutes.";
			break;
		case 3:
			timeCounter = 420;
			StaticScript.saucersToBeDestroyed = 4;
			missionText.text = "Rescue the planet Earth from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 4:
			timeCounter = 480;
			StaticScript.saucersToBeDestroyed = 6;
			missionText.text = "Rescue the planet Mars from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 5:
			timeCounter = 540;
			StaticScript.saucersToBeDestroyed = 8;
			missionText.text = "Rescue the planet Jupiter from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 6:
			timeCounter = 600;
			StaticScript.saucersToBeDestroyed = 10;
			missionText.text = "Rescue the planet Neptune from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 7:
			timeCounter = 660;
			StaticScript.saucersToBeDestroyed = 12;
			missionText.text = "Rescue the planet Privevio Games from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 8:
			timeCounter = 300;
			StaticScript.saucersToBeDestroyed = 4;
			missionText.text = "Rescue the planet Beprore from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 9:
			timeCounter = 360;
			StaticScript.saucersToBeDestroyed = 6;
			missionText.text = "Rescue the planet Hoiter from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 10:
			timeCounter = 420;
			StaticScript.saucersToBeDestroyed = 8;
			missionText.text = "Rescue the planet Ceoturn from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 11:
			timeCounter = 480;
			StaticScript.saucersToBeDestroyed = 10;
			missionText.text = "Rescue the planet Sugloria from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 12:
			timeCounter = 540;
			StaticScript.saucersToBeDestroyed = 12;
			missionText.text = "Rescue the planet Laonerth from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 13:
			timeCounter = 600;
			StaticScript.saucersToBeDestroyed = 14;
			missionText.text = "Rescue the planet Potania from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 14:
			timeCounter = 660;
			StaticScript.saucersToBeDestroyed = 16;
			missionText.text = "Rescue the planet Privevio Games from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 15:
			timeCounter = 300;
			StaticScript.saucersToBeDestroyed = 8;
			missionText.text = "Rescue the planet Vesta from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 16:
			timeCounter = 360;
			StaticScript.saucersToBeDestroyed = 10;
			missionText.text = "Rescue the planet Juno from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 17:
			timeCounter = 420;
			StaticScript.saucersToBeDestroyed = 12;
			missionText.text = "Rescue the planet Ceres from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 18:
			timeCounter = 480;
			StaticScript.saucersToBeDestroyed = 14;
			missionText.text = "Rescue the planet Pallas from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 19:
			timeCounter = 540;
			StaticScript.saucersToBeDestroyed = 16;
			missionText.text = "Rescue the planet Saturn from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 20:
			timeCounter = 600;
			StaticScript.saucersToBeDestroyed = 18;
			missionText.text = "Rescue the planet Uranus from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 21:
			timeCounter = 660;
			StaticScript.saucersToBeDestroyed = 20;
			missionText.text = "Rescue the planet Privevio Games from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 22:
			timeCounter = 300;
			StaticScript.saucersToBeDestroyed = 12;
			missionText.text = "Rescue the planet Terminus from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 23:
			timeCounter = 360;
			StaticScript.saucersToBeDestroyed = 14;
			missionText.text = "Rescue the planet Tralfamadore from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 24:
			timeCounter = 420;
			StaticScript.saucersToBeDestroyed = 16;
			missionText.text = "Rescue the planet Magrathea from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 25:
			timeCounter = 480;
			StaticScript.saucersToBeDestroyed = 18;
			missionText.text = "Rescue the planet Tatooine from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 26:
			timeCounter = 540;
			StaticScript.saucersToBeDestroyed = 20;
			missionText.text = "Rescue the planet Ambar from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 27:
			timeCounter = 600;
			StaticScript.saucersToBeDestroyed = 22;
			missionText.text = "Rescue the planet Pandora from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		case 28:
			timeCounter = 660;
			StaticScript.saucersToBeDestroyed = 24;
			missionText.text = "Rescue the planet Privevio Games from Enemy space Ships within  " + timeCounter / 60 + " Minutes.";
			break;
		}
		// The original target is copied to overDestroyed because saucersToBeDestroyed counts down
		// as saucers die. The HUD needs the starting total.
		overDestroyed = StaticScript.saucersToBeDestroyed;
	}
	public void checker()
	{
		// Success is tested first and needs time left. Both outcomes go through guarded methods,
		// so whichever fires first ends the round and the other is ignored.
		if (timeCounter > 0 && isEnd == false && StaticScript.saucersToBeDestroyed <= 0) {
			Sucessful ();
		}
		if (timeCounter <= 0) {
			failed ();
		}
	}

	public void onClickPause ()
	{
		buttonClick.Play ();
		pauseDetail.SetActive (true);
		// A time scale of 0 makes Update's deltaTime 0 and holds every WaitForSeconds, so the
		// timer, the fire window and the ending delays all freeze. A listener volume of 0 mutes
		// all audio.
		AudioListener.volume = 0;
		Time.timeScale = 0;
	}

	public void onClickResume ()
	{
		Time.timeScale = 1;
		AudioListener.volume = 1;
		buttonClick.Play ();
		pauseDetail.SetActive (false);
	}
	/// <summary>
	/// Closing the mission panel is what starts the round: time resumes and isEnd turns false.
	/// </summary>
	public void onClickOk ()
	{
		Time.timeScale = 1;
		buttonClick.Play ();
		missionDetail.SetActive (false);
		isEnd = false;
	}
	public void onClickRestart() {
		// Time.timeScale and AudioListener.volume are global and survive scene loads, so they are
		// restored before leaving. Otherwise the next scene would start frozen or silent.
		Time.timeScale = 1;
		AudioListener.volume = 1;
		buttonClick.Play ();
		Heyzap.HZInterstitialAd.Show ();
		loadingScreen.SetActive (true);
		// Scene 3 is the scene SelectLevel loads to play. LevelSelected still holds the current
		// level, so the same level starts again.
		SceneManager.LoadScene (3);
	}
	public void onClickMainMenu() {
		// Restores the global time scale and volume for the same reason as onClickRestart.
		Time.timeScale = 1;
		AudioListener.volume = 1;
		buttonClick.Play ();
		Heyzap.HZInterstitialAd.Show ();
		SceneManager.LoadScene (0);
	}

	IEnumerator waitForFailed(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		failedWaiter ();
	}

	IEnumerator waitForSuccessful(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		SucessfulWaiter ();
	}
	IEnumerator StartWaiter(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Time.timeScale = 1;
		Buttons.SetActive (true);
		arrow.SetActive (true);
		isEnd = false;
	}


	public void onClickFire()
	{
		Debug.Log (StaticScript.isFire);
		fireSound.Play ();
		StaticScript.isFire = true;
		this.gameObject.transform.GetChild (2).gameObject.SetActive (true);
		// Firing sets isFire for 0.5 s with player child 2 turned on. Only during that window do
		// hits register in PlayerBullet. A new shot stops the last shot's timer, so that its own
		// window runs in full.
		if (fireRoutine != null) {
			StopCoroutine (fireRoutine);
		}
		fireRoutine = StartCoroutine (fireWaiter (0.5f));
		Debug.Log (StaticScript.isFire);
	}

	IEnumerator fireWaiter(float waitTime)
	{
		// Ends the fire window opened by onClickFire, unless a newer shot has stopped this
		// coroutine first.
		yield return new WaitForSeconds(waitTime);
		this.gameObject.transform.GetChild (2).gameObject.SetActive (false);
		StaticScript.isFire = false;
	}

}
