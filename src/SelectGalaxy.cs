/*
 * Galaxy select screen. It shows a top banner ad on Awake. Each galaxy button stores its number, 1
 * to 4, in StaticScript.galaxySelected and loads scene 2, where SelectLevel reads it. Back returns
 * to scene 0, and the locked panel opens and closes through its own buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectGalaxy : MonoBehaviour {

	public AudioSource buttonClick;
	public GameObject galaxySelection,lockedDetail;

	void Awake()
	{
		Heyzap.HZBannerShowOptions sOptions = new Heyzap.HZBannerShowOptions();
		sOptions.Position = "top";
		Heyzap.HZBannerAd.ShowWithOptions(sOptions);	
	}

	// Use this for initialization
	void Start () {
		// The saved Galaxy value counts galaxies opened beyond the first. An unset value reads 0,
		// so only entry 0 loses child 1. After level 7 is cleared the value is 1, and entries 0
		// and 1 both lose it.
		for (int i = 0; i <= PlayerPrefs.GetInt ("Galaxy"); i++) {
			galaxySelection.transform.GetChild (i).gameObject.transform.GetChild (1).gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void onClickGalaxy1()
	{
		StaticScript.galaxySelected = 1;
		playLevel ();
	}
	public void onClickGalaxy2()
	{
		StaticScript.galaxySelected = 2;
		playLevel ();
	}
	public void onClickGalaxy3()
	{
		StaticScript.galaxySelected = 3;
		playLevel ();
	}
	public void onClickGalaxy4()
	{
		StaticScript.galaxySelected = 4;
		playLevel ();
	}

	public void playLevel()
	{
		buttonClick.Play ();
		SceneManager.LoadScene (2);
	}
	public void onClickBack()
	{
		buttonClick.Play ();
		SceneManager.LoadScene (0);
	}
	public void onClickLocked()
	{
		buttonClick.Play ();
		lockedDetail.SetActive (true);
	}
	public void onClickOK()
	{
		buttonClick.Play ();
		lockedDetail.SetActive (false);
	}
}
