/*
 * Level select for the galaxy chosen on the previous screen. Start shows that galaxy's seven level
 * entries, then clears child 1 on every entry up to the saved Level. Each numbered button stores
 * its level, 1 to 28, in StaticScript.LevelSelected and calls playLevel. playLevel loads scene 3,
 * where Player.Start reads that value. Back returns to galaxy select in scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectLevel : MonoBehaviour {

	public AudioSource buttonClick;
	public GameObject selectLevel;
	public GameObject LoadingScreen;

	void Awake()
	{
		// Requests a video ad ahead of time, then shows the banner at the top.
		Heyzap.HZVideoAd.Fetch ();
		Heyzap.HZBannerShowOptions sOptions = new Heyzap.HZBannerShowOptions();
		sOptions.Position = "top";
		Heyzap.HZBannerAd.ShowWithOptions(sOptions);	
	}

	void Start () {
		galaxySelected ();
		// Runs over entries 0 to Level inclusive across all galaxies, not just the visible seven.
		// A saved Level of 8 clears child 1 on entries 0 to 8, which are levels 1 to 9.
		for (int i = 0; i <= PlayerPrefs.GetInt ("Level"); i++) {
			selectLevel.transform.GetChild (i).gameObject.transform.GetChild (1).gameObject.SetActive (false);
		}
	}
	
	void Update () {
		
	}

	public void onClickBack()
	{
		buttonClick.Play ();
		SceneManager.LoadScene (1);
	}
	/// <summary>
	/// Each onClickN stores N. Player treats it as 1-based, so level N uses child N-1 of its level
	/// lists.
	/// </summary>
	public void onClick1()
	{
		StaticScript.LevelSelected = 1;
		playLevel ();
	}
	public void onClick2()
	{
		StaticScript.LevelSelected = 2;
		playLevel ();
	}
	public void onClick3()
	{
		StaticScript.LevelSelected = 3;
		playLevel ();
	}
	public void onClick4()
	{
		StaticScript.LevelSelected = 4;
		playLevel ();
	}
	public void onClick5()
	{
		StaticScript.LevelSelected = 5;
		playLevel ();
	}
	public void onClick6()
	{
		StaticScript.LevelSelected = 6;
		playLevel ();
	}
	public void onClick7()
	{
		StaticScript.LevelSelected = 7;
		playLevel ();
	}
	public void onClick8()
	{
		StaticScript.LevelSelected = 8;
		playLevel ();
	}
	public void onClick9()
	{
		StaticScript.LevelSelected = 9;
		playLevel ();
	}
	public void onClick10()
	{
		StaticScript.LevelSelected = 10;
		playLevel ();
	}
	public void onClick11()
	{
		StaticScript.LevelSelected = 11;
		playLevel ();
	}
	public void onClick12()
	{
		StaticScript.LevelSelected = 12;
		playLevel ();
	}
	public void onClick13()
	{
		StaticScript.LevelSelected = 13;
		playLevel ();
	}
	public void onClick14()
	{
		StaticScript.LevelSelected = 14;
		playLevel ();
	}
	public void onClick15()
	{
		StaticScript.LevelSelected = 15;
		playLevel ();
	}
	public void onClick16()
	{
		StaticScript.LevelSelected = 16;
		playLevel ();
	}
	public void onClick17()
	{
		StaticScript.LevelSelected = 17;
		playLevel ();
	}
	public void onClick18()
	{
		StaticScript.LevelSelected = 18;
		playLevel ();
	}
	public void onClick19()
	{
		StaticScript.LevelSelected = 19;
		playLevel ();
	}
	public void onClick20()
	{
		StaticScript.LevelSelected = 20;
		playLevel ();
	}
	public void onClick21()
	{
		StaticScript.LevelSelected = 21;
		playLevel ();
	}
	public void onClick22()
	{
		StaticScript.LevelSelected = 22;
		playLevel ();
	}
	public void onClick23()
	{
		StaticScript.LevelSelected = 23;
		playLevel ();
	}
	public void onClick24()
	{
		StaticScript.LevelSelected = 24;
		playLevel ();
	}
	public void onClick25()
	{
		StaticScript.LevelSelected = 25;
		playLevel ();
	}
	public void onClick26()
	{
		StaticScript.LevelSelected = 26;
		playLevel ();
	}
	public void onClick27()
	{
		StaticScript.LevelSelected = 27;
		playLevel ();
	}
	public void onClick28()
	{
		StaticScript.LevelSelected = 28;
		playLevel ();
	}

	public void playLevel()
	{
		buttonClick.Play ();
		Heyzap.HZInterstitialAd.Show ();
		LoadingScreen.SetActive (true);
		// Scene 3 is the gameplay scene; Player.Start there reads the LevelSelected stored just
		// before.
		SceneManager.LoadScene (3);
	}
	public void galaxySelected()
	{
		// Galaxy g turns on entries 7(g-1) through 7(g-1)+6, the same mapping
		// Player.galaxySelected uses; galaxy 3, for example, shows entries 14 to 20. Entries
		// outside the range are left as the scene has them.
		if (StaticScript.galaxySelected == 1) {
			for (int i = 0; i <= 6; i++) {
				selectLevel.transform.GetChild (i).gameObject.SetActive (true);
			}
		} else if (StaticScript.galaxySelected == 2) {
			for (int i = 7; i <= 13; i++) {
				selectLevel.transform.GetChild (i).gameObject.SetActive (true);
			}
		} else if (StaticScript.galaxySelected == 3) {
			for (int i = 14; i <= 20; i++) {
				selectLevel.transform.GetChild (i).gameObject.SetActive (true);
			}
		} else if (StaticScript.galaxySelected == 4) {
			for (int i = 21; i <= 27; i++) {
				selectLevel.transform.GetChild (i).gameObject.SetActive (true);
			}
		}
	}
}
