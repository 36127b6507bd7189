/*
 * Drives the in-game HUD and its overlay panels: the coin and distance labels, start, pause, win,
 * lose and need-coin panels, the item timer panel and the skateboard button. The run's coin count
 * and distance live in static fields, so the player and other scripts can read and write them
 * through the class or through Instance. Losing shows the lose panel and, half a second later,
 * starts a five-second clock that banks the run's coins into the stored TOTAL_COIN and loads the
 * GameMenu scene unless the player pays to continue. Each continue costs 500 more coins than the
 * last, and both the price and the saved totals go through PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    public UnityEngine.UI.Text CoinLabel;
    public UnityEngine.UI.Text CoinToContinue;
    public UnityEngine.UI.Text DistanceLabel;
    public GameObject SkateBoardButton;

    [HideInInspector]
    public static int coinCount;
    [SerializeField]
    public int Level;

    [HideInInspector]
    public static float distance;
    
    /// <summary>
    /// Only ContinueButton raises it, which sets the price of the next continue.
    /// </summary>
    private int continueCount = 0;

    private GameObject startPanel;
    private GameObject ItemsPanel;
    /// <summary>
    /// Zero means no lose countdown is running; otherwise it holds the Time.timeSinceLevelLoad at
    /// which the countdown began.
    /// </summary>
    private float loseClockStart=0;
    public UnityEngine.UI.Image Clock;
    /// <summary>
    /// Sets the instance as soon as Unity creates the component, so Instance is usable before Start
    /// runs.
    /// </summary>
    public GameUI()
    {
        _Instance = this;
    }

    /// <summary>   
    /// 获取对象实例
    /// </summary>
    private static GameUI _Instance = null;
    public static GameUI Instance 
    {
        get
        {
              return _Instance;
        }
    }

    private int skateBoardCount = 0;
    /// <summary>
    /// Set while the need-coin panel is up so that the lose countdown is held instead of running
    /// out.
    /// </summary>
    private bool isStopClock;
    void Start()
    {

        _Instance = this;
        distance = 0;
        ItemsPanel = transform.FindChild("ItemsPanel").gameObject;
        startPanel = transform.FindChild("StartPanel").gameObject;
		ItemsPanel.SetActive (false);
        // Level 0 hides the level subtitles; numbered levels write "LEVEL n" into them and remove
        // the distance and best-distance parts of the lose panel.
        if (Level == 0) {
            transform.FindChild ("LosePanel").FindChild ("SubTitle").gameObject.SetActive (false);
            transform.FindChild ("PausePanel").FindChild ("SubTitle").gameObject.SetActive (false);
            transform.FindChild ("WinPanel").FindChild ("SubTitle").gameObject.SetActive (false);            
        } else {
            string lv = "LEVEL " + Level.ToString ();
            Transform buttonTop = transform.FindChild ("LosePanel").FindChild ("buttonTopScore");
            if (buttonTop != null) {
                buttonTop.gameObject.SetActive (false);
            }
            transform.FindChild ("LosePanel").FindChild ("SubTitle").GetComponent<UnityEngine.UI.Text> ().text = lv;
            transform.FindChild ("PausePanel").FindChild ("SubTitle").GetComponent<UnityEngine.UI.Text> ().text = lv;
            transform.FindChild ("WinPanel").FindChild ("SubTitle").GetComponent<UnityEngine.UI.Text> ().text = lv;

            DistanceLabel.gameObject.transform.parent.gameObject.SetActive (false);

            GameObject losePanel = transform.FindChild ("LosePanel").gameObject;
            losePanel.transform.FindChild ("LabelBestDistance").gameObject.SetActive (false);
            losePanel.transform.FindChild ("LabelDistance").gameObject.SetActive (false);
            losePanel.transform.FindChild ("lblDistance").gameObject.SetActive (false);
            losePanel.transform.FindChild ("lblBest").gameObject.SetActive (false);

            // With four distance texts hidden, the lose panel is made 30 units shorter so it has
            // no empty space.
            Vector2 sizeDelta = losePanel.GetComponent<RectTransform> ().sizeDelta;
            losePanel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (sizeDelta.x, sizeDelta.y - 30f);
        }
        // The stored skateboard count only decides whether the button is shown for this run.
        skateBoardCount = PlayerPrefs.GetInt ("SURBOARD_COUNT", 0);
        SkateBoardButton.SetActive (skateBoardCount > 0);
        AdsController.LoadInterstitialAd ();
    }

	public void OnSkateBoardButton(){
		// The button is hidden after one use, so at most one skateboard can be used per run even
		// if more are stored.
		skateBoardCount--;
		SkateBoardButton.SetActive (false);
		PlayerPrefs.SetInt ("SURBOARD_COUNT", skateBoardCount);
		PlayerController.Instance.UseSkateBoard ();
	}

    void Update()
    {
        //Hack to add coin
        if (Input.GetKeyDown(KeyCode.F10))
        {
			PlayerPrefs.SetInt("TOTAL_COIN", PlayerPrefs.GetInt("TOTAL_COIN") + 500);
        }
        if (Input.GetKeyDown(KeyCode.F9))
        {
            PlayerPrefs.SetInt("SURBOARD_COUNT", PlayerPrefs.GetInt("SURBOARD_COUNT") + 10);
        }
		else if (Input.GetKeyDown(KeyCode.F5))
		{
            PlayerPrefs.SetInt("TOTAL_COIN", 0);
        }
		// Only distance mode shows the distance, rounded to a whole number.
		if (Level == 0) {
            DistanceLabel.text = Mathf.RoundToInt(distance).ToString();
        }
        if (loseClockStart > 0)
        {
            // Elapsed seconds of the lose countdown; five seconds end the run.
            float time = Time.timeSinceLevelLoad - loseClockStart;
            if (isStopClock)
            {
                // While held, the start moves to the current time every frame, so once released
                // the countdown starts again with the full five seconds.
                loseClockStart += time;
            }
            else if (time >= 5)
            {
                loseClockStart = 0;
                LoadMenuGame();
            }
            else
            {
                // For example, 2 seconds in, the clock image is filled to 0.4.
                Clock.fillAmount = time / 5;
            }
        }
    }

    void LoadMenuGame()
    {
        // Banks this run's coins into the stored total before leaving the game scene.
        int total = PlayerPrefs.GetInt("TOTAL_COIN") + GameUI.coinCount;
        PlayerPrefs.SetInt("TOTAL_COIN", total);
        SceneManager.LoadScene("GameMenu");
    }

    int GetCoinToContinue()
    {
        // First continue costs 500 coins, the second 1000, the third 1500.
        return 500 * (continueCount + 1);
    }

    public void AddCoinEffect()
    {
    }

    public void ShowTopPanel()
    {
        transform.FindChild("TopPanel").GetComponent<Animation>().Play("ShowTopPanel");
    }

    public void HideTopPanel()
    {
        transform.FindChild("TopPanel").GetComponent<Animation>().Play("HideTopPanel");
    }

	public void ShowItemPanel(string name,float time,System.EventHandler onFinished){
        ItemsPanel.SetActive(true);
		ItemsPanel.GetComponent<ItemPanel> ().SetStart (name, time, onFinished);
	}

	public void HideItemPanel(){
        ItemsPanel.SetActive(false); 
	}

    public void GameOver()
    {
        // A tutorial run skips the lose panel and banks its coins at once.
        if (GameManager.Instance.isTutorial)
        {
            LoadMenuGame();
            return;
        }
        GameObject topPanel = transform.FindChild("TopPanel").gameObject;
        GameObject losePanel = transform.FindChild("LosePanel").gameObject;
        CoinToContinue.text = GetCoinToContinue() + " coins";
        topPanel.GetComponent<Animation>().Play("HideTopPanel");
        losePanel.transform.FindChild("LabelCoin").GetComponent<UnityEngine.UI.Text>().text = GameUI.coinCount.ToString();
        if (Level == 0) {
            // Shows what the total will be once this run's coins are banked, but does not write
            // it; banking happens when the countdown runs out or on a failed continue.
            int total = PlayerPrefs.GetInt ("TOTAL_COIN") + GameUI.coinCount;
            int bestScore = Mathf.RoundToInt (PlayerPrefs.GetFloat ("BEST_DISTANCE", 0));
            losePanel.transform.FindChild ("LabelTotalCoin").GetComponent<UnityEngine.UI.Text> ().text = total.ToString ();
            losePanel.transform.FindChild ("LabelBestDistance").GetComponent<UnityEngine.UI.Text> ().text = bestScore.ToString ();
            losePanel.transform.FindChild ("LabelDistance").GetComponent<UnityEngine.UI.Text> ().text = Mathf.RoundToInt (distance).ToString ();
        } else {
            int total = PlayerPrefs.GetInt ("TOTAL_COIN");
            losePanel.transform.FindChild ("LabelTotalCoin").GetComponent<UnityEngine.UI.Text> ().text = total.ToString ();
        }

        SkateBoardButton.SetActive (false);
        // True starts the lose countdown.
        ShowGameOver (true);
    }

    void SubmitScore()
    {
        long score = (long)distance;
        SA_Singleton<GooglePlayManager>.instance.SubmitScoreById("YOUR_LEADERBOARD_ID", score);

        if (score > 0 && score <= 3000)
        {
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_1");
        }
        else if (score > 3000 && score <= 5000)
        {
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_1");
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_2");            
        }
        else if(score > 5000 && score <= 8000)
        {
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_1");
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_2");  
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_3");              
        }
        else if (score > 8000 && score <= 11000)
        {
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_1");
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_2");  
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_3"); 
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_4");              
        }
        else if (score > 11000)
        {
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_1");
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_2");  
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_3"); 
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_4");       
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(
                "YOUR_ACHIEVEMENT_ID_5");       
        }
    }

    public void ShowGameOver(bool isResetClock)
    {
        GameObject losePanel = transform.FindChild("LosePanel").gameObject;
        losePanel.GetComponent<Animation>().Play("ShowPanel");
        if (isResetClock)
        {
            // The countdown starts half a second later, after the panel has begun to appear;
            // ContinueButton cancels this pending call.
            Invoke("ShowGameOverClock",0.5f);
        }
    }

    void ShowGameOverClock()
    {
        loseClockStart = Time.timeSinceLevelLoad;
    }

    public void HideGameOver()
    {
        transform.FindChild("LosePanel").GetComponent<Animation>().Play("HidePanel");
    }

    public void ShowWinPanel()
    {
        // While the lose countdown runs, the win panel cannot open over the lose panel; the pause
        // panel does the same below.
        if (loseClockStart>0)
        {
            return;
        }
        GameObject topPanel = transform.FindChild("TopPanel").gameObject;
        GameObject winPanel = transform.FindChild("WinPanel").gameObject;
        CoinToContinue.text = GetCoinToContinue() + " coins";
        topPanel.GetComponent<Animation>().Play("HideTopPanel");
        winPanel.transform.FindChild("LabelCoin").GetComponent<UnityEngine.UI.Text>().text = GameUI.coinCount.ToString();
        if (Level == 0) {
            // In distance mode winning banks this run's coins right away; numbered levels only
            // show the stored total.
            int total = PlayerPrefs.GetInt ("TOTAL_COIN") + GameUI.coinCount;
            PlayerPrefs.SetInt ("TOTAL_COIN", total);
            winPanel.transform.FindChild ("LabelTotalCoin").GetComponent<UnityEngine.UI.Text> ().text = total.ToString ();
        } else {
            int total = PlayerPrefs.GetInt ("TOTAL_COIN");
            winPanel.transform.FindChild ("LabelTotalCoin").GetComponent<UnityEngine.UI.Text> ().text = total.ToString ();
        }
        winPanel.GetComponent<Animation>().Play("ShowPanel");
    }
    public void HideWinPanel()
    {
        transform.FindChild("WinPanel").GetComponent<Animation>().Play("HidePanel");
    }

    public void ShowPausePanel()
    {
        if (loseClockStart>0)
        {
            return;
        }
        transform.FindChild("PausePanel").GetComponent<Animation>().Play("ShowPanel");        
    }

    public void HidePausePanel()
    {
        transform.FindChild("PausePanel").GetComponent<Animation>().Play("HidePanel");        
        
    }

    public void ShowNeedCoinPanel()
    {
        transform.FindChild("NeedCoinPanel").GetComponent<Animation>().Play("ShowPanel");   
    }

    public void HideNeedCoinPanel()
    {
        transform.FindChild("NeedCoinPanel").GetComponent<Animation>().Play("HidePanel");
    }

    public void PauseButton()
    {
        HideTopPanel();
        ShowPausePanel();
        PlayerController.Instance.Pause();
    }

    public void ResumeButton()
    {      
        ShowTopPanel();
        HidePausePanel();
        PlayerController.Instance.Resume();

    }

    public void QuitButton()
    {
        coinCount = 0;
        // Leaving this way drops the run's coins without adding them to the total.
        AdsController.ShowInterstitialAd();
        SceneManager.LoadScene("MainMenu");
    }

    public void ResetButton()
    {
        coinCount = 0;
        AdsController.ShowInterstitialAd();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ContinueButton()
    {
        // A run that cannot continue banks its coins and restarts the scene instead of charging coins.
        if (!PlayerController.Instance.CanContinue())
        {
            PlayerPrefs.SetInt("TOTAL_COIN", PlayerPrefs.GetInt("TOTAL_COIN") + coinCount);
            coinCount = 0;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            return;   
        }
        // Example: with continueCount at 1 the price is 1000, so a stored total of 1200 pays for
        // it and 200 is saved.
        int total = PlayerPrefs.GetInt("TOTAL_COIN", 0);
        int coin = GetCoinToContinue();
        if (total >= coin)
        {
            // Clearing this, and the clock still pending, stops the countdown and lets the pause and
            // win panels show again.
            loseClockStart = 0;
            CancelInvoke("ShowGameOverClock");
            PlayerController.Instance.Continue();
            ShowTopPanel();
            HideGameOver();
            total -= coin;
            continueCount++;
            PlayerPrefs.SetInt("TOTAL_COIN", total);
            PlayerPrefs.Save();
        }
        else
        {
            // Without enough coins the countdown is held and the need-coin panel replaces the lose
            // panel.
            isStopClock = true;
            HideGameOver();
            ShowNeedCoinPanel();
        }
    }

    public void CloseNeedCoinPanel()
    {
        HideNeedCoinPanel();
        // False keeps the held countdown instead of scheduling a new one; clearing isStopClock
        // then lets it run its five seconds again.
        ShowGameOver(false);
        isStopClock = false;
    }

    public void HideStartPanel()
    {
        // Looked up again so the panel is found even if Start has not run yet.
        startPanel = transform.FindChild("StartPanel").gameObject;
        startPanel.SetActive(false);
    }

    public void ShowStartPanel()
    {
        startPanel.SetActive(true);
    }

    public void ShowCoin()
    {
        CoinLabel.text = coinCount.ToString();
    }

    public void NextLevel()
    {
        SceneManager.LoadScene("Level" + (Level + 1).ToString());
    }
}
