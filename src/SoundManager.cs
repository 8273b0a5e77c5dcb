/*
 * Keeps one sound player alive across scene loads, reachable through the static instance. Effects
 * play as overlapping one-shots on this object's AudioSource, and music plays on a separate
 * source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
	public static SoundManager instance;

	public AudioSource backgroundMusicPlayer;
	public AudioClip buttonSound;
	public AudioClip coinSound;
	public AudioClip obstacleSound;
	public AudioClip slideSound;
	public AudioClip unlockSound;
	public AudioClip clappingSound;
	public AudioClip fireworksSound;
	public AudioClip baloonSound;
	public AudioClip spinWheelSound;
	public AudioClip spinWheelStopSound;
	public AudioClip jumpSound;
	public AudioClip fallSound;
	public AudioClip noHeartsSound;

	private AudioSource audioSource;


	void Awake ()
	{
		// The first instance to wake becomes the shared one; later copies destroy their own
		// GameObject.
		if (instance == null) {
			instance = this;
		} else {
			Destroy (gameObject);
		}

		// The AudioSource must be on this same GameObject, since every effect method uses it.
		audioSource = GetComponent<AudioSource> ();

		DontDestroyOnLoad (this);
	}

	public void PlayClappingSound()
	{
		audioSource.PlayOneShot (clappingSound);
	}

	public void PlayUnlockSound()
	{
		audioSource.PlayOneShot (unlockSound);
	}

	public void PlaySlideSound ()
	{
		// The second argument scales volume, so the slide plays at 80% and the button sound at
		// 50%.
		audioSource.PlayOneShot (slideSound, 0.8f);
	}

	public void PlayBackgroundMusic ()
	{
		// Checking isPlaying keeps repeat calls from restarting the track.
		if (!backgroundMusicPlayer.isPlaying) {
			backgroundMusicPlayer.Play();
		}
	}

	public void StopBackgroundMusic ()
	{
		backgroundMusicPlayer.Stop ();
	}

	public void PlayButtonSound ()
	{
		audioSource.PlayOneShot (buttonSound, 0.5f);
	}

	public void PlayCoinSound ()
	{
		audioSource.PlayOneShot (coinSound);
	}

	public void PlayObstacleSound ()
	{
		audioSource.PlayOneShot (obstacleSound);
	}

	public void PlayFireworksSound ()
	{
		audioSource.PlayOneShot (fireworksSound);
	}

	public void PlayBaloonSound ()
	{
		audioSource.PlayOneShot (baloonSound);
	}

	public void PlaySpinWheelSound()
	{
		audioSource.PlayOneShot (spinWheelSound);
	}

	public void PlaySpinWheelStopSound()
	{
		audioSource.PlayOneShot (spinWheelStopSound);
	}

	public void PlayJumpSound()
	{
		audioSource.PlayOneShot (jumpSound);
	}

	public void PlayFallSound(float intensity)
	{
		// intensity is passed as the volume scale.
		audioSource.PlayOneShot (fallSound, intensity);
	}

	public void PlayNoHeartsSound()
	{
		Debug.Log ("Playing No Hearts Sound");
		audioSource.PlayOneShot (noHeartsSound);
		// Also invokes postShowNoHeartsHint through AMenu.mInstance.
		AMenu.mInstance.callVoidJavaMethod ("postShowNoHeartsHint");
	}
}
