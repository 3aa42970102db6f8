using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Offers skin 1 for five minutes for a rewarded ad. Finish.CheckTrySkin and Lose.CheckTrySkin end
/// the trial.
/// </summary>
public class TrySkin : MonoBehaviour
{
    public PlayerController playerController;

    public void ShowTry()
    {
        gameObject.SetActive(true);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, .2f);
    }

    public void TryBtnClick()
    {
        TJAds.Param param = new TJAds.Param();
        // The skin is worn only in the reward callback; the trial starts now.
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            GameController.CurrentSkin = 1;
            PlayerPrefs.SetString("TrySkin_1", DateTime.Now.ToString());
            for (int i = 0; i < playerController.skinRoot.transform.childCount; i++)
            {
                playerController.skinRoot.transform.GetChild(i).gameObject.SetActive(i == GameController.CurrentSkin);
            }
            Close();
        });
        param.cbi.Add(TJ.DevKit.EventType.没有广告, () => { TJSDKBase.Instance.ShowToast("暂无广告"); });
        TJAds.ShowReward(param);
    }

    public void Close()
    {
        gameObject.GetComponent<CanvasGroup>().DOFade(0, .2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
