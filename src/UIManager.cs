using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;
using UnityEngine.Advertisements;
using Firebase.Analytics;

public class UIManager : MonoBehaviour {

    private Ads ads;
    private static System.DateTime startDate;
    private static System.DateTime today;
    private static System.DateTime spinDate;

    public Image adImage;
    public GameObject rewardAdOverlay;
    public Button buttonPlayVideo;
    public GameObject IAPPanel;
    public Text coins;
    public UserData userData;

    public GameObject parentalGate;

    bool coinsGivenTest;

    public static UIManager instance;
    void Awake()
    {
        instance = this;
        Input.multiTouchEnabled = false;
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            if(SoundManager.instance != null)
            {
                SoundManager.instance.PlayBackgroundMusic();
            }
            
            new UserData();
            UserData.instance.LoadConfiguration();
        }
        else
        {
            Application.targetFrameRate = 60;
            if (PlayerPrefs.GetInt("CoinCount", 0) == 0 && PlayerPrefs.GetInt("VersionSaved", 0) == 0)
            {
                PlayerPrefs.SetString("PriceCheckVersion", Application.version);
                PlayerPrefs.SetInt("VersionSaved", 1);
            }
            else if(PlayerPrefs.GetInt("VersionSaved", 0) == 0)
            {
                PlayerPrefs.SetString("PriceCheckVersion", "1.0");
                PlayerPrefs.SetInt("VersionSaved", 1);
            }

            if (SoundManager.instance != null)
            {
                SoundManager.instance.PlayBackgroundMusic();
            }
        }

        PlayerPrefs.SetInt("SpinWheelUsed", 0);

