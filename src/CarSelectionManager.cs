/*
 * Shows each car's lock overlay or select button from the PlayerPrefs key
 * Car-plus-GameObject-name, which CarLockManager sets to 1 on purchase. Selecting saves the choice
 * through UIManager and opens theme selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSelectionManager : MonoBehaviour
{
	private UIManager	uiManager;

	private int price;
	private bool unlocked;

	public GameObject lockGO;
	public GameObject selectButton;

	/// <summary>
	/// Indexed by car number minus one; the first two cars cost nothing.
	/// </summary>
	public static int[] pricing = { 0, 0, 200, 350, 
		200, 200, 300, 250, 200, 250, 200, 200 };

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
		unlocked = PlayerPrefs.GetInt ("Car" + gameObject.name) == 1;

		if (unlocked) {
			CarUnlocked ();
		} else {
			CarLocked ();
		}

		selectButton.GetComponent<Button> ().onClick.AddListener (delegate { 
			print("test *****");
			uiManager.SaveCarSelection ();
			uiManager.LoadThemeSelect();
		});
	}

	public void CarLocked()
	{
		lockGO.SetActive (true);			
		selectButton.SetActive (false);
	}

	public void CarUnlocked()
	{
		lockGO.SetActive (false);
		selectButton.SetActive(true);

		uiManager.UpdateCoinCount ();
	}
}
