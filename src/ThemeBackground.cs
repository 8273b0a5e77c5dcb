/*
 * Loads this Image's sprite from Resources/ThemeBackgrounds by the saved SelectedTheme name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeBackground : MonoBehaviour {

	void Awake ()
	{
		GetComponent<Image>().sprite = Resources.Load<Sprite> ("ThemeBackgrounds/" + PlayerPrefs.GetString("SelectedTheme"));
	}
}
