/*
 * Nudges this button 200 units right on screens narrower than a 1.4 aspect, such as 4:3 at 1.33,
 * and can gray out its image.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailySpinButtonMove : MonoBehaviour
{

	public Sprite	grayedOut;

	void Start ()
	{
		if (Camera.main.aspect < 1.4f) {
			transform.localPosition = new Vector3 (
				transform.localPosition.x + 200,
				transform.localPosition.y,
				transform.localPosition.z
			);
		}
	}


	public void ChangeSprite ()
	{
		GetComponent<Image> ().sprite = grayedOut;
	}
}