        if (PlayerPrefs.HasKey("SpinWheelDate"))
        {
            spinDate = System.Convert.ToDateTime(PlayerPrefs.GetString("SpinWheelDate"));

            if (UIManager.GetHoursPassedSpin() < 12)
            {
                DailySpinButtonMove button = GameObject.FindObjectOfType<DailySpinButtonMove>();

                if (button != null)
                {
                    button.ChangeSprite();
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        SoundManager.instance.PlayBackgroundMusic();
        SetStartDate();
        UpdateCoinCount();
        if (Ads.instance != null)
        {
            ads = Ads.instance;
            ads.RequestRewardedVideoAd();
        }

        if (ads != null && adImage != null)
        {
            adImage.gameObject.SetActive(false);

            if (!PlayerPrefs.HasKey("PurchaseMade") && ads.HasRewardedVideoAd())
            {
                adImage.gameObject.SetActive(true);
                Color tempColor = adImage.color;
                tempColor.a = 1f;
                adImage.color = tempColor;
                adImage.gameObject.GetComponent<Animator>().SetTrigger("Animate");
            }
        }

        if(buttonPlayVideo != null)
        {
            buttonPlayVideo.gameObject.GetComponent<Button>().onClick.AddListener(() => {
                Debug.LogError("UIManager - Start ");
                SoundManager.instance.PlayButtonSound();
                ads.PlayRewardedVideoAd();
            });
        }
    }

    private void SetStartDate()
    {
        if(PlayerPrefs.HasKey("DateInitialized"))
        {
            startDate = System.Convert.ToDateTime(PlayerPrefs.GetString("DateInitialized"));
        }
        else
        {
            startDate = System.DateTime.Now;
            PlayerPrefs.SetString("DateInitialized", startDate.ToString());
        }
    }

    public static double GetDaysPassed()
    {
        today = System.DateTime.Now;
        return today.Subtract(startDate).TotalDays;
    }

    public static double GetHoursPassedSpin()
    {
        today = System.DateTime.Now;
        return today.Subtract(spinDate).TotalHours;
    }

    public void ShowRewardVideoAdDialog()
    {
        SoundManager.instance.PlayButtonSound();
        AMenu.mInstance.callVoidJavaMethod("postRewardVideoAdDialog");
        rewardAdOverlay.SetActive(true);
    }

    void RewardAdWatched()
    {
        Debug.LogError("UIManager - RewardAdWatched " + SceneManager.GetActiveScene().name);
        if (SceneManager.GetActiveScene().name == "DailySpin")
        {
            GameObject.FindGameObjectWithTag("SpinWheel").GetComponent<SpinTheWheel>().RewardAdWatched();
        }
        else
        {
            SoundManager.instance.PlayCoinSound();
            rewardAdOverlay.SetActive(false);
            Color tempColor = adImage.color;
            tempColor.a = 0f;
            adImage.color = tempColor;
            int currentCoins = PlayerPrefs.GetInt("CoinCount", 0);
            currentCoins += 15;
            PlayerPrefs.SetInt("CoinCount", currentCoins);
            UpdateCoinCount();
            foreach (CarLockManager lockManager in FindObjectsOfType<CarLockManager>()) lockManager.UpdateUIBtns();
            foreach (ThemeLockManager lockManager in FindObjectsOfType<ThemeLockManager>()) lockManager.UpdateUIBtns();
        }
    }

    // Update is called once per frame
    void Update()
    {
		AMenu.CreateInstance ();
		#if UNITY_ANDROID || UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (SceneManager.GetActiveScene().buildIndex != 0) {
                SoundManager.instance.PlayButtonSound();
                if (IAPPanel != null && IAPPanel.activeSelf) {
                    IAPPanel.SetActive(false);              }
                    else if (rewardAdOverlay != null && rewardAdOverlay.activeSelf) {
                    rewardAdOverlay.SetActive(false);              }
                else if (SceneManager.GetActiveScene().name == "DailySpin") {
                    BackButtonDailySpinClicked();              }
                else {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);              }
            } else {
                SoundManager.instance.PlayButtonSound();
                Application.Quit();          }
        }
#endif
    }

    public void UpdateCoinCount()
    {
        if (coins != null)
        {
            coins.text = string.Empty + PlayerPrefs.GetInt("CoinCount", 0);
        }
    }

    public void LoadMainMenu()
    {
        SoundManager.instance.PlayButtonSound();
        SoundManager.instance.PlayBackgroundMusic();
        SceneManager.LoadScene("MainMenu");
    }

    public void LoadThemeSelect()
    {
        SoundManager.instance.PlayButtonSound();
        SoundManager.instance.PlayBackgroundMusic();
        SceneManager.LoadScene("ThemeSelect");
    }
    public void LoadCarSelect()
    {
        AMenu.mInstance.showRateCenter (7);
        SoundManager.instance.PlayButtonSound();
        SoundManager.instance.PlayBackgroundMusic();
        SceneManager.LoadScene("CarSelect");
    }

    public void LoadLevelSelect()
    {
        AMenu.mInstance.showRateCenter (7);
        SoundManager.instance.PlayButtonSound();
        SoundManager.instance.PlayBackgroundMusic();
        SceneManager.LoadScene("LevelSelect");
    }

    public void LoadLevel(string name)
    {
        Debug.LogError("UIManager - LoadLevel - " + name);
        AMenu.mInstance.callRunningTrigger (true);
        Input.multiTouchEnabled = true;
        SoundManager.instance.PlayButtonSound();
        SoundManager.instance.StopBackgroundMusic();

        if(name == "8")
        {
            string theme = PlayerPrefs.GetString("SelectedTheme");
            FirebaseAnalytics.LogEvent(
			FirebaseAnalytics.EventSelectContent,
				new Parameter("level8_selected", theme.ToLower()));
        }

        SceneManager.LoadScene(PlayerPrefs.GetString("SelectedTheme") + "Level" + name);

    }

    public void SaveThemeSelection()
    {
        int themeIndex = GameObject.FindObjectOfType<HorizontalScrollSnap>().CurrentPage + 1;
        string theme = "USA";

        switch (themeIndex)
        {
            case 1:
                theme = "USA";
                break;
            case 2:
                theme = "Brazil";
                break;
            case 3:
                theme = "Egypt";
                break;
            case 4:
                theme = "London";
                break;
            case 5:
                theme = "Austria";
                break;
             case 6:
                theme = "India";
                break;
             case 7:
                theme = "China";
                break;
             case 8:
                theme = "Russia";
                break;
             case 9:
                theme = "Japan";
                break;
        }

        PlayerPrefs.SetString("SelectedTheme", theme);

                FirebaseAnalytics.LogEvent(
			FirebaseAnalytics.EventSelectContent,
				new Parameter("theme_selected", theme.ToLower()));
    }

    public void BackButtonCarSelection()
    {
       FirebaseAnalytics.LogEvent(
			FirebaseAnalytics.EventSelectContent,
				new Parameter("back_button_clicked", "cars_selection_page_back_button"));
    }

    public void SaveCarSelection()
    {
        AMenu.mInstance.showRateCenter (7);
        int carIndex = GameObject.FindObjectOfType<HorizontalScrollSnap>().CurrentPage + 1;

        PlayerPrefs.SetInt("SelectedCar", carIndex);

          FirebaseAnalytics.LogEvent(
			FirebaseAnalytics.EventSelectContent,
				new Parameter("car_selected", "car" + carIndex));
    }

    public void ShowIAPPanel()
    {
         FirebaseAnalytics.LogEvent(
			FirebaseAnalytics.EventSelectContent,
				new Parameter("footer_button_clicked", "buy_button"));

        SoundManager.instance.PlayButtonSound();
        IAPPanel.SetActive(true);
    }

    public void LoadParentsPage()
    {
        FirebaseAnalytics.LogEvent(
			FirebaseAnalytics.EventSelectContent,
				new Parameter("footer_button_clicked", "info_button"));

        SoundManager.instance.PlayButtonSound();
        PlayerPrefs.SetString("LastScene", SceneManager.GetActiveScene().name);
        SoundManager.instance.PlayBackgroundMusic();
        SceneManager.LoadScene("ParentsPage");
    }

     public void LoadMoreApps()
    {
         FirebaseAnalytics.LogEvent(
			FirebaseAnalytics.EventSelectContent,
				new Parameter("footer_button_clicked", "more_apps_button"));

        SoundManager.instance.PlayButtonSound();
        PlayerPrefs.SetString("LastScene", SceneManager.GetActiveScene().name);
        SoundManager.instance.PlayBackgroundMusic();
        SceneManager.LoadScene("MoreApps");
    }
    

    public void LoadDailySpin()
    {
        PlayerPrefs.SetString("LastScene", SceneManager.GetActiveScene().name);
        SoundManager.instance.PlayButtonSound();
        SoundManager.instance.PlayBackgroundMusic();
        SceneManager.LoadScene("DailySpin");
    }

    public void BackButtonDailySpinClicked()
    {
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene(PlayerPrefs.GetString("LastScene", "ThemeSelect"));
    }

    public void RateApp()
    {
         FirebaseAnalytics.LogEvent(
			FirebaseAnalytics.EventSelectContent,
				new Parameter("footer_button_clicked", "rate_button"));

        SoundManager.instance.PlayButtonSound();
        Application.OpenURL("market://details?id=com.example.app");
    }

    public void RateAppIOS()
    {
        int count = PlayerPrefs.GetInt("RateMenusIOS", 0);

        if (count == 0)
        {
            PlayerPrefs.SetInt("RateMenusIOS", 1);
            NativeReviewRequest.RequestReview();
        }
        else if (count == 1)
        {
            PlayerPrefs.SetInt("RateMenusIOS", 2);
            NativeReviewRequest.RequestReview();
            GameObject.FindObjectOfType<RateButtonIOS>().HideButton();
        }
        
    }
}
