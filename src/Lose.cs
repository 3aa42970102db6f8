/*
 * Drives the lose panel. On enable it expires a finished trial skin, shows the ad buttons only
 * when TJCfg.adOpen is set, stops the player and adds to the shared interstitial counter. Its
 * buttons replay the level, skip it for 100 coins, or earn 100 coins through a rewarded ad. Each
 * goes through the GameController on the panel's canvas.
 */
using System;
using UnityEngine;

public class Lose : UISingleton<Lose>
{
        public GameObject coinEffect;
        
        public GameObject ADBtn;

        public GameObject adJump;
        
        protected override void OnEnable()
        {
                CheckTrySkin();
                ADBtn.SetActive(TJCfg.adOpen);
                adJump.SetActive(TJCfg.adOpen);
                canvas.GetComponent<GameController>().playerController.isMoving = true;
                canvas.GetComponent<GameController>().playerController.isStart = false;
                GameController.gameTimes++;
                // This counter is shared with Finish: the third result screen of either kind
                // schedules an interstitial after 0.5 s, and ShowNormal sets the count back to 0.
                if (GameController.gameTimes >= 3)
                {
                        Invoke("ShowNormal", 0.5f);
                }
        }

        public void ShowNormal()
        {
                TJAds.ShowNormal(new TJAds.Param());
                GameController.gameTimes = 0;
        }

        public void FreeCoin()
        {
                TJAds.Param param=new TJAds.Param();
                
                // Coins are added only from the reward callback; the other callback only shows a
                // toast.
                param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
                {
                        GameController.Coins += 100;
                        TJSDKBase.Instance.ShowToast("恭喜获得100金币");
                        coinEffect.GetComponent<CoinEffect>().PlayEffect();
                });
                
                param.cbi.Add(TJ.DevKit.EventType.没有广告, () => 
                {
                        TJSDKBase.Instance.ShowToast("暂无广告");
                });
                
                TJAds.ShowReward(param);
        }
        
        public void JumpLevel()
        {
                // With fewer than 100 coins, the no-coin panel opens as a child of this panel and
                // no level is skipped.
                if (GameController.Coins < 100)
                {
                        canvas.GetComponent<GameController>().ShowNoCoin(transform);
                        TJGsa.Event(new TJGsa.Param() {id = "Gold_Skip"});
                        return;
                }

                GameController.Coins -= 100;

                // LEVEL must rise before SetGame and SpawnNextLevel, which read it for the labels
                // and for the texture to build. SetGame also closes this panel.
                GameController.LEVEL++;

                canvas.GetComponent<GameController>().SetGame();
                
                canvas.GetComponent<GameController>().levelManager.SpawnNextLevel();
                TJGsa.Event(new TJGsa.Param() {id = "AD_Skip"});
        }

        public void PlayAgain()
        {
                // SpawnNextLevel rebuilds from the unchanged LEVEL, so the same level starts over
                // with a fresh countdown.
                canvas.GetComponent<GameController>().SetGame();
                
                canvas.GetComponent<GameController>().levelManager.SpawnNextLevel();
        }
        
        public void CheckTrySkin()
        {
                if (PlayerPrefs.HasKey("TrySkin_1"))
                {
                        // The expiry rule matches Finish: after five minutes, skin 0 is stored and
                        // only child 0 of skinRoot stays active.
                        if ((DateTime.Now - Convert.ToDateTime(PlayerPrefs.GetString("TrySkin_1"))).TotalMinutes >= 5)
                        {
                                //到期时间
                                GameController.CurrentSkin = 0;
                                PlayerPrefs.DeleteKey("TrySkin_1");
                                //换皮肤
                                for (int i = 0;
                                     i < canvas.GetComponent<GameController>().playerController.skinRoot.transform.childCount;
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
