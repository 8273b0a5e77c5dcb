using UnityEngine;

public class CoinManager : MonoBehaviour
{
	public int coinsCollected;

	void OnTriggerEnter2D (Collider2D other)
	{
		// A coin picked up is hidden at once, so another contact with it counts nothing.
		if (other.tag == "Coin" && other.gameObject.activeSelf) {
			other.gameObject.SetActive (false);
			coinsCollected++;
			PlayerPrefs.SetInt ("CoinCount", PlayerPrefs.GetInt ("CoinCount", 0) + 1);
			SoundManager.instance.PlayCoinSound ();
		}
	}
}
