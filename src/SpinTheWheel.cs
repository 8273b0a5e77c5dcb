/*
 * Runs a daily reward wheel in a Unity UI. On load it reads the last lock time from PlayerPrefs
 * and either sends spin presses to a rewarded video or shows the wait overlay when fewer than 12
 * hours have passed. After a successful video, the spin is counted under a key that holds today's
 * date, the lock time is recorded once that count reaches ten, and one of eight spin animations is
 * triggered. GiveCoin then animates a heart and coins, and adds the amount to the stored coin
 * total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase.Analytics;

public class SpinTheWheel : MonoBehaviour
{
    public GameObject overlay;
    public GameObject backButton;
    public GameObject rewardedSpinObject;
    public GameObject waitTomorrowObject;
    private Button spinButton;

    private int angleToSpin;
    private bool isSpinning;

    Animator animator;
    Canvas canvas;
    /// <summary>
    /// Static, so all instances share them; without a saved key, spinDate keeps DateTime.MinValue,
    /// which makes the hours passed huge and lets the wheel spin.
    /// </summary>
    static System.DateTime spinDate, today;

    public GameObject[] coins;
    public GameObject[] hearts;
    public GameObject heartToAnimate;
    public Transform coinCollector;

    void Awake()
    {
        animator = GetComponent<Animator>();
        canvas = GetComponentInParent<Canvas>();
        spinButton = GetComponentInChildren<Button>();

        if (PlayerPrefs.HasKey("SpinWheelDate"))
        {
            // SetSpinDate writes this value with the current culture's ToString, and this parse
            // reads it back with the same culture.
            spinDate = System.Convert.ToDateTime(PlayerPrefs.GetString("SpinWheelDate"));
        }

        // For example, a lock recorded 11.5 hours ago disables the button and shows the overlay,
        // while 12 hours or more wires it to the video.
        if (GetHoursPassed() >= 12)
        {
            spinButton.onClick.AddListener(spin_call);
        }
        else
        {
            waitTomorrowObject.SetActive(true);
            overlay.SetActive(true);
            spinButton.interactable = false;
        }
    }

    public void RewardAdWatched()
    {
        rewardedSpinObject.SetActive(false);
        overlay.SetActive(false);
        spinButton.interactable = true;

        spinButton.onClick.AddListener(() =>
        {
            spinButton.interactable = false;
            SoundManager.instance.PlayButtonSound();
            string key = "SpinWheelDate_" + System.DateTime.Now.ToString("yyyy-MM-dd");
            int count = PlayerPrefs.GetInt(key, 0);
            // If today's count reads 10, this is the eleventh spin: the lock time is recorded and
            // the spin still plays, leaving the count at 11.
            if (count >= 10)
            {
                SetSpinDate();
            }
            PlayerPrefs.SetInt(key, count + 1);
            Spin();
        });
    }

    void SetSpinDate()
    {
        spinDate = System.DateTime.Now;
        PlayerPrefs.SetString("SpinWheelDate", spinDate.ToString());
    }

    public static double GetHoursPassed()
    {
        today = System.DateTime.Now;
        return today.Subtract(spinDate).TotalHours;
    }

    public void Spin()
    {
        backButton.SetActive(false);
        SoundManager.instance.PlaySpinWheelSound();
        // The integer max is exclusive, so this picks one of the triggers Spin1 to Spin8.
        int number = Random.Range(1, 9);
        animator.SetTrigger("Spin" + number);
    }

    public IEnumerator GiveCoin(int amount)
    {
        yield return null;
        backButton.SetActive(true);

        GameObject heart = hearts[0];
        // An amount not listed here keeps hearts[0].
        switch (amount)
        {
            case 6: heart = hearts[0]; break;
            case 9: heart = hearts[5]; break;
            case 12: heart = hearts[4]; break;
            case 15: heart = hearts[7]; break;
            case 20: heart = hearts[1]; break;
            case 25: heart = hearts[3]; break;
            case 30: heart = hearts[2]; break;
            case 35: heart = hearts[6]; break;
        }

        SoundManager.instance.PlaySpinWheelStopSound();
        heart.SetActive(false);
        heartToAnimate.SetActive(true);

        var x = heartToAnimate.transform.localPosition.x;
        var y = heartToAnimate.transform.localPosition.y;

        // After 0.5 s the heart drops 60 units and doubles in size over 0.7 s, then from 1.5 s it
        // returns to its start.
        heartToAnimate.transform.DOLocalMove(new Vector3(x, y - 60, 0), 0.7f).SetEase(Ease.OutExpo).SetDelay(0.5f);
        heartToAnimate.transform.DOScale(new Vector3(2, 2, 1), 0.7f).SetEase(Ease.OutExpo).SetDelay(0.5f);
        heartToAnimate.transform.DOLocalMove(new Vector3(x, y, 0), 0.7f).SetEase(Ease.OutExpo).SetDelay(1.5f);
        heartToAnimate.transform.DOScale(new Vector3(1, 1, 1), 0.7f).SetEase(Ease.OutExpo).SetDelay(1.5f);

        yield return new WaitForSeconds(2f);

        // For example, 6 gives 2 coins, 20 gives 6 and 35 gives 11, so coins needs at least 11
        // entries.
        int index = amount / 3;
        StartCoroutine(CoinAnimation(index));

        yield return new WaitForSeconds(1f);

        int spinCount = PlayerPrefs.GetInt("SpinWheelDate_" + System.DateTime.Now.ToString("yyyy-MM-dd"), 0);
        Debug.LogError("GiveCoin " + spinCount);
        // This matches the count of 11 left by the eleventh spin, which locks the wheel.
        if (spinCount >= 11)
        {
            overlay.SetActive(true);
            waitTomorrowObject.SetActive(true);
        }

        // A missing key reads as 0.
        int count = PlayerPrefs.GetInt("CoinCount");
        count += amount;
        PlayerPrefs.SetInt("CoinCount", count);
        GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>().UpdateCoinCount();
    }

    IEnumerator CoinAnimation(int index)
    {
        yield return null;
        for (int i = 0; i < index; i++)
        {
            // Each coin waits 0.15 s before it flies, so the coins leave one after another.
            yield return new WaitForSeconds(0.15f);
            SoundManager.instance.PlayCoinSound();

            GameObject coinObject = coins[i];
            coinObject.SetActive(true);
            coinObject.transform.DOMove(coinCollector.position, 0.7f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                coinObject.SetActive(false);
            });
            coinObject.transform.DOScale(1f, 0.7f);
        }
    }

    void spin_call()
    {
        // The spin only starts in reward_call, which receives the video result.
        AMenu.mInstance.showVideo(reward_call);
    }

    void reward_call(bool isSuccess)
    {
        if (isSuccess)
        {
            spinButton.interactable = false;
            SoundManager.instance.PlayButtonSound();
            // The counter key holds the whole date, so it starts again at zero on each new day.
            string key = "SpinWheelDate_" + System.DateTime.Now.ToString("yyyy-MM-dd");
            int count = PlayerPrefs.GetInt(key, 0);
            Debug.LogError("spin " + count);
            if (count >= 10)
            {
                SetSpinDate();
            }
            PlayerPrefs.SetInt(key, count + 1);
            // Writes the counter to disk right away, before the spin plays.
            PlayerPrefs.Save();
            Spin();
        }
    }

}
