/*
 * Hides this purchase panel when both the car and theme bundles are recorded in PlayerPrefs; with
 * only one, hides that bundle's button and fades its label to half opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaserManager : MonoBehaviour
{
	public GameObject 	purchaseCarsButton;

	public Image 		purchaseCarsText;

	public GameObject 	purchaseThemesButton;

	public Image 		purchaseThemesText;


	void Awake ()
	{		
		// Keys are tested for presence only.
		if (PlayerPrefs.HasKey ("ThemesPurchased") && PlayerPrefs.HasKey ("CarsPurchased")) {
			gameObject.SetActive (false);
		} else if (PlayerPrefs.HasKey ("ThemesPurchased")) {
			purchaseThemesButton.SetActive (false);
			Color color = purchaseThemesText.color;
			color.a = 0.5f;
			purchaseThemesText.color = color;
		} else if (PlayerPrefs.HasKey ("CarsPurchased")) {
			purchaseCarsButton.SetActive (false);
			Color color = purchaseCarsText.color;
			color.a = 0.5f;
			purchaseCarsText.color = color;
		}
	}
}
