/*
 * Tracks up to fifteen minutes of daily online time on a slider, and unlocks four coin gifts as
 * thresholds pass. StartTimer restores the saved fraction, wipes progress and claims once a day
 * has passed, and tweens the slider toward 1. OnValueChanged saves the fraction, lights the
 * markers of gifts that are reached but unclaimed, and starts the open button's shake.
 * OnConfirmBtn pays every such gift at once, marks each one claimed under its Gift_n key, and
 * redraws the markers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using TJ.GA;

public class OnlineReward : MonoBehaviour
{
    public GameObject openBtn;

    public Slider timeSlider;

    /// <summary>
    /// Minutes at which each gift unlocks. Divided by 15 they become slider fractions, so 3 gives
    /// 0.2 and 15 gives 1.0. Index i pairs with coinNums[i] and with the key Gift_(i+1).
    /// </summary>
    public int[] timeLimits = { 3, 6, 10, 15 };

    public int[] coinNums = { 30, 60, 100, 150 };

    /// <summary>
    /// Total paid by the latest OnConfirmBtn call, reset to 0 at the start of that call.
    /// </summary>
    public int canGetCoin;

    public GameObject giftRoot;

    public GameObject coinEffect;
    /// <summary>
    /// Set once the open button's looping shake starts, so later slider changes don't stack another
    /// endless shake tween on it.
    /// </summary>
    public bool isShaking;

    void Awake()
    {
        // The panel starts active and unseen, so the online time counts from launch.
        StartTimer();
    }

    private void OnEnable()
    {
        // Child 1 of each gift object is the marker shown while that gift is reached and
        // unclaimed. Refreshing it here keeps the panel current each time it is reopened.
        for (int i = 0; i < 4; i++)
        {
            if (timeSlider.value >= timeLimits[i] / 15f && !PlayerPrefs.HasKey("Gift_" + (i + 1)))
            {
                giftRoot.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                giftRoot.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    public void StartTimer()
    {
        if (PlayerPrefs.HasKey("LoginTime"))
        {
            // Counts whole days since the stored login time. A gap of 23 hours gives 0, so a reset
            // needs a full 24 hours, and writing the new LoginTime restarts that count.
            int diffDay = (System.DateTime.Now - System.Convert.ToDateTime(PlayerPrefs.GetString("LoginTime"))).Days;
            if (diffDay >= 1)
            {
                PlayerPrefs.DeleteKey("Value");
                PlayerPrefs.SetString("LoginTime", System.DateTime.Now.ToString());
                PlayerPrefs.DeleteKey("Gift_1");
                PlayerPrefs.DeleteKey("Gift_2");
                PlayerPrefs.DeleteKey("Gift_3");
                PlayerPrefs.DeleteKey("Gift_4");
            }
        }
        else
        {
            PlayerPrefs.SetString("LoginTime", System.DateTime.Now.ToString());
        }

        // Saved fraction of the 15 minutes. It is 0 when never stored or just cleared above.
        float value = PlayerPrefs.GetFloat("Value", 0);

        timeSlider.value = value;
        // The duration scales with what is left. A value of 0.4 leaves 0.6 × 900 = 540 seconds, so
        // the pace stays one full slider per 15 minutes across launches.
        timeSlider.DOValue(1, 15 * 60 * (1 - value));
    }

    public void OnValueChanged()
    {
        // Saving on every change lets StartTimer resume from this point on the next launch.
        PlayerPrefs.SetFloat("Value", timeSlider.value);
        for (int i = 0; i < 4; i++)
        {
            bool hasShake = false;
            if (timeSlider.value >= timeLimits[i] / 15f && !PlayerPrefs.HasKey("Gift_" + (i + 1)))
            {
                giftRoot.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
                hasShake = true;
            }
            else
            {
                giftRoot.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
            // Only the first reachable, unclaimed gift starts the shake. isShaking stops later
            // gifts and later calls from adding more tweens.
            if (hasShake && !isShaking)
            {
                isShaking = true;
                Debug.Log("Shake");
                openBtn.transform.DOShakeRotation(1, 20, 10, 120, true).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }

    public void OnConfirmBtn()
    {
        canGetCoin = 0;
        for (int i = 0; i < 4; i++)
        {
            // Uses the same test as the markers, so exactly the lit gifts pay. With the slider at
            // 0.5 and nothing claimed, gifts 1 and 2 pay 30 + 60 = 90.
            if (timeSlider.value >= timeLimits[i] / 15f && !PlayerPrefs.HasKey("Gift_" + (i + 1)))
            {
                canGetCoin += coinNums[i];
                PlayerPrefs.SetInt("Gift_" + (i + 1), 1);

                TJGsa.Param gsaParam = new TJGsa.Param();
                // Each paid gift sends its own analytics event, named after its minute mark.
                switch (i + 1)
                {
                    case 1:
                        gsaParam.id = "3min";
                        break;
                    case 2:
                        gsaParam.id = "6min";
                        break;
                    case 3:
                        gsaParam.id = "10min";
                        break;
                    case 4:
                        gsaParam.id = "15min";
                        break;
                }
                TJGsa.Event(gsaParam);
            }
        }
        // The coins, toast, event and effect happen once for the summed amount, not once per gift.
        if (canGetCoin != 0)
        {
            GameController.Coins += canGetCoin;
            TJSDKBase.Instance.ShowToast("恭喜获得" + canGetCoin + "金币");
            TJGsa.Event(new TJGsa.Param { id = "On_Line"});
            coinEffect.GetComponent<CoinEffect>().PlayEffect();
        }
        else
        {
            TJSDKBase.Instance.ShowToast("暂无可领取的奖励");
        }
        // Markers are redrawn after the claims so the gifts just paid switch off.
        for (int i = 0; i < 4; i++)
        {
            if (timeSlider.value >= timeLimits[i] / 15f && !PlayerPrefs.HasKey("Gift_" + (i + 1)))
            {
                giftRoot.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                giftRoot.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    public void ShowOnlineReward()
    {
        gameObject.SetActive(true);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, .2f);
    }

    public void Close()
    {
        gameObject.GetComponent<CanvasGroup>().DOFade(0, .2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
