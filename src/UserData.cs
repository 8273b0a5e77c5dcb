using System.Collections.Generic;
using UnityEngine;

public class UserData
{
	public static UserData instance;

	private static string[] themes = { "USA", "Brazil", "Egypt", "London", "Austria", "India", "China", "Russia", "Japan" };

	// How many levels of each theme are open to play, the first always.
	private Dictionary<string, int> levelsUnlocked = new Dictionary<string, int> ();

	public UserData ()
	{
		instance = this;
	}

	public void LoadConfiguration ()
	{
		foreach (string theme in themes) {
			levelsUnlocked [theme] = PlayerPrefs.GetInt ("LevelsUnlocked" + theme, 1);
		}
	}

	// index counts the finished level from 0, so the level after it is number index + 2.
	public void UnlockLevel (string theme, int index)
	{
		int levels = index + 2;
		if (levels > levelsUnlocked [theme]) {
			levelsUnlocked [theme] = levels;
			PlayerPrefs.SetInt ("LevelsUnlocked" + theme, levels);
			PlayerPrefs.Save ();
		}
	}
}
