/*
 * Hides its own object when HideButton is called.
 */
using UnityEngine;

public class RateButtonIOS : MonoBehaviour
{
	public void HideButton ()
	{
		gameObject.SetActive (false);
	}
}
