/*
 * Tests the daily wheel scene through SceneTest's helpers. OpenWheel loads DailySpin and builds
 * its objects; each test then sets PlayerPrefs dates and counts and AndroidJavaObject's video
 * flag, clicks buttons, and checks animations, saved counts, coins and sounds. Calling OpenWheel
 * again rebuilds the scene, so the wheel starts over from whatever the prefs hold.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WheelTests : SceneTest
{
    /// <summary>
    /// Key for today's spin count, built from the local date when the class loads, as
    /// "SpinWheelDate_" followed by yyyy-MM-dd.
    /// </summary>
    static readonly string todaysSpins = "SpinWheelDate_" + DateTime.Now.ToString("yyyy-MM-dd");
    SpinTheWheel wheel;

    Button SpinButton => wheel.GetComponentInChildren<Button>();
    Animator Animator => wheel.GetComponent<Animator>();

    // The DailySpin scene: its UIManager and the wheel, with its prizes' hearts and coins.
    void OpenWheel()
    {
        SceneManager.LoadScene("DailySpin");
        MakeUIManager();
        // The wheel sits under a Canvas and carries the SpinWheel tag.
        wheel = Make<SpinTheWheel>("Wheel", Make<Canvas>("Canvas").gameObject, "SpinWheel");
        wheel.gameObject.AddComponent<Animator>();
        Make<Button>("Spin", wheel.gameObject);
        wheel.overlay = Go("Overlay");
        wheel.backButton = Go("Back");
        wheel.waitTomorrowObject = Go("WaitTomorrow");
        // Here the waiting wheel's own button plays the rewarded video.
        ui.buttonPlayVideo = Make<Button>("RewardedSpin", wheel.waitTomorrowObject);
        wheel.rewardedSpinObject = ui.buttonPlayVideo.gameObject;
        wheel.overlay.SetActive(false);
        wheel.waitTomorrowObject.SetActive(false);
        // Eight hearts are children of the wheel and the eleven coins stand alone; after a 20-coin
        // prize the test expects hearts[1] hidden.
        wheel.hearts = Enumerable.Range(0, 8).Select(i => Go("Heart" + i, wheel.gameObject)).ToArray();
        wheel.coins = Enumerable.Range(0, 11).Select(i => Go("Coin" + i)).ToArray();
        wheel.heartToAnimate = Go("HeartToAnimate");
        wheel.coinCollector = Go("CoinCollector").transform;
        FirstFrame();
    }

    [Fact]
    public void AWatchedVideoSpinsTheWheelAndTheEleventhSpinLocksItForHalfADay()
    {
        // A saved date far in the past, so the wheel opens ready to spin.
        PlayerPrefs.SetString("SpinWheelDate", new DateTime(2000, 1, 1).ToString());
        // Spins counted on the same day of the month, a month ago, under the day alone.
        PlayerPrefs.SetInt("SpinWheelDate_" + DateTime.Now.Day, 11);
        OpenWheel();
        // With the video not watched, a click must start no spin animation.
        AndroidJavaObject.videoWatched = false;
        SpinButton.Click();
        Assert.Empty(Animator.played);

        AndroidJavaObject.videoWatched = true;
        SpinButton.Click();
        Assert.Matches("^Spin[1-8]$", Animator.played.Single());
        // Only the dated key holds today's count, so the day-only value of 11 set above does not
        // add to it and the count reads 1.
        Assert.Equal(1, PlayerPrefs.GetInt(todaysSpins));
        Assert.False(wheel.backButton.activeSelf);
        // Runs the prize coroutine directly; the checks expect the coin text at 20 and six coin
        // sounds.
        wheel.StartCoroutine(wheel.GiveCoin(20));
        Assert.Equal("20", ui.coins.text);
        Assert.True(wheel.backButton.activeSelf);
        Assert.False(wheel.hearts[1].activeSelf);
        Assert.Equal(6, Sounds.Count(s => s == "coinSound"));
        Assert.False(wheel.waitTomorrowObject.activeSelf);

        // With ten spins today, the next click is the eleventh.
        PlayerPrefs.SetInt(todaysSpins, 10);
        OpenWheel();
        SpinButton.Click();
        Assert.Equal(DateTime.Today, Convert.ToDateTime(PlayerPrefs.GetString("SpinWheelDate")).Date);
        wheel.StartCoroutine(wheel.GiveCoin(6));
        // 20 from the first prize plus 6 gives 26 saved coins.
        Assert.Equal(26, Coins);
        Assert.True(wheel.overlay.activeSelf && wheel.waitTomorrowObject.activeSelf);

        // Opening the scene again checks that the lock holds after a reload.
        OpenWheel();
        Assert.False(SpinButton.interactable);
        Assert.True(wheel.waitTomorrowObject.activeSelf);

        SceneManager.LoadScene("MainMenu");
        // The main menu's daily spin button is checked against a 4:3 camera: it should show the
        // grey sprite and sit at x 200.
        Make<Camera>("Camera", tag: "MainCamera").aspect = 4f / 3f;
        DailySpinButtonMove dailySpin = Make<DailySpinButtonMove>("DailySpin");
        dailySpin.gameObject.AddComponent<Image>();
        dailySpin.grayedOut = new Sprite { name = "grey" };
        MakeUIManager();
        FirstFrame();
        Assert.Same(dailySpin.grayedOut, dailySpin.GetComponent<Image>().sprite);
        Assert.Equal(200f, dailySpin.transform.localPosition.x);
    }

    [Fact]
    public void AWatchedVideoOnTheWaitingWheelGivesASpinThatCountsForTheDay()
    {
        // A spin date of now opens the wheel in its waiting state.
        PlayerPrefs.SetString("SpinWheelDate", DateTime.Now.ToString());
        OpenWheel();
        Assert.False(SpinButton.interactable);
        // The video button inside the waiting object grants one spin, and the check expects it and
        // the overlay hidden.
        ui.buttonPlayVideo.Click();
        Assert.False(wheel.rewardedSpinObject.activeSelf || wheel.overlay.activeSelf);
        SpinButton.Click();
        Assert.Single(Animator.played);
        Assert.Equal(1, PlayerPrefs.GetInt(todaysSpins));
    }
}
