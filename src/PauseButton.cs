/*
 * Holds the overlay and level-completed panels, with no behaviour of its own.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	public GameObject panelOverlay;
	public GameObject panelCompleted;
}
