/*
 * A rating prompt, shown only when ads are enabled and the player has not rated yet. Confirming
 * opens the rating for the current channel, grants 200 coins and records HasRate so the prompt
 * never shows again.
 */
using DG.Tweening;
using DG.Tweening.Core;
using TJ.GA;
using TJ.Rate;
using UnityEngine;

public class Rate : MonoBehaviour
{
    public bool HasRate
    {
        get
        {
            // Stored as text; when the key is missing, the default false.ToString() parses back to
            // false.
            return bool.Parse(PlayerPrefs.GetString("HasRate", false.ToString()));
        }
        set
        {
            PlayerPrefs.SetString("HasRate", value.ToString ());
        }
    }

    public void ShowRate()
    {
        if (!TJCfg.adOpen)
            return;
        if (HasRate)
            return;
        gameObject.SetActive(true);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, .2f);
    }

    public void ConfirmBtnClick()
    {
        // TJApp.channel must name a RateApp.Channel member. Otherwise Enum.Parse throws, and the
        // close, coins and flag below don't happen.
        TJSDKBase.Instance.RateGame((RateApp.Channel)System.Enum.Parse(typeof(RateApp.Channel), TJApp.channel));
        Close();
        GameController.Coins += 200;
        HasRate = true;
        TJGsa.Event(new TJGsa.Param
        {
            id = "haoping"
        });
    }

    public void Close()
    {
        gameObject.GetComponent<CanvasGroup>().DOFade(0, .2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
