/*
 * A coins-for-an-ad panel. It fades in each time it is enabled. GetCoin plays a rewarded ad that
 * grants 100 coins, or shows a toast when no ad is available. Close fades it out and then destroys
 * the object rather than hiding it.
 */
using DG.Tweening;
using DG.Tweening.Core;
using TJ.DevKit;
using TJ.Ads;
using UnityEngine;
using UnityEngine.UI;

public class NoCoin : MonoBehaviour
{
    public void OnEnable()
    {
        gameObject.GetComponent<CanvasGroup>().DOFade(1, .5f);
    }

    public void GetCoin()
    {
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            GameController.Coins += 100;
            TJSDKBase.Instance.ShowToast("恭喜获得100金币");
        });
        param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
        {
            TJSDKBase.Instance.ShowToast("暂无广告");
        });
        TJAds.ShowReward(param);
    }

    public void Close()
    {
        // Because the object is destroyed after the fade, this panel is never reused, and showing
        // it again needs a new instance.
        gameObject.GetComponent<CanvasGroup>().DOFade(0, .5f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
