/*
 * A code-redemption panel. A code must be 11 characters: prefix ALXJM or BLXJM, then six
 * characters that parse to an int from 1 to 999999. Each prefix pays only once, 200 or 300 coins,
 * recorded under a PlayerPrefs key equal to the prefix. ShowRedeem counts openings in
 * GameController.openRedeem, and Close shows an interstitial ad once that count reaches three,
 * then resets it.
 */
using DG.Tweening;
using DG.Tweening.Core;
using TJ.Ads;
using TJ.GA;
using UnityEngine;
using UnityEngine.UI;

public class Redeem : MonoBehaviour
{
    public InputField input;

    public void ShowRedeem()
    {
        gameObject.SetActive(true);
        gameObject.GetComponent<CanvasGroup>().DOFade(1,.2f);
        TJGsa.Event(new TJGsa.Param
        {
            id = "duihuan"
        });
        GameController.openRedeem += 1;
    }

    public void ConfirmBtnClick()
    {
        if (string.IsNullOrEmpty(input.text))
        {
            TJSDKBase.Instance.ShowToast("兑换码不能为空");
            return;
        }
        // 11 is the five-letter prefix plus six characters.
        if (input.text.Length == 11)
        {
            if (input.text.StartsWith("ALXJM"))
            {
                int cardNum = 0;
                try
                {
                    // Replace strips the prefix, so "ALXJM000123" becomes "000123", which parses
                    // to 123 and is accepted. A non-numeric remainder throws and is reported as an
                    // invalid code.
                    cardNum = int.Parse(input.text.Replace("ALXJM", ""));
                }
                catch (System.Exception e)
                {
                    TJSDKBase.Instance.ShowToast("请输入正确的兑换码");
                    return;
                }
                // Rejects 0, so "ALXJM000000" fails, and "ALXJM-00001" parses to -1 and fails too.
                if (cardNum > 0 && cardNum <= 999999)
                {
                    // The key is per prefix, not per number, so any second valid ALXJM code is
                    // refused.
                    if (PlayerPrefs.HasKey("ALXJM"))
                    {
                        TJSDKBase.Instance.ShowToast("已经使用过该类型的兑换码");
                        return;
                    }
                    else
                    {
                        PlayerPrefs.SetInt("ALXJM", 1);
                        GameController.Coins += 200;
                        TJSDKBase.Instance.ShowToast("恭喜获得200金币");
                    }
                }
                else
                {
                    TJSDKBase.Instance.ShowToast("请输入正确的兑换码");
                    return;
                }
            }
            else if (input.text.StartsWith("BLXJM"))
            {
                int cardNum = 0;
                try
                {
                    // Same rules as the ALXJM branch, with its own key and a 300-coin reward.
                    cardNum = int.Parse(input.text.Replace("BLXJM", ""));
                }
                catch (System.Exception e)
                {
                    TJSDKBase.Instance.ShowToast("请输入正确的兑换码");
                    return;
                }
                if (cardNum > 0 && cardNum <= 999999)
                {
                    if (PlayerPrefs.HasKey("BLXJM"))
                    {
                        TJSDKBase.Instance.ShowToast("已经使用过该类型的兑换码");
                        return;
                    }
                    else
                    {
                        PlayerPrefs.SetInt("BLXJM", 1);
                        GameController.Coins += 300;
                        TJSDKBase.Instance.ShowToast("恭喜获得300金币");
                    }
                }
                else
                {
                    TJSDKBase.Instance.ShowToast("请输入正确的兑换码");
                    return;
                }
            }
            else
            {
                TJSDKBase.Instance.ShowToast("请输入正确的兑换码");
                return;
            }
        }
        else
        {
            TJSDKBase.Instance.ShowToast("请输入正确的兑换码");
        }
    }

    public void Close()
    {
        gameObject.GetComponent<CanvasGroup>().DOFade(0, .2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        // ShowRedeem raises this counter, so the ad appears on the close that follows the third
        // opening.
        if(GameController.openRedeem >= 3)
        {
            TJAds.ShowNormal(new TJAds.Param());
            GameController.openRedeem = 0;
        }
    }
}
