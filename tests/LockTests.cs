/*
 * Builds the car and theme selection screens and checks that locks open with coins, video rewards
 * or purchases. Screen loads the scene and makes the UIManager and a HorizontalScrollSnap. It adds
 * one selection page with its lock for each name through Page, in the given order, and then runs
 * FirstFrame. Each test sets CoinCount first and then clicks lock, select and video buttons. It
 * reads back the coins, PlayerPrefs, sounds, Android calls and the Firebase log.
 */
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class LockTests : SceneTest
{
    HorizontalScrollSnap pages;

    TLock[] Screen<TSelect, TLock>(string scene, params string[] names)
        where TSelect : MonoBehaviour, new() where TLock : MonoBehaviour, new()
    {
        SceneManager.LoadScene(scene);
        MakeUIManager();
        pages = Make<HorizontalScrollSnap>("Pages");
        TLock[] locks = names.Select(name => Page<TSelect, TLock>(name, pages)).ToArray();
        FirstFrame();
        return locks;
    }

    CarLockManager[] CarScreen(params string[] cars) => Screen<CarSelectionManager, CarLockManager>("CarSelect", cars);

    ThemeLockManager[] ThemeScreen() => Screen<ThemeSelectionManager, ThemeLockManager>("ThemeSelect", "Thm_01", "Thm_02", "Thm_03");

    [Fact]
    public void CarsUnlockWithCoinsAndTheSelectedOneOpensTheThemes()
    {
        PlayerPrefs.SetInt("CoinCount", 240);
        CarLockManager[] locks = CarScreen("Car_01", "Car_03", "Car_04");
        // With 240 coins, Car_01 needs no unlock, Car_03 can be paid for and Car_04 cannot.
        CarSelectionManager free = locks[0].parent, affordable = locks[1].parent, dear = locks[2].parent;

        Assert.True(free.selectButton.activeSelf);
        Assert.False(free.lockGO.activeSelf);
        Assert.False(locks[2].unlockButton.activeSelf);
        Assert.Equal("350", TextOf(locks[2].unlockPrice));
        // 110 is the shortfall: Car_04's price of 350 minus the 240 coins held.
        Assert.Equal("110", TextOf(locks[2].unlockNoMoney));
        // Clicking the unaffordable price plays the no-hearts sound and posts the hint call to
        // Android.
        locks[2].unlockNoMoney.GetComponent<Button>().Click();
        Assert.Equal("noHeartsSound", Sounds.Last());
        Assert.Equal("postShowNoHeartsHint()", Android.Last());

        Assert.Equal("解锁200", TextOf(locks[1].unlockButton));
        locks[1].unlockButton.GetComponent<Button>().Click();
        // 240 minus Car_03's price of 200 leaves 40, in both the saved count and the coin text.
        Assert.Equal(40, Coins);
        Assert.Equal("40", ui.coins.text);
        Assert.Equal(1, PlayerPrefs.GetInt("CarCar_03"));
        Assert.True(affordable.selectButton.activeSelf);
        Assert.Contains("select_content car_unlock_button_clicked=car03", FirebaseAnalytics.log);

        // Pages follow the order of the names, so page 1 is Car_03's.
        pages.GoToScreen(1);
        affordable.selectButton.GetComponent<Button>().Click();
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedCar"));
        Assert.Equal("ThemeSelect", Scene);

        // Once cars are purchased, every car shows its select button whatever the coins.
        PlayerPrefs.SetInt("CarsPurchased", 1);
        locks = CarScreen("Car_01", "Car_03", "Car_04");
        Assert.All(locks, l => Assert.True(l.parent.selectButton.activeSelf));
    }

    [Fact]
    public void ThemesUnlockWithCoinsAndTheSelectedOneOpensItsLevels()
    {
        PlayerPrefs.SetInt("CoinCount", 220);
        ThemeLockManager[] locks = ThemeScreen();

        Assert.True(locks[0].parent.selectButton.activeSelf);
        // With 220 coins, Thm_03 lacks 30, and buying Thm_02 leaves 20, so Thm_02 costs 200.
        Assert.Equal("30", TextOf(locks[2].unlockNoMoney));
        locks[1].unlockButton.GetComponent<Button>().Click();
        Assert.Equal(20, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("ThemeThm_02"));
        Assert.Contains("select_content theme_unlock_button_clicked=brazil", FirebaseAnalytics.log);

        pages.GoToScreen(1);
        locks[1].parent.selectButton.GetComponent<Button>().Click();
        Assert.Equal("Brazil", PlayerPrefs.GetString("SelectedTheme"));
        Assert.Equal("LevelSelect", Scene);
        // Made after LevelSelect loads; Host.StartNew lets the ThemeBackground choose the sprite
        // named after the selected theme.
        Image background = Make<Image>("Background");
        background.gameObject.AddComponent<ThemeBackground>();
        Host.StartNew();
        Assert.Equal("Brazil", background.sprite.name);

        PlayerPrefs.SetInt("ThemesPurchased", 1);
        Assert.All(ThemeScreen(), l => Assert.True(l.parent.selectButton.activeSelf));
    }

    [Fact]
    public void AWatchedVideoGivesFifteenCoinsAndShowsTheUnlocksTheyPayFor()
    {
        // 340 coins are 10 short of Car_04's 350 but enough for Car_03's 200.
        PlayerPrefs.SetInt("CoinCount", 340);
        CarLockManager[] locks = CarScreen("Car_03", "Car_04");
        Assert.True(ui.adImage.gameObject.activeSelf);
        ui.ShowRewardVideoAdDialog();
        Assert.Equal("postRewardVideoAdDialog()", Android.Last());

        // Only the first click is skipped and pays nothing; the second is watched and adds 15, so
        // 340 becomes 355, which pays for Car_04.
        Advertisement.nextResult = ShowResult.Skipped;
        ui.buttonPlayVideo.Click();
        Assert.Equal(340, Coins);
        ui.buttonPlayVideo.Click();
        Assert.Equal("355", ui.coins.text);
        Assert.False(ui.rewardAdOverlay.activeSelf);
        Assert.Equal(0f, ui.adImage.color.a);
        Assert.True(locks[1].unlockButton.activeSelf);

        // Car_03 was affordable before the video: its unlock charges once.
        locks[0].unlockButton.GetComponent<Button>().Click();
        // 355 minus 200 leaves 155.
        Assert.Equal(155, Coins);
    }
}
