/*
 * Shows each theme's lock overlay or select button from the PlayerPrefs key
 * Theme-plus-GameObject-name, which ThemeLockManager sets to 1 on purchase. Selecting saves the
 * choice through UIManager and opens level selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeSelectionManager : MonoBehaviour
{
	private UIManager	uiManager;

	private int price;
	private bool unlocked;

	public GameObject lockGO;
	public GameObject selectButton;

	/// <summary>
	/// Indexed by theme number minus one; only the first theme is free.
	/// </summary>
	public static int[] pricing = { 0, 200, 250, 350, 
		300, 200, 250, 200, 200 };

	public bool Unlocked
	{
		get
		{
			return unlocked;
		}
	}


	void Awake ()
	{
		uiManager = GameObject.FindGameObjectWithTag ("UIManager").GetComponent<UIManager>();
		unlocked = PlayerPrefs.GetInt ("Theme" + gameObject.name, 0) == 1;

		if (unlocked) {
			ThemeUnlocked ();
		} else {
			ThemeLocked ();
		}

		selectButton.GetComponent<Button> ().onClick.AddListener (delegate { 
			print("test *****");
			uiManager.SaveThemeSelection ();
			uiManager.LoadLevelSelect();
		});
	}

	public void ThemeLocked(){
		
		lockGO.SetActive (true);			
		selectButton.SetActive (false);
	}

	public void ThemeUnlocked(){
		
		lockGO.SetActive (false);
		selectButton.SetActive(true);

		uiManager.UpdateCoinCount ();
	}
}
