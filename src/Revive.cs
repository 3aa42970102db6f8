/*
 * A time-out panel that offers extra time. Enabling it logs an event and locks player input.
 * CoinAddTime spends 30 coins and FreeAddTime plays a rewarded ad; both reset Game's time slider
 * to a five-second countdown, close this panel and unlock input. Close ends the run instead by
 * closing Game and opening Lose.
 */
using DG.Tweening;
using DG.Tweening.Core;
using TJ.DevKit;
using TJ.Ads;
using TJ.GA;
using UnityEngine;

public class Revive : UISingleton<Revive>
{
    public GameObject ADBtn;

    protected override void OnEnable()
    {
        TJGsa.Event(new TJGsa.Param
        {
            id = "Overtime"
        });
        // isMoving true blocks swipes and isStart false stops Update reading input while the panel
        // is up.
        canvas.GetComponent<GameController>().playerController.isMoving = true;
        canvas.GetComponent<GameController>().playerController.isStart = false;
        // The ad button shows only when ads are enabled.
        ADBtn.SetActive(TJCfg.adOpen);
    }

    public void CoinAddTime()
    {
        // Below 30 coins, the player gets the NoCoin panel when ads are on, otherwise only a
        // toast.
        if(GameController.Coins < 30)
        {
            if (TJCfg.adOpen)
            {
                canvas.GetComponent<GameController>().ShowNoCoin(transform);
            }
            else
            {
                TJSDKBase.Instance.ShowToast("金币不足");
            }
            return;
        }
        GameController.Coins -= 30;
        Game.instance.hasRevive = true;
        // Killing the running tween first stops it fighting the new value. 5/15 ≈ 0.333 then
        // drains to 0 over 5 seconds.
        Game.instance.timeSlider.DOKill();
        Game.instance.timeSlider.value = 5 / 15f;
        Game.instance.timeSlider.DOValue(0, 5);
        UIManager.instance.Close<Revive>();
        // Undoes the input lock set in OnEnable.
        canvas.GetComponent<GameController>().playerController.isMoving = false;
        canvas.GetComponent<GameController>().playerController.isStart = true;
        TJGsa.Event(new TJGsa.Param
        {
            id = "Gold_Time"
        });
    }

    public void FreeAddTime()
    {
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            // Same steps as CoinAddTime, run only when the ad reports its reward.
            Game.instance.hasRevive = true;
            Game.instance.timeSlider.DOKill();
            Game.instance.timeSlider.value = 5 / 15f;
            Game.instance.timeSlider.DOValue(0, 5);
            UIManager.instance.Close<Revive>();
            canvas.GetComponent<GameController>().playerController.isMoving = false;
            canvas.GetComponent<GameController>().playerController.isStart = true;
            TJGsa.Event(new TJGsa.Param
            {
                id = "AD_Time"
            });
        });
        param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
        {
            TJSDKBase.Instance.ShowToast("暂无广告");
        });
        param.extraAd = false;
        TJAds.ShowReward(param);
    }

    public void Close()
    {
        UIManager.instance.Close<Revive>();
        UIManager.instance.Close<Game>();
        UIManager.instance.Open<Lose>();
    }
	
	public void Restart()
	{
		TJGsa.Event(new TJGsa.Param
		{
			id = "Time_Replay"
		});
	}
}
