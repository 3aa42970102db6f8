/*
 * Controls the game's flow. It saves the level index, current skin and coin count in PlayerPrefs,
 * and moves between menu, game, finish and home by opening and closing UIManager panels while
 * resetting the player, level and background. LevelManager calls SetLevelComplete after advancing
 * LEVEL, and Finish and Lose call SpawnNextLevel, SetGame and EndToHome. Start begins a coroutine
 * that refreshes the banner every minute. Interstitials follow counters: every second sound
 * toggle, and every return home after an odd number of completed levels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    [Header(" Managers ")]
    public PlayerController playerController;
    public LevelManager levelManager;
    public BackgroundManager backgroundManager;     // 如果想让每个关卡背景不同，可以修改这个脚本

    /// <summary>
    /// Zero-based level index; the labels add one.
    /// </summary>
    public static int LEVEL
    {
        get { return PlayerPrefs.GetInt("LEVEL"); }
        set { PlayerPrefs.SetInt("LEVEL", value); }
    }

    [Header(" Level ")]
    [Header(" Texts ")]
    public Text menuLevelText;
    public Text gameLevelText;
    public Text endLevelText;

    [Header(" Particles ")]
    public ParticleSystem[] levelCompleteParticles;

    public GameObject soundOn;
    public GameObject soundOff;

    public Image endBGImage;

    /// <summary>
    /// Static totals that Game writes on disable and Finish reads on enable.
    /// </summary>
    public static float totalTime;
    public static int totalCoin;

    int gameCount;
    /// <summary>
    /// gameTimes is shared by Finish and Lose to space out interstitials, while gameCount counts
    /// the levels completed in this session.
    /// </summary>
    public static int gameTimes;

    public static int openRedeem;

    public static int openSign;

    public GameObject noCoinPanel;

    public void ShowNoCoin(Transform trans)
    {
        // With ads off the player gets only a toast; otherwise the no-coin panel is created as a
        // child of trans.
        if (!TJCfg.adOpen)
        {
            TJSDKBase.Instance.ShowToast("金币不足");
            return;
        }

        Instantiate(noCoinPanel, trans);
    }


    void Start()
    {
        Application.targetFrameRate = 60;

        if (SoundManger.Instance.volume == 1)
        {
            soundOn.SetActive(true);
            soundOff.SetActive(false);
        }
        else
        {
            soundOn.SetActive(false);
            soundOff.SetActive(true);
        }

        SetMenu();
        playerController.SetRandomPlayerColor();
        StartCoroutine(ShowBanner());
    }

    /// <summary>
    /// 是否拥有广告（true有广告     false全部去除广告）
    /// </summary>
    public static bool HasAD
    {
        get { return false; }
    }

    //当前皮肤
    public static int CurrentSkin
    {
        get { return PlayerPrefs.GetInt("CurrentSkin", 0); }
        set { PlayerPrefs.SetInt("CurrentSkin", value); }
    }

    /// <summary>
    /// 金币
    /// </summary>
    private static int COINS = 0;

    System.Collections.IEnumerator ShowBanner()
    {
        while (true)
        {
            // The loop runs for the object's lifetime: every 60 real-time seconds, regardless of
            // Time.timeScale, the banner is removed and shown again.
            TJAds.RemoveBanner();
            TJAds.ShowBanner(new TJAds.Param()
            {
                place = TJAds.Place.首页banner
            });
            Debug.Log("一次");
            yield return new WaitForSecondsRealtime(60);
        }
    }

    public static int Coins
    {
        get
        {
            // The getter reads PlayerPrefs on every access, so COINS only holds the last value
            // read or written.
            COINS = PlayerPrefs.GetInt("COINS", 0);
            return COINS;
        }
        set
        {
            COINS = value;
            PlayerPrefs.SetInt("COINS", COINS);
            PlayerPrefs.Save();
            Debug.Log("coins  "+Coins);
            // The setter saves at once and updates CoinData's label, so CoinData.instance must
            // exist before any coin change.
            CoinData.instance.coinText.text = Coins.ToString();
        }
    }

    public int soundCount;
    public void SoundSwitch()
    {
        TJGsa.Param pram = new TJGsa.Param();
        if (SoundManger.Instance.volume == 1)
        {
            SoundManger.Instance.closeSound();
            soundOn.SetActive(false);
            soundOff.SetActive(true);
            pram.id = "SoundOff";
        }
        else
        {
            SoundManger.Instance.openSound();
            soundOn.SetActive(true);
            soundOff.SetActive(false);
            pram.id = "SoundOn";
        }

        soundCount++;
        // An interstitial shows on every second toggle, counted since start.
        if (soundCount % 2 == 0)
        {
            TJAds.ShowNormal(new TJAds.Param());
        }

        TJGsa.Event(pram);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TJApp.Quit();
        }
    }

    public void SetMenu()
    {
        playerController.isMoving = true;
        playerController.isStart = false;
        menuLevelText.text = (LEVEL + 1).ToString();
    }

    public void SetGame()
    {
        Debug.Log("关卡" + (LEVEL + 1) + "开始");
        TJGsa.LevelStart(new TJGsa.Param() {id = "level" + (LEVEL + 1)});
        UIManager.instance.Open<Game>();
        UIManager.instance.Close<Title>();
        UIManager.instance.Close<Lose>();
        playerController.isMoving = false;
        playerController.isStart = true;
        gameLevelText.text = "关卡 " + (LEVEL + 1);
        SoundManger.Instance.PlaySound("Button");
    }

    public void SetLevelComplete()
    {
        // This is called after LEVEL has been incremented, so LEVEL here is the one-based number
        // of the level just finished. Completing the level labelled 3 moves LEVEL from 2 to 3 and
        // logs 3.
        Debug.Log("关卡" + LEVEL + "完成");
        TJGsa.LevelFinish(new TJGsa.Param() {id = "level" + LEVEL});
        UIManager.instance.Close<Game>();
        UIManager.instance.Open<Finish>();
        endLevelText.text = LEVEL.ToString();
        endBGImage.color = playerController.playerMeshRenderer.material.color;

        for (int i = 0; i < levelCompleteParticles.Length; i++)
            levelCompleteParticles[i].Play();

        gameCount++;
    }

    public void SpawnNextLevel()
    {
        playerController.SetRandomPlayerColor();
        // Stops the completion bounce tween on the player before the next level begins.
        playerController.gameObject.transform.DOKill();
        UIManager.instance.Close<Finish>();
        UIManager.instance.Close<Game>();
        // SetGame reopens Game after it was closed, which restarts the countdown through
        // Game.OnEnable.
        SetGame();
        levelManager.SpawnNextLevel();
        backgroundManager.SetRandomBackground();
        playerController.trailRenderer.Clear();
    }

    public void EndToHome()
    {
        TJGsa.Event(new TJGsa.Param(){id = "BackHome"});
        UIManager.instance.Close<Finish>();
        UIManager.instance.Close<Lose>();
        UIManager.instance.Close<Game>();
        UIManager.instance.Open<Title>();
        playerController.SetRandomPlayerColor();
        levelManager.SpawnNextLevel();
        backgroundManager.SetRandomBackground();
        SetMenu();
        // gameCount grows only when a level is completed, so the ad shows after 1, 3, 5 and so on
        // completed levels.
        if (gameCount % 2 == 1)
        {
            TJAds.ShowNormal(new TJAds.Param());
        }
    }
}
