/*
 * Decides, when the lock overlay wakes, how a locked car is offered. Free cars, or any car after
 * the bundle purchase, unlock at once; affordable cars get a buy button; the rest show the price
 * and the shortfall on buttons that only play the refusal sound. The car number comes from the
 * parent's GameObject name and indexes CarSelectionManager.pricing, and coins are read from
 * PlayerPrefs CoinCount. Buying deducts coins, sets the Car-plus-name key that
 * CarSelectionManager.Awake reads, and calls CarUnlocked. UpdateUIBtns reruns the check after
 * coins change.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarLockManager : MonoBehaviour
{
	public GameObject				unlockPrice;
	public GameObject 				unlockNoMoney;
	public GameObject 				unlockButton;

	public CarSelectionManager 		parent;

	private int 					coins;
	private int						carNumber;
	private int 					price;


	void Awake ()
	{
		Debug.LogError("CarLockManager - Awake - name "+gameObject.name);
		coins = PlayerPrefs.GetInt ("CoinCount", 0);
		// Characters 4 and 5 of the parent name must be a car number from 1 up to pricing's
		// length; for example "03" gives carNumber 3 and price pricing[2] = 200.
		int.TryParse (parent.gameObject.name.Substring (4, 2), out carNumber);
		price = CarSelectionManager.pricing [carNumber - 1];

		// Only the presence of CarsPurchased is tested, so any stored value unlocks every priced
		// car.
		if (price == 0 || PlayerPrefs.HasKey("CarsPurchased")) {
			parent.CarUnlocked ();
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
				// Shows how many coins are missing: price 350 with 100 coins displays 250.
				unlockNoMoney.GetComponentInChildren<Text> ().text = string.Empty + (price - coins);
			} else {
				unlockNoMoney.SetActive (false);
				unlockButton.SetActive (true);
				unlockPrice.SetActive (false);

				unlockButton.GetComponentInChildren<Text> ().text = "解锁" + price;
				unlockButton.GetComponentInChildren<Button> ().onClick.AddListener (delegate {
					string number = parent.gameObject.name.Substring (4, 2);
					Firebase.Analytics.FirebaseAnalytics.LogEvent (
						Firebase.Analytics.FirebaseAnalytics.EventSelectContent,
						new Firebase.Analytics.Parameter[] {
							new Firebase.Analytics.Parameter (
								"car_unlock_button_clicked", "car"+number)
						});
					
					SoundManager.instance.PlayUnlockSound ();
					// Deducts from the coin count read when the buttons were set up, then writes
					// it back.
					coins -= price;
					PlayerPrefs.SetInt ("CoinCount", coins);
					PlayerPrefs.SetInt ("Car" + parent.gameObject.name, 1);
					parent.CarUnlocked ();
				});
			}
		}
	}

	public void UpdateUIBtns(){
		Debug.LogError("CarLockManager - UpdateUIBtns - name "+gameObject.name);
		coins = PlayerPrefs.GetInt ("CoinCount", 0);
		int.TryParse (parent.gameObject.name.Substring (4, 2), out carNumber);
		price = CarSelectionManager.pricing [carNumber - 1];

		if (price == 0 || PlayerPrefs.HasKey("CarsPurchased")) {
			parent.CarUnlocked ();
		} else {
			// A car that is still too expensive keeps the display Awake built.
			if (price > coins) {
			} else {
				unlockNoMoney.SetActive (false);
				unlockButton.SetActive (true);
				unlockPrice.SetActive (false);

				unlockButton.GetComponentInChildren<Text> ().text = "解锁" + price;
				// The listener Awake may have added already would charge the price a second time.
				unlockButton.GetComponentInChildren<Button> ().onClick.RemoveAllListeners ();
				unlockButton.GetComponentInChildren<Button> ().onClick.AddListener (delegate {
					string number = parent.gameObject.name.Substring (4, 2);
					Firebase.Analytics.FirebaseAnalytics.LogEvent (
						Firebase.Analytics.FirebaseAnalytics.EventSelectContent,
						new Firebase.Analytics.Parameter[] {
							new Firebase.Analytics.Parameter (
								"car_unlock_button_clicked", "car"+number)
						});

					SoundManager.instance.PlayUnlockSound ();
					coins -= price;
					PlayerPrefs.SetInt ("CoinCount", coins);
					PlayerPrefs.SetInt ("Car" + parent.gameObject.name, 1);
					parent.CarUnlocked ();
				});
			}
		}
	}

}
