/*
 * Runs the end-of-level sequence when the player reaches the finish trigger. Start caches the car
 * body, wheels, joints, buttons and result panels, and writes the level label from the scene name.
 * The first "Player" trigger locks out the gameplay and pause buttons, releases the pedals and
 * starts a coroutine. The coroutine freezes the car, plays the celebration with two jumps, then
 * shows the completed panel with the coin count and may unlock a level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class EndLevel : MonoBehaviour
{
    private Rigidbody2D carBody;
    private GameObject[] wheels;
    private GameObject[] gameplayButtons;
    private GameObject panelOverlay;
    private GameObject panelCompleted;
    private Canvas canvas;
    private PauseButton pauseButton;
    private Rigidbody2D wheelBody;
    private WheelJoint2D[] wheelJoints;
    private bool finished;
    public ParticleSystem fireworks;
    public Animator flagAnimation;

    void Start()
    {
        flagAnimation.enabled = false;
        carBody = GameObject.FindGameObjectWithTag("PlayerBody").GetComponent<Rigidbody2D>();
        wheels = GameObject.FindGameObjectsWithTag("Wheel");
        canvas = FindObjectOfType<Canvas>();
        pauseButton = FindObjectOfType<PauseButton>();
        gameplayButtons = GameObject.FindGameObjectsWithTag("ButtonGameplay");
        panelOverlay = pauseButton.panelOverlay;
        panelCompleted = pauseButton.panelCompleted;
        wheelJoints = carBody.GetComponents<WheelJoint2D>();

        string sceneName = SceneManager.GetActiveScene().name;
        // The label uses only the last character of the scene name as the level number.
        GameObject.FindGameObjectWithTag("LevelText").GetComponent<Text>().text = "关卡 " + sceneName.Substring(sceneName.Length - 1);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The finished flag makes later trigger contacts do nothing, so the coroutine starts at
        // most once.
        if (other.tag == "Player" && !finished) 
        {
            finished = true;

            pauseButton.enabled = false;
            pauseButton.gameObject.GetComponent<Button>().enabled = false;
            for (int i = 0; i < gameplayButtons.Length; i++) 
            {
                gameplayButtons[i].GetComponent<Button>().enabled = false;
                // Removing the EventTrigger stops the buttons' pointer events as well as their
                // clicks.
                Destroy(gameplayButtons[i].GetComponent<UnityEngine.EventSystems.EventTrigger>());
            }
            canvas.GetComponent<CarInput>().ReleaseGasBrake();
            StartCoroutine(LevelFinished(other.gameObject));
        }
    }

    IEnumerator LevelFinished(GameObject player)
    {
        Debug.LogError("EndLevel - LevelFinished - " + player.name);
        AMenu.mInstance.callRunningTrigger(false);

        string sceneName = SceneManager.GetActiveScene().name;
        // For a scene named "Level3", the last character gives 3, so levelUnlocked is 2.
        int levelUnlocked = int.Parse(sceneName.Substring(sceneName.Length - 1)) - 1;
        CarController c = player.GetComponentInParent<CarController>();
        c.gameObject.GetComponent<AudioSource>().enabled = false;
        c.enabled = false;

        // The car is frozen one frame after its controller and engine sound are turned off.
        yield return null;

        fireworks.gameObject.SetActive(true);
        flagAnimation.enabled = true;
        SoundManager.instance.PlayClappingSound();
        carBody.isKinematic = true;
        carBody.velocity = Vector3.zero;
        carBody.angularVelocity = 0f;

        // Wheels and wheelJoints are paired by index, so there must be at least as many joints as
        // wheels.
        for (int i = 0; i < wheels.Length; i++) 
        {
            wheelBody = wheels[i].GetComponent<Rigidbody2D>();
            wheelJoints[i].useMotor = false;
            wheelBody.velocity = Vector3.zero;
            wheelBody.angularVelocity = 0f;
            wheelBody.constraints = RigidbodyConstraints2D.FreezeAll;
        }

        yield return new WaitForSeconds(0.3f);

        // The body stays kinematic for 0.3 s, then comes back under physics while the wheels stay
        // frozen.
        carBody.isKinematic = false;

        yield return new WaitForSeconds(2f);
        c.CarJump();
        c.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = c.carSprites[1];
        yield return new WaitForSeconds(0.8f);
        c.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = c.carSprites[2];
        yield return new WaitForSeconds(2f);
        c.CarJump();
        c.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = c.carSprites[1];
        yield return new WaitForSeconds(0.8f);
        c.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = c.carSprites[2];
        // Counting from the wait after the freeze, 0.3 + 2 + 0.8 + 2 + 0.8 + 3 = 8.9 s pass before
        // the panel appears.
        yield return new WaitForSeconds(3f);
        AMenu.mInstance.showRateCenter(5);
        panelOverlay.SetActive(true);
        panelCompleted.SetActive(true);
        panelCompleted.GetComponent<Animator>().Play(0);
        panelCompleted.GetComponentInChildren<Text>().text = "x " + FindObjectOfType<CoinManager>().coinsCollected.ToString();
        // The unlock is skipped only when the stored SpinWheelUsed value is exactly 1.
        if (PlayerPrefs.GetInt("SpinWheelUsed") != 1) 
        {
            UserData.instance.UnlockLevel(PlayerPrefs.GetString("SelectedTheme"), levelUnlocked);
        }
        Resources.UnloadUnusedAssets();
    }
}
