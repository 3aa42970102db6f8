/*
 * Drives the level-complete panel. On enable it shows the run's coin and time totals and stops the
 * player. It may also show a trial-skin offer, an interstitial or a rating prompt, each with its
 * own cooldown or counter. Its buttons go through the GameController on the panel's canvas to go
 * home or start the next level, and FreeCoin grants 100 coins through a rewarded ad.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Finish : UISingleton<Finish>
{
    public Text totalCoin;
    public Text totalTime;

    public GameObject trySkinPanel;

    public GameObject rate;

    public GameObject coinEffect;

    public GameObject ADBtn;

    public void ShowTry()
    {
        if (PlayerPrefs.HasKey("PushTry"))
        {
            // The trial offer stays hidden for five minutes after it last opened, and the
            // timestamp is written only when the offer actually opens.
            if ((DateTime.Now - Convert.ToDateTime(PlayerPrefs.GetString("PushTry"))).TotalMinutes < 5)
            {
                return;
            }
        }

        trySkinPanel.GetComponent<TrySkin>().ShowTry();
        PlayerPrefs.SetString("PushTry", DateTime.Now.ToString());
    }

    public void BackToMain()
    {
        canvas.GetComponent<GameController>().EndToHome();
    }

    protected override void OnEnable()
    {
        totalCoin.text = GameController.totalCoin.ToString();
        totalTime.text = (int) GameController.totalTime + "  S";

        ADBtn.SetActive(TJCfg.adOpen);
        if (TJCfg.adOpen)
        {
            ShowTry();
        }

        canvas.GetComponent<GameController>().playerController.isMoving = true;
        canvas.GetComponent<GameController>().playerController.isStart = false;
        // gameTimes is shared with Lose, so every third result screen of either kind schedules an
        // interstitial half a second later, and ShowNormal resets the count.
        GameController.gameTimes++;
        if (GameController.gameTimes >= 3)
        {
            Invoke("ShowNormal", 0.5f);
        }

        // CdOver deletes an expired timer, so SetTimer starts a new five-minute window each time
        // the prompt is shown.
        if (AdsTimeManager.instance.CdOver("Rate", 5))
        {
            rate.GetComponent<Rate>().ShowRate();
            AdsTimeManager.instance.SetTimer("Rate");
        }
    }

    public void ShowNormal()
    {
        TJAds.ShowNormal(new TJAds.Param());
        GameController.gameTimes = 0;
    }

    public void NextLevel()
    {
        canvas.GetComponent<GameController>().SpawnNextLevel();
    }

    public void FreeCoin()
    {
        TJAds.Param param = new TJAds.Param();

        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            GameController.Coins += 100;
            TJSDKBase.Instance.ShowToast("恭喜获得100金币");
            coinEffect.GetComponent<CoinEffect>().PlayEffect();
        });

        param.cbi.Add(TJ.DevKit.EventType.没有广告, () => { TJSDKBase.Instance.ShowToast("暂无广告"); });

        TJAds.ShowReward(param);
    }

    public void CheckTrySkin()
    {
        if (PlayerPrefs.HasKey("TrySkin_1"))
        {
            // A trial skin expires after five minutes. Skin 0 is then stored, and only child 0 of
            // skinRoot is left active.
            if ((DateTime.Now - Convert.ToDateTime(PlayerPrefs.GetString("TrySkin_1"))).TotalMinutes >= 5)
            {
                //到期时间
                GameController.CurrentSkin = 0;
                PlayerPrefs.DeleteKey("TrySkin_1");
                //换皮肤
                for (int i = 0; i < canvas.GetComponent<GameController>().playerController.skinRoot.transform.childCount;
                    i++)
                {
                    if (i == GameController.CurrentSkin)
                    {
                        canvas.GetComponent<GameController>().playerController.skinRoot.transform.GetChild(i)
                            .gameObject
                            .SetActive(true);
                    }
                    else
                    {
                        canvas.GetComponent<GameController>().playerController.skinRoot.transform.GetChild(i)
                            .gameObject
                            .SetActive(false);
                    }
                }
            }
        }
    }
}
