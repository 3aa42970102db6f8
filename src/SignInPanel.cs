/*
 * Runs a seven-slot daily sign-in panel. On enable it loads the stored sign-in count and last
 * sign-in time into static fields, plays a pop-in animation, and marks each slot as signed,
 * available or locked. A claim through SignIn(int) either calls Sign at once or calls it from a
 * rewarded-ad callback. Sign then increments the count through SignIn(Action<int>), pays coins
 * scaled by the multiplier, and saves the count and time to PlayerPrefs. InitSignData and
 * CheckTodaySignInState are public static and work on that same shared state.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SignInPanel : MonoBehaviour
{
    enum DayState
    {
        signed,
        canSign,
        canNotSign
    }
    /// <summary>
    /// Holds the seven slots, found by the child names "1" to "7". Slot i is the one compared
    /// against SignDay % 7.
    /// </summary>
    GameObject[] signRoot;
    bool signState;
    CanvasGroup CG;
    Transform Tran_Board;

    public Sprite get;
    public Sprite alreadyGet;
    public GameObject coinEffect;
    Button BtnAD;

    GameObject activeRoot;

    int lastIndex;
    GameObject lastRoot;

    void OnEnable()
    {
        InitSignData();
        // Counts how many times the panel has opened. CloseSign shows an interstitial once this
        // reaches 3 and then resets it to 0.
        GameController.openSign++;
        CG = gameObject.FindChild<CanvasGroup>("CG");
        Tran_Board = gameObject.FindChild<Transform>("BG");
        // Scale and alpha are reset before tweening so the pop-in replays on every opening.
        // SetUpdate(true) runs the tweens on unscaled time.
        Tran_Board.localScale = Vector3.zero;
        CG.DOKill();
        CG.alpha = 0;
        CG.DOFade(1, 0.2f).SetEase(Ease.Linear).SetUpdate(true);
        Tran_Board.DOScale(1, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
        BtnAD =  gameObject.FindChild<Button>("BtnAD");
        BtnAD.gameObject.SetActive(false);
        // The ad button stays hidden until config data arrives. It is then shown only if ads are
        // enabled and today is still unclaimed.
        TJCfg.WaitForData(() =>
        {
            if(TJCfg.adOpen && !CheckTodaySignInState())
            {
                BtnAD.gameObject.SetActive(true);
            }
        });
        GameObject mLights = gameObject.FindChild("Sign");
        if (CheckTodaySignInState() == true)
        {
            mLights.GetComponent<Image>().sprite = alreadyGet;
        }
        else
        {
            mLights.GetComponent<Image>().sprite = get;
        }
        // Example: with SignDay 3 and no claim today, slots 0 to 2 are signed, slot 3 (child "4")
        // is available and becomes activeRoot, and slots 4 to 6 are locked.
        signRoot = new GameObject[7];
        signState = CheckTodaySignInState();
        for (int i = 0; i < signRoot.Length; i++)
        {
            signRoot[i] = gameObject.FindChild((i + 1).ToString());
            GameObject root = signRoot[i];
            DayState state = CheckDayState(i);
            root.FindChild("HasGet").SetActive(state == DayState.signed);
            if (state == DayState.canSign)
            {
                // activeRoot is never cleared here, so when today is already claimed it keeps its
                // earlier value. SignIn returns early in that case and does not use it.
                activeRoot = root;
            }
            root.FindChild("Get").SetActive(state == DayState.canSign);
        }
    }

    public void ShowSign()
    {
        gameObject.SetActive(true);
        TJGsa.Event(new TJGsa.Param { id = "qddk" });
    }

    public void CloseSign()
    {
        CG.DOKill();
        CG.DOFade(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true);
        Tran_Board.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
        if (GameController.openSign >= 3)
        {
            TJAds.ShowNormal(new TJAds.Param());
            GameController.openSign = 0;
        }
    }

    /// <summary>
    /// count is the reward multiplier. A count of 2 first shows a rewarded ad and signs only inside
    /// its reward callback; any other value signs immediately.
    /// </summary>
    public void SignIn(int count)
    {
        if (CheckTodaySignInState())
        {
            return;
        }    
        if (count == 2)
        {
           
            var ad = new TJAds.Param();
            ad.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
            {                
                Sign(activeRoot, count);
            });
            ad.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
            {                
                // When no ad is available, a toast is shown and nothing is signed.
                TJSDKBase.Instance.ShowToast("暂无广告");
            });
            TJAds.ShowReward(ad);
        }
        else
        {
            Sign(activeRoot, count);
        }
    }

    /// <summary>
    /// Pays the base reward again for lastIndex, the cycle position recorded by the most recent
    /// Sign, then animates the panel out.
    /// </summary>
    void ADExtra()
    {
        switch (lastIndex)
        {
            case 1:
                AddCoin(50);
                break;
            case 2:
                AddCoin(80);
                break;
            case 3:
                AddCoin(120);
                break;
            case 4:
                AddCoin(170);
                break;
            case 5:
                AddCoin(230);
                break;
            case 6:
                AddCoin(300);
                break;
            case 0:
                AddCoin(400);
                break;
        }
        CG.DOKill();
        CG.DOFade(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true);
        Tran_Board.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
    
    void Sign(GameObject root,int count)
    {
        if (count == 1)
            TJGsa.Event(new TJGsa.Param { id = "qd_Receive" });
        if (count == 2) {
            gameObject.SetActive(true);
            TJGsa.Event(new TJGsa.Param { id = "qd_AD_Receive" });
        }
        lastRoot = root;
        // The callback receives the already incremented SignDay, and the reward is picked by day %
        // 7. Example: SignDay 6 becomes 7, 7 % 7 is 0, so the id is qd7 and the payout is 400 *
        // count, which is 800 for the ad path.
        SignIn(day =>
        {
            int daySign = day % 7;
            this.lastIndex = daySign;
            var p = new TJGsa.Param();
            switch (daySign)
            {
                case 1:
                    p.id = "qd1";
                    AddCoin(50 * count);
                    break;
                case 2:
                    p.id = "qd2";
                    AddCoin(80 * count);
                    break;
                case 3:
                    p.id = "qd3";
                    AddCoin(120 * count);
                    break;
                case 4:
                    p.id = "qd4";
                    AddCoin(170 * count);
                    break;
                case 5:
                    p.id = "qd5";
                    AddCoin(230 * count);
                    break;
                case 6:
                    p.id = "qd6";
                    AddCoin(300 * count);
                    break;
                case 0:
                    p.id = "qd7";
                    AddCoin(400 * count);
                    break;
            }
            if (daySign == 0)
            {
                daySign = 7;
            }
            // Marks the given slot as claimed, switches the header to the claimed sprite and hides
            // the ad button.
            root.FindChild("HasGet").SetActive(true);
            gameObject.FindChild("Sign").GetComponent<Image>().sprite = alreadyGet;
            BtnAD.gameObject.SetActive(false);
        });
    }

    DayState CheckDayState(int index)
    {
        // With no claim today, the slot equal to SignDay % 7 is the next claim and lower slots
        // count as earlier in the cycle. Example: SignDay 7 gives 0, so slot 0 is available and
        // every other slot is locked, starting a new cycle.
        if (!CheckTodaySignInState())
        {
            if (index == SignDay % 7)
            {
                return DayState.canSign;
            }
            else
            if (index < SignDay % 7)
            {
                return DayState.signed;
            }
            else
            {
                return DayState.canNotSign;
            }
        }
        else
        {
            // Once today's sign-in ends a cycle (SignDay % 7 is 0), all seven slots stay signed
            // until the next day.
            if (index < SignDay % 7 || SignDay % 7 == 0)
            {
                return DayState.signed;
            }
            else
            {
                return DayState.canNotSign;
            }
        }
    }

    /// <summary>
    /// Returns the 1-based cycle day for today. If today is claimed it returns SignDay % 7, which
    /// is 0 on the seventh day; otherwise it adds 1, so SignDay 2 unclaimed gives 3.
    /// </summary>
    private int GetToDay()
    {
        int day = SignDay % 7;
        if (CheckTodaySignInState())
        {
            return day;
        }
        else
        {
            return day + 1;
        }
    }

    /// <summary>
    /// These statics are shared by every panel instance. InitSignData loads them and
    /// SignIn(Action&lt;int&gt;) writes them.
    /// </summary>
    private static int SignDay;
    private static long lastSignTime;
    private static long GameFirstTime;

    public static void InitSignData()
    {
        SignDay = PlayerPrefs.GetInt("SignDay");
        // If the key is missing or cannot be parsed, TryParse leaves lastSignTime at 0.
        // CheckTodaySignInState treats 0 as never signed.
        long.TryParse(PlayerPrefs.GetString("lastSignTime"), out lastSignTime);
    }

    public static bool CheckTodaySignInState()
    {
        if (lastSignTime == 0)
        {
            return false;
        }

        // Comparison is by local calendar date only. A claim at 23:59 and a check at 00:01
        // therefore fall on different days.
        DateTime lastDate = new DateTime(lastSignTime);
        DateTime now = DateTime.Now;
        if (now.Date == lastDate.Date)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 签到
    /// </summary>
    /// <param name="callBack">签到数</param>
    public void SignIn(Action<int> callBack)
    {
        // SignDay is incremented before the callback runs, so the callback sees the new count.
        // lastSignTime is stored only afterwards, so CheckTodaySignInState still reports unclaimed
        // while the callback runs.
        SignDay++;
        callBack.Invoke(SignDay);
        lastSignTime = DateTime.Now.Ticks;
        PlayerPrefs.SetString("lastSignTime", lastSignTime.ToString());
        PlayerPrefs.SetInt("SignDay", SignDay);
    }

    /// <summary>
    /// Each call plays the coin effect and shows the success toast, so ADExtra produces a second
    /// effect and toast.
    /// </summary>
    void AddCoin(int coinCount)
    {
        coinEffect.GetComponent<CoinEffect>().PlayEffect();
        GameController.Coins += coinCount;
        TJSDKBase.Instance.ShowToast("签到成功");
    }

    int GetCoin()
    {
        return 0;
    }
}
