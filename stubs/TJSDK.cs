// Stand-in for the ad / analytics / remote-config / store SDK. Nothing is shown or sent: ads,
// events, toasts and the store page are printed, and a rewarded video pays out at once while ads
// are on.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TJ.DevKit
{
    /// <summary>
    /// The outcomes of a rewarded video: 发放奖励 (reward granted), 没有广告 (no ad to show).
    /// </summary>
    public enum EventType
    {
        发放奖励,
        没有广告
    }

    public static class TJDK
    {
        /// <summary>
        /// The SDK's GameObject, made by TJSDKBase.Setup.
        /// </summary>
        public static GameObject GO;
    }
}

namespace TJ.Rate
{
    public static class RateApp
    {
        public enum Channel
        {
            GooglePlay
        }
    }
}

// Declared so that the namespaces exist: the game imports them and uses nothing from them.
namespace TJ.Ads
{
    internal static class NamespaceMarker
    {
    }
}

namespace TJ.GA
{
    internal static class NamespaceMarker
    {
    }
}

namespace TJ.Plugins.Core
{
    internal static class NamespaceMarker
    {
    }
}

public static class TJAds
{
    public enum Place
    {
        首页banner
    }

    public class Param
    {
        public Dictionary<TJ.DevKit.EventType, Action> cbi = new Dictionary<TJ.DevKit.EventType, Action>();
        public Place place;
        public bool extraAd = true;
    }

    public static void ShowNormal(Param param)
    {
        Console.WriteLine("ad: interstitial");
    }

    /// <summary>
    /// Calls back 发放奖励 when ads are on, else 没有广告.
    /// </summary>
    public static void ShowReward(Param param)
    {
        TJ.DevKit.EventType outcome = TJCfg.adOpen ? TJ.DevKit.EventType.发放奖励 : TJ.DevKit.EventType.没有广告;
        Console.WriteLine(TJCfg.adOpen ? "ad: rewarded video" : "ad: no rewarded video");
        if (param.cbi.TryGetValue(outcome, out Action callback))
            callback();
    }

    public static void ShowBanner(Param param)
    {
        Console.WriteLine("ad: banner at " + param.place);
    }

    public static void RemoveBanner()
    {
        Console.WriteLine("ad: banner removed");
    }
}

public static class TJGsa
{
    public class Param
    {
        public string id;
    }

    public static void Event(Param param)
    {
        Console.WriteLine("event: " + param.id);
    }

    public static void LevelStart(Param param)
    {
        Console.WriteLine("level start: " + param.id);
    }

    public static void LevelFinish(Param param)
    {
        Console.WriteLine("level finish: " + param.id);
    }
}

public static class TJCfg
{
    /// <summary>
    /// The remote ad switch, here the setting AD_OPEN: on unless it is 0.
    /// </summary>
    public static bool adOpen
    {
        get { return Environment.GetEnvironmentVariable("AD_OPEN") != "0"; }
    }

    /// <summary>
    /// The config is local, so it is ready at once.
    /// </summary>
    public static void WaitForData(Action callback)
    {
        callback();
    }
}

public class TJSDKBase
{
    public static readonly TJSDKBase Instance = new TJSDKBase();

    public void Setup()
    {
        TJ.DevKit.TJDK.GO = new GameObject("TJSDK");
    }

    public void ShowToast(string text)
    {
        Console.WriteLine("toast: " + text);
    }

    public void RateGame(TJ.Rate.RateApp.Channel channel)
    {
        Console.WriteLine("store: the rate page on " + channel);
    }
}

public static class TJApp
{
    /// <summary>
    /// A name of TJ.Rate.RateApp.Channel.
    /// </summary>
    public static string channel = "GooglePlay";

    public static void Quit()
    {
        Application.Quit();
    }
}
