/*
 * Checks the menus: the version stamp on first start, scene loading and the Escape key, car and
 * level choice, the parents page tabs, rating, and in-app purchases. Most tests build objects and
 * run FirstFrame or send Awake by hand. They then call UIManager methods or click buttons, and
 * read PlayerPrefs, the loaded Scene, Android calls and the Firebase log. Back presses Escape and
 * runs one Host.Update, and the navigation test expects each press to undo a single step.
 */
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    static void Back()
    {
        Host.Press(KeyCode.Escape);
        Host.Update();
    }

    [Fact]
    public void TheFirstStartStampsTheVersionShowsTheCoinsAndPlaysMusic()
    {
        MakeUIManager();
        FirstFrame();
        // Fresh prefs with no coins are stamped 1.1, and the frame rate is set to 60.
        Assert.Equal("1.1", PlayerPrefs.GetString("PriceCheckVersion"));
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal("0", ui.coins.text);
        Assert.True(sound.backgroundMusicPlayer.isPlaying);

        // A player who had coins before the stamp is taken for version 1.0.
        Host.Reset();
        PlayerPrefs.SetInt("CoinCount", 5);
        // Awake is sent by hand after Reset so the stamp runs again with 5 coins saved, and this
        // time it gives 1.0.
        MakeUIManager().SendMessage("Awake");
        Assert.Equal("1.0", PlayerPrefs.GetString("PriceCheckVersion"));
    }

    [Fact]
    public void ScreensLoadAndTheBackKeyClosesPanelsThenGoesBack()
    {
        // Every loaded scene gets a new UIManager that is started at once, so each screen below
        // has one.
        SceneManager.sceneLoaded += (scene, mode) => { MakeUIManager(); Host.StartNew(); };
        SceneManager.LoadScene("MainMenu");
        ui.LoadCarSelect();
        Assert.Equal("CarSelect", Scene);
        Assert.Equal("showRateCenter(7)", Android.Last());
        ui.LoadLevelSelect();
        ui.ShowRewardVideoAdDialog();
        ui.ShowIAPPanel();

        // Escape closes the IAP panel first, then the reward overlay, and only then changes scene:
        // DailySpin goes back to LevelSelect, LevelSelect to ThemeSelect, and MainMenu quits.
        Back();
        Assert.False(ui.IAPPanel.activeSelf);
        Assert.True(ui.rewardAdOverlay.activeSelf);
        Back();
        Assert.False(ui.rewardAdOverlay.activeSelf);
        Assert.Equal("LevelSelect", Scene);
        ui.LoadDailySpin();
        Back();
        Assert.Equal("LevelSelect", Scene);
        Back();
        Assert.Equal("ThemeSelect", Scene);
        ui.LoadMainMenu();
        Back();
        Assert.True(Application.quit);
    }

    [Fact]
    public void ACarButtonSavesItsCarAndOpensTheLevels()
    {
        CarSelection selection = Make<CarSelection>("Cars");
        selection.carButtons = new[] { Make<Button>("Car_01"), Make<Button>("Car_02") };
        FirstFrame();
        selection.carButtons[1].Click();
        // The car is saved as the button's name, as a string, and LevelSelect opens.
        Assert.Equal("Car_02", PlayerPrefs.GetString("SelectedCar"));
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void LoadLevelOpensTheSelectedThemesLevel()
    {
        PlayerPrefs.SetString("SelectedTheme", "Egypt");
        SceneManager.LoadScene("LevelSelect");
        MakeUIManager();
        FirstFrame();
        ui.LoadLevel("8");
        // Theme Egypt and level "8" give the scene EgyptLevel8; loading it stops the menu music
        // and reports the level to Firebase.
        Assert.Equal("EgyptLevel8", Scene);
        Assert.Equal("runningTrigger(True)", Android.Last());
        Assert.False(sound.backgroundMusicPlayer.isPlaying);
        Assert.True(Input.multiTouchEnabled);
        Assert.Equal("select_content level8_selected=egypt", FirebaseAnalytics.log.Last());
    }

    [Fact]
    public void TheParentsPageShowsThePageOfTheToggleThatIsOn()
    {
        ToggleGroupParentsPage tabs = Make<ToggleGroupParentsPage>("Tabs");
        Toggle[] toggles = { Make<Toggle>("About"), Make<Toggle>("Privacy") };
        GameObject[] pages = { Go("AboutPage"), Go("PrivacyPage") };
        Set(tabs, "toggles", toggles);
        Set(tabs, "pages", pages);
        // Only the second toggle is on, so only the privacy page shows, and the switch plays the
        // button sound.
        toggles[1].isOn = true;
        tabs.ShowCurrent();
        Assert.False(pages[0].activeSelf);
        Assert.True(pages[1].activeSelf);
        Assert.Equal("buttonSound", Sounds.Last());
    }

    [Fact]
    public void RatingOpensTheStoreAndAsksForAReviewTwiceOnIOS()
    {
        MakeUIManager();
        RateButtonIOS rateButton = Make<RateButtonIOS>("RateIOS");
        FirstFrame();
        ui.RateApp();
        // RateApp opens exactly one store URL.
        Assert.Equal("market://details?id=com.example.app", Application.openedURLs.Single());
        ui.RateAppIOS();
        Assert.True(rateButton.gameObject.activeSelf);
        ui.RateAppIOS();
        Assert.False(rateButton.gameObject.activeSelf);
        ui.RateAppIOS();
        // Three calls give two review requests: the second hides the button and the third asks for
        // no more.
        Assert.Equal(2, NativeReviewRequest.requests);
    }

    [Fact]
    public void PurchasesShowPricesAndUnlockOnlyWhenPaid()
    {
        // Prices are keyed by the product ids and are expected to fill the texts in the order all,
        // themes, cars.
        Store.prices[Purchaser.kUnlockAll] = "$4.99";
        Store.prices[Purchaser.kUnlockThemes] = "$2.99";
        Store.prices[Purchaser.kUnlockCars] = "$1.99";
        int loads = 0;
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        Purchaser purchaser = Make<Purchaser>("Purchaser");
        purchaser.prices = new[] { Make<Text>("All"), Make<Text>("Themes"), Make<Text>("Cars") };
        FirstFrame();
        Assert.Equal(new[] { "$4.99", "$2.99", "$1.99" }, purchaser.prices.Select(t => t.text));

        purchaser.UnlockAll();
        // Unpaid, UnlockAll saves nothing and loads no scene.
        Assert.False(PlayerPrefs.HasKey("CarsPurchased") || PlayerPrefs.HasKey("ThemesPurchased"));
        Assert.Equal(0, loads);

        // Pays only the purchase that follows, so UnlockCars succeeds, saves CarsPurchased and
        // PurchaseMade, and loads one scene.
        Store.PayNextPurchase();
        purchaser.UnlockCars();
        Assert.Equal(1, PlayerPrefs.GetInt("CarsPurchased"));
        Assert.Equal(1, PlayerPrefs.GetInt("PurchaseMade"));
        Assert.Equal(1, loads);

        PurchaserManager manager = Make<PurchaserManager>("Buy");
        manager.purchaseCarsButton = Go("BuyCars");
        manager.purchaseCarsText = Make<Image>("BuyCarsText");
        manager.purchaseThemesButton = Go("BuyThemes");
        manager.purchaseThemesText = Make<Image>("BuyThemesText");
        // Awake is sent again after each purchase: with cars bought, the car button hides and its
        // text drops to 0.5 alpha; with both bought, the whole object is deactivated.
        manager.SendMessage("Awake");
        Assert.False(manager.purchaseCarsButton.activeSelf);
        Assert.Equal(0.5f, manager.purchaseCarsText.color.a);
        Assert.True(manager.purchaseThemesButton.activeSelf);
        PlayerPrefs.SetInt("ThemesPurchased", 1);
        manager.SendMessage("Awake");
        Assert.False(manager.gameObject.activeSelf);
    }
}
