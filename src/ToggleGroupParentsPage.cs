/*
 * Activates the page whose toggle is on and hides all others, matching toggles to pages by array
 * index, after playing a button sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleGroupParentsPage : MonoBehaviour {

    [SerializeField]
    private Toggle[] toggles;
    [SerializeField]
    private GameObject[] pages;

    public void ShowCurrent()
    {
        SoundManager.instance.PlayButtonSound();
        // Each toggle index needs a matching pages entry, so pages must be at least as long as
        // toggles.
        for (int i = 0; i < toggles.Length; i++)
        {
            if(toggles[i].isOn)
            {
                pages[i].SetActive(true);
            }
            else
            {
                pages[i].SetActive(false);
            }
        }
    }
}
