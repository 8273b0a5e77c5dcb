/*
 * Wires each car button to store its GameObject name as SelectedCar and load the LevelSelect
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CarSelection : MonoBehaviour
{
	public Button[]	carButtons;

	void Awake ()
	{
		for (int i = 0; i < carButtons.Length; i++) {
			// This copy is needed because delegates capturing i would all see carButtons.Length.
			int index = i;
			carButtons [i].onClick.AddListener (delegate {
				PlayerPrefs.SetString ("SelectedCar", carButtons [index].gameObject.name);
				SceneManager.LoadScene ("LevelSelect");
			});
		}
	}
}
