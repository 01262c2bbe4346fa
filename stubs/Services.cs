// Stand-ins for the ad and analytics services (not rebuilt): each logs what it is asked and keeps
// only the state that its callers read. None of them sets the no-ads key.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Console.WriteLine("AdMob: initialized " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("AdMob: interstitial loaded " + adUnitId);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Console.WriteLine("AdMob: interstitial shown " + adUnitId);
        }

        public void Destroy() => Console.WriteLine("AdMob: interstitial destroyed " + adUnitId);
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId) => Console.WriteLine("Unity Ads: initialized " + gameId);
        public static void Show() => Console.WriteLine("Unity Ads: video ad shown");
    }
}

namespace SA.Analytics.Google
{
    public class GA_Manager
    {
        public static GA_Manager Client { get; } = new GA_Manager();
        public void SendEventHit(string category, string action) => Console.WriteLine("Analytics: event " + category + " " + action);
    }
}
