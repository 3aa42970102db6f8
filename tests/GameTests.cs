/*
 * Tests that replay a player's taps, swipes, waits and keys against a scene, then check what is on
 * screen, the coins, the level and the saved PlayerPrefs. Each test gets its own temp PlayerPrefs
 * file through an environment variable and sends console output to a StringWriter, so printed
 * toasts, sounds and ads can be counted. NewScene clears engine state and three GameController
 * statics before it builds a scene, which lets a test relaunch on the same saved data. Parallel
 * runs are turned off because tests share Console.Out, environment variables and statics.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test drives the host's scene with the commands a player types, on a fresh scene, a fresh
/// PlayerPrefs file and reset statics.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts on its own empty file.
    /// </summary>
    readonly string prefsFile = Path.GetTempFileName();
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Captured before the redirect so Dispose can restore the real console.
    /// </summary>
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// Tests that simulate a relaunch replace this, and Run always drives the latest scene.
    /// </summary>
    Scene scene;

    public GameTests()
    {
        // Set before any scene exists; the prefs-file assertions show that saves land in this
        // file.
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
        Ads(true);
        // Redirected before the scene is built, so anything printed at launch is counted too.
        Console.SetOut(output);
        scene = NewScene();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }

    // A new launch on the same PlayerPrefs file.
    Scene NewScene()
    {
        // Statics outlive a Scene, so each launch clears them first.
        Engine.Reset();
        // Without this, counts such as gameTimes would carry over from earlier tests and shift
        // when the every-third-screen interstitial fires.
        GameController.gameTimes = GameController.openRedeem = GameController.openSign = 0;
        return new Scene();
    }

    /// <summary>
    /// Commands run in order, each finishing before the next, so a "wait" advances time between the
    /// steps around it.
    /// </summary>
    void Run(params string[] commands)
    {
        foreach (string command in commands)
            scene.Run(command);
    }

    static void Ads(bool on)
    {
        // Passing null removes the variable, so ads are on when AD_OPEN is absent and off when it
        // is "0".
        Environment.SetEnvironmentVariable("AD_OPEN", on ? null : "0");
    }

    int Count(string text)
    {
        // Counts every match in all output since the test began, with the text escaped so it is
        // matched literally.
        return Regex.Matches(output.ToString(), Regex.Escape(text)).Count;
    }

    void FinishLevel1()
    {
        // These three swipes paint level 1's row to "#ooooo#" and open the finish screen.
        Run("swipe right", "swipe down", "swipe left");
    }

    void ReplayLevel1()
    {
        // After a finish LEVEL is saved as 1, so resetting it to 0 makes Next load level 1 again.
        PlayerPrefs.SetInt("LEVEL", 0);
        Run("tap Finish.Next");
    }

    void TimeOutToLose()
    {
        // 16.1 s runs past the full countdown, which opens Revive, and closing Revive opens Lose.
        Run("wait 16.1", "tap Revive.Close");
    }

    [Fact]
    public void LaunchShowsTitleWithLevel1AndTheBoard()
    {
        string shown = scene.Show();
        Assert.Contains("on screen: Title" + Environment.NewLine + "  Title: Level 1", shown);
        Assert.Contains("coins: 0", shown);
        Assert.Contains("#@.*..#", shown);
    }

    [Fact]
    public void PlayPaintsLevel1ToTheFinish()
    {
        Run("tap Title.Play", "wait 1");
        Assert.True(scene.OnScreen(scene.game.gameObject));
        // After 1 s of a 15 s bar the value is about 1 - 1/15 ≈ 0.933, inside the range.
        Assert.InRange(scene.game.timeSlider.value, 0.9f, 0.96f);
        Run("key space");
        Assert.Equal("8", scene.game.timeText.text);
        FinishLevel1();
        Assert.True(scene.OnScreen(scene.finish.gameObject));
        Assert.Contains("#ooooo#", scene.Show());
        // Prefs are written one entry per line as name, type and value separated by tabs.
        Assert.Contains("LEVEL\tint\t1", File.ReadAllText(prefsFile));
    }

    [Fact]
    public void DiamondPaysFiveToTenCoinsOnceItsFadeEnds()
    {
        Run("tap Title.Play", "swipe right");
        Assert.Equal(0, GameController.Coins);
        // No coins until the 0.5 s wait ends, then one payout of 5 to 10 and one coin sound.
        Run("wait 0.5");
        Assert.InRange(GameController.Coins, 5, 10);
        Assert.Equal(1, Count("sound: Coin"));
        Assert.Contains("#oooo@#", scene.Show());
    }

    [Fact]
    public void FinishNextHomeAndFreeCoin()
    {
        Run("tap Title.Play");
        FinishLevel1();
        int coins = GameController.Coins;
        Run("tap Finish.FreeCoin");
        Assert.Equal(coins + 100, GameController.Coins);
        // With ads off, FreeCoin adds nothing and shows a toast instead.
        Ads(false);
        Run("tap Finish.FreeCoin");
        Assert.Equal(coins + 100, GameController.Coins);
        Assert.Contains("toast: 暂无广告", output.ToString());
        Ads(true);
        Run("tap Finish.Next");
        // Next shows level 2, and five swipes finish it before Home shows the menu with "3".
        Assert.Contains("#@....#" + Environment.NewLine + "#####.#" + Environment.NewLine + "#.....#", scene.Show());
        Run("swipe right", "swipe down", "swipe left", "swipe down", "swipe right", "tap Finish.Home");
        Assert.True(scene.OnScreen(scene.gameController.menuLevelText.gameObject));
        Assert.False(scene.OnScreen(scene.finish.gameObject));
        Assert.Equal("3", scene.gameController.menuLevelText.text);
    }

    [Fact]
    public void TimeOutOpensReviveWhoseButtonsAddTimeOrLose()
    {
        Run("tap Title.Play", "wait 16.1");
        Assert.True(scene.OnScreen(scene.revive.gameObject));
        // With 0 coins, Revive.Coin opens NoCoin, and its Get grants 100.
        Run("tap Revive.Coin", "tap NoCoin.Get");
        Assert.Equal(100, GameController.Coins);
        Run("tap Revive.Close");
        Assert.True(scene.OnScreen(scene.lose.gameObject));
        // The second revive costs 30 (100 → 70) and gives a 5 s bar, so 5.1 s later Lose opens.
        Run("tap Lose.Again", "wait 16.1", "tap Revive.Coin");
        Assert.Equal(70, GameController.Coins);
        Assert.True(scene.OnScreen(scene.game.gameObject));
        Assert.False(scene.OnScreen(scene.revive.gameObject));
        Assert.Equal("5", scene.game.timeText.text);
        Run("wait 5.1");
        Assert.True(scene.OnScreen(scene.lose.gameObject));
    }

    [Fact]
    public void LoseAgainAndSkip()
    {
        Run("tap Title.Play", "swipe right");
        TimeOutToLose();
        Ads(false);
        // With ads off and too few coins, Skip only shows a toast.
        Run("tap Lose.Skip");
        Assert.Contains("toast: 金币不足", output.ToString());
        Ads(true);
        int coins = GameController.Coins;
        // With ads on, Skip opens NoCoin, so coins go up 100 and Again keeps LEVEL at 0.
        Run("tap Lose.Skip");
        Run("tap NoCoin.Get", "tap Lose.Again");
        Assert.Equal(coins + 100, GameController.Coins);
        Assert.Equal(0, GameController.LEVEL);
        Assert.Contains("#@.*..#", scene.Show());
        TimeOutToLose();
        // This Skip spends the 100 again, bringing coins back to the start, and advances LEVEL to
        // 1.
        Run("tap Lose.Skip");
        Assert.Equal(1, GameController.LEVEL);
        Assert.Equal(coins, GameController.Coins);
        Assert.True(scene.OnScreen(scene.game.gameObject));
        Assert.Contains("#@....#", scene.Show());
    }

    [Fact]
    public void PauseStopsTheCountdownRestartAndHome()
    {
        Run("tap Title.Play", "tap Game.Pause", "wait 0.2", "tap Pause.Resume", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        // Each pause is followed by 0.6 s before reading or tapping; the slider must not move
        // while paused.
        Run("tap Game.Pause", "wait 0.6");
        float value = scene.game.timeSlider.value;
        Run("wait 2");
        Assert.Equal(value, scene.game.timeSlider.value);
        Run("tap Pause.Resume", "wait 1");
        Assert.True(scene.game.timeSlider.value < value - 0.05f);
        Run("swipe right", "tap Game.Pause", "wait 0.6", "tap Pause.Restart");
        Assert.Contains("#@.*..#", scene.Show());
        // Restart redraws the board and refills the bar.
        Assert.True(scene.game.timeSlider.value > 0.95f);
        Run("tap Game.Pause", "wait 0.6", "tap Pause.Home");
        Assert.Contains("on screen: Title", scene.Show());
        Assert.False(scene.OnScreen(scene.game.gameObject));
    }

    [Fact]
    public void SoundSwitchIsKeptAcrossLaunches()
    {
        Run("tap Title.Sound");
        Assert.False(scene.gameController.soundOn.activeSelf);
        Assert.True(scene.gameController.soundOff.activeSelf);
        // Relaunching on the same prefs file keeps the sound-off switch.
        scene = NewScene();
        Assert.True(scene.gameController.soundOff.activeSelf);
        Run("tap Title.Sound");
        Assert.True(scene.gameController.soundOn.activeSelf);
    }

    [Fact]
    public void SignInPaysByDayOncePerDay()
    {
        // The first Double pays 100, and a second Get on the same day pays nothing.
        Run("tap Title.Sign", "tap Sign.Double");
        Assert.Equal(100, GameController.Coins);
        Run("tap Sign.Get");
        Assert.Equal(100, GameController.Coins);
        // lastSignTime is stored as ticks, while other timestamps here use DateTime.ToString.
        string yesterday = DateTime.Now.AddDays(-1).Ticks.ToString();
        PlayerPrefs.SetInt("SignDay", 6);
        PlayerPrefs.SetString("lastSignTime", yesterday);
        // With SignDay 6 and a sign-in yesterday, Get pays 400 (100 → 500), and the next such day
        // pays 50.
        Run("tap Sign.Close", "wait 0.3", "tap Title.Sign", "tap Sign.Get");
        Assert.Equal(500, GameController.Coins);
        PlayerPrefs.SetString("lastSignTime", yesterday);
        Run("tap Sign.Close", "wait 0.3", "tap Title.Sign", "tap Sign.Get");
        Assert.Equal(550, GameController.Coins);
    }

    [Fact]
    public void OnlineGiftsPayOnceAndClearAfterADay()
    {
        // Saved before the relaunch so the new scene loads it; one Get then pays 190.
        PlayerPrefs.SetFloat("Value", 0.7f);
        PlayerPrefs.Save();
        scene = NewScene();
        Run("tap Title.Online", "tap Online.Get");
        Assert.Equal(190, GameController.Coins);
        Run("tap Online.Get");
        Assert.Equal(190, GameController.Coins);
        Assert.Contains("toast: 暂无可领取的奖励", output.ToString());
        // A login two days back makes the next launch clear Gift_1 and empty the online bar.
        PlayerPrefs.SetString("LoginTime", DateTime.Now.AddDays(-2).ToString());
        PlayerPrefs.Save();
        scene = NewScene();
        Assert.False(PlayerPrefs.HasKey("Gift_1"));
        Assert.True(scene.online.timeSlider.value < 0.01f);
    }

    [Fact]
    public void RedeemCodes()
    {
        // An empty code shows a toast. Each code type pays only once: A pays 100 and B pays 300.
        Run("tap Title.Redeem", "tap Redeem.Confirm");
        Assert.Contains("toast: 兑换码不能为空", output.ToString());
        Run("type ALXJM000001", "tap Redeem.Confirm", "type ALXJM000002", "tap Redeem.Confirm");
        Assert.Equal(200, GameController.Coins);
        Assert.Contains("toast: 已经使用过该类型的兑换码", output.ToString());
        Run("type BLXJM123456", "tap Redeem.Confirm");
        Assert.Equal(500, GameController.Coins);
        // A wrong prefix, a code one digit short and a non-digit tail are each rejected, so there
        // are 3 toasts and no coins.
        Run("type CLXJM123456", "tap Redeem.Confirm", "type BLXJM12345", "tap Redeem.Confirm", "type ALXJM00000x", "tap Redeem.Confirm");
        Assert.Equal(3, Count("toast: 请输入正确的兑换码"));
        Assert.Equal(500, GameController.Coins);
    }

    [Fact]
    public void RatePromptOnFinishPaysOnceAndWaitsFiveMinutes()
    {
        Run("tap Title.Play");
        FinishLevel1();
        Assert.True(scene.OnScreen(scene.rate.gameObject));
        // A second finish within 5 minutes of closing gets no rate prompt.
        Run("tap Rate.Close", "wait 0.3");
        ReplayLevel1();
        FinishLevel1();
        Assert.False(scene.OnScreen(scene.rate.gameObject));
        PlayerPrefs.SetString("Rate", DateTime.Now.AddMinutes(-6).ToString());
        ReplayLevel1();
        FinishLevel1();
        int coins = GameController.Coins;
        // Confirm pays 200 and opens the store page. After that the prompt stays hidden even past
        // the cooldown.
        Run("tap Rate.Confirm", "wait 0.3");
        Assert.Equal(coins + 200, GameController.Coins);
        Assert.Contains("store: the rate page on GooglePlay", output.ToString());
        PlayerPrefs.SetString("Rate", DateTime.Now.AddMinutes(-6).ToString());
        ReplayLevel1();
        FinishLevel1();
        Assert.False(scene.OnScreen(scene.rate.gameObject));
    }

    [Fact]
    public void TrialSkinIsWornAndExpiresWhenLoseOpens()
    {
        Run("tap Title.Play");
        FinishLevel1();
        Run("tap TrySkin.Try", "tap Finish.Next");
        Transform skins = scene.player.skinRoot.transform;
        Assert.True(skins.GetChild(1).gameObject.activeSelf);
        Assert.False(skins.GetChild(0).gameObject.activeSelf);
        // Backdating the trial by 6 minutes makes opening Lose switch back to skin 0.
        PlayerPrefs.SetString("TrySkin_1", DateTime.Now.AddMinutes(-6).ToString());
        TimeOutToLose();
        Assert.True(skins.GetChild(0).gameObject.activeSelf);
        Assert.False(skins.GetChild(1).gameObject.activeSelf);
        Assert.Equal(0, GameController.CurrentSkin);
    }

    [Fact]
    public void EveryThirdEndScreenShowsAnInterstitialAndTheBannerComesBack()
    {
        // Two finishes and one loss make three end screens; the interstitial appears only after
        // 0.5 s, and gameTimes returns to 0.
        Run("tap Title.Play");
        FinishLevel1();
        ReplayLevel1();
        FinishLevel1();
        ReplayLevel1();
        TimeOutToLose();
        Assert.Equal(0, Count("ad: interstitial"));
        Run("wait 0.5");
        Assert.Equal(1, Count("ad: interstitial"));
        Assert.Equal(0, GameController.gameTimes);
        Assert.Equal(1, Count("ad: banner at"));
        // The banner is printed once more after 60 s.
        Run("wait 60");
        Assert.Equal(2, Count("ad: banner at"));
    }

    [Fact]
    public void PastTheLastLevelThe21stIsBuilt()
    {
        // A LEVEL beyond the last level still builds a board, and its rows starting with "#" are
        // counted.
        PlayerPrefs.SetInt("LEVEL", 25);
        PlayerPrefs.Save();
        scene = NewScene();
        Assert.Equal(15, scene.Show().Split(Environment.NewLine).Count(line => line.StartsWith("#")));
    }

    [Fact]
    public void EscapeQuitsAndWritesPlayerPrefs()
    {
        // Set without Save; escape must write it to the file while quitting.
        PlayerPrefs.SetInt("COINS", 42);
        Run("key escape");
        Assert.True(Engine.quitting);
        Assert.Contains("COINS\tint\t42", File.ReadAllText(prefsFile));
    }

    [Fact]
    public void TimeUsedCountsTheReviveBar()
    {
        // totalTime builds up across rounds, so about 8 s is counted before Home.
        Run("tap Title.Play", "wait 8", "tap Game.Pause", "wait 0.6", "tap Pause.Home");
        Assert.InRange(GameController.totalTime, 7.5f, 8.5f);
        // 30 coins pays for exactly one revive.
        PlayerPrefs.SetInt("COINS", 30);
        Run("tap Title.Play", "wait 16.1", "tap Revive.Coin", "wait 2", "tap Game.Pause", "wait 0.6", "tap Pause.Home");
        // 15 s of the first bar and 2.5 s of the eased 5 s revive bar.
        Assert.InRange(GameController.totalTime, 18.5f, 19f);
    }

    [Fact]
    public void CooldownsBeforeWithinAndAfterTheirPeriod()
    {
        // CdOver takes minutes and CdSecondOver takes seconds. A missing key counts as over,
        // SetTimer starts the period, and an expired check removes the key.
        AdsTimeManager timers = AdsTimeManager.instance;
        Assert.True(timers.CdOver("Rate", 5));
        Assert.True(timers.CdSecondOver("Gift", 30));
        timers.SetTimer("Rate");
        timers.SetTimer("Gift");
        Assert.False(timers.CdOver("Rate", 5));
        Assert.False(timers.CdSecondOver("Gift", 30));
        PlayerPrefs.SetString("Rate", DateTime.Now.AddMinutes(-6).ToString());
        PlayerPrefs.SetString("Gift", DateTime.Now.AddSeconds(-31).ToString());
        Assert.True(timers.CdOver("Rate", 5));
        Assert.True(timers.CdSecondOver("Gift", 30));
        Assert.False(PlayerPrefs.HasKey("Rate") || PlayerPrefs.HasKey("Gift"));
    }
}
