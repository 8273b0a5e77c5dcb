/*
 * Decides, when the lock overlay wakes, how a locked theme is offered. Free themes, or any theme
 * after the theme bundle purchase, unlock immediately; affordable ones get a buy button; the rest
 * show the price and the shortfall on buttons that only play the refusal sound. The theme number
 * comes from characters 4 and 5 of the parent's GameObject name and indexes
 * ThemeSelectionManager.pricing, and coins come from PlayerPrefs CoinCount. Buying logs an
 * analytics event, deducts coins, sets the Theme-plus-name key read by ThemeSelectionManager.Awake
 * and calls ThemeUnlocked. UpdateUIBtns reruns the check after coins change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeLockManager : MonoBehaviour
{
	public GameObject				unlockPrice;
	public GameObject 				unlockNoMoney;
	public GameObject 				unlockButton;

	public ThemeSelectionManager 	parent;

	private int 					coins;
	private int						themeNumber;
	private int 					price;


	void Awake ()
	{
		Debug.LogError("ThemeLockManager - Awake - name "+gameObject.name);
		coins = PlayerPrefs.GetInt ("CoinCount", 0);
		// The number must run from 1 to pricing's length; for example "05" gives themeNumber 5 and
		// price pricing[4] = 300.
		int.TryParse (parent.gameObject.name.Substring (4, 2), out themeNumber);
		price = ThemeSelectionManager.pricing [themeNumber - 1];

		// Only the presence of ThemesPurchased is tested, so any stored value unlocks every priced
		// theme.
		if (price == 0 || PlayerPrefs.HasKey("ThemesPurchased")) {
			parent.ThemeUnlocked ();
		} else {
			if (price > coins) {
				unlockNoMoney.SetActive (true);
				unlockButton.SetActive (false);
				unlockPrice.SetActive (true);

				unlockPrice.AddComponent<Button>().onClick.AddListener(delegate { 
					SoundManager.instance.PlayNoHeartsSound();

				});

				unlockNoMoney.AddComponent<Button>().onClick.AddListener(delegate { 
					SoundManager.instance.PlayNoHeartsSound();

				});

				unlockPrice.GetComponentInChildren<Text> ().text = string.Empty + price;
				// Shortfall label: price 250 with 120 coins shows 130.
				unlockNoMoney.GetComponentInChildren<Text> ().text = string.Empty + (price - coins);
			} else {
				unlockNoMoney.SetActive (false);
				unlockButton.SetActive (true);
				unlockPrice.SetActive (false);

				unlockButton.GetComponentInChildren<Text> ().text = "解锁" + price;
				unlockButton.GetComponentInChildren<Button> ().onClick.AddListener (delegate {
					// Unlike the TryParse above, int.Parse throws FormatException if the two
					// characters are not digits.
					int number = int.Parse(parent.gameObject.name.Substring (4, 2));
					string theme = "USA";
					// Maps numbers 1 to 9 to theme names for the analytics parameter; any other
					// number keeps the USA default.
					switch(number){
					case 1:
						theme = "USA";
						break;
					case 2:
						theme = "Brazil";
						break;
					case 3:
						theme = "Egypt";
						break;
					case 4:
						theme = "London";
						break;
					case 5:
						theme = "Austria";
						break;
					case 6:
						theme = "India";
						break;
					case 7:
						theme = "China";
						break;
					case 8:
						theme = "Russia";
						break;
					case 9:
						theme = "Japan";
						break;
					}

					// The parameter value is lowercased, so number 4 logs "london".
					Firebase.Analytics.FirebaseAnalytics.LogEvent (
						Firebase.Analytics.FirebaseAnalytics.EventSelectContent,
						new Firebase.Analytics.Parameter[] {
							new Firebase.Analytics.Parameter (
								"theme_unlock_button_clicked", theme.ToLower())
						});
					
					SoundManager.instance.PlayUnlockSound ();
					// Deducts from the coin count read when the buttons were set up, then writes
					// it back.
					coins -= price;
					PlayerPrefs.SetInt ("CoinCount", coins);
					PlayerPrefs.SetInt ("Theme" + parent.gameObject.name, 1);
					parent.ThemeUnlocked ();
				});
			}
		}
	}

	public void UpdateUIBtns(){
		Debug.LogError("ThemeLockManager - UpdateUIBtns - name "+gameObject.name);
		coins = PlayerPrefs.GetInt ("CoinCount", 0);
		int.TryParse (parent.gameObject.name.Substring (4, 2), out themeNumber);
		price = ThemeSelectionManager.pricing [themeNumber - 1];

		if (price == 0 || PlayerPrefs.HasKey("ThemesPurchased")) {
			parent.ThemeUnlocked ();
		} else {
			// A theme that is still too expensive keeps the display Awake built.
			if (price > coins) {
			} else {
				unlockNoMoney.SetActive (false);
				unlockButton.SetActive (true);
				unlockPrice.SetActive (false);

				unlockButton.GetComponentInChildren<Text> ().text = "解锁" + price;
				// The listener Awake may have added already would charge the price a second time.
				unlockButton.GetComponentInChildren<Button> ().onClick.RemoveAllListeners ();
				unlockButton.GetComponentInChildren<Button> ().onClick.AddListener (delegate {
					// Same name-to-theme mapping as in Awake, with int.Parse throwing on
					// non-digits.
					int number = int.Parse(parent.gameObject.name.Substring (4, 2));
					string theme = "USA";
					switch(number){
					case 1:
						theme = "USA";
						break;
					case 2:
						theme = "Brazil";
						break;
					case 3:
						theme = "Egypt";
						break;
					case 4:
						theme = "London";
						break;
					case 5:
						theme = "Austria";
						break;
					case 6:
						theme = "India";
						break;
					case 7:
						theme = "China";
						break;
					case 8:
						theme = "Russia";
						break;
					case 9:
						theme = "Japan";
						break;
					}

					Firebase.Analytics.FirebaseAnalytics.LogEvent (
						Firebase.Analytics.FirebaseAnalytics.EventSelectContent,
						new Firebase.Analytics.Parameter[] {
							new Firebase.Analytics.Parameter (
								"theme_unlock_button_clicked", theme.ToLower())
						});

					SoundManager.instance.PlayUnlockSound ();
					coins -= price;
					PlayerPrefs.SetInt ("CoinCount", coins);
					PlayerPrefs.SetInt ("Theme" + parent.gameObject.name, 1);
					parent.ThemeUnlocked ();
				});
			}
		}
	}
}
