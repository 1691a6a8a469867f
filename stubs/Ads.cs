// Stand-ins for the ad services that AdMob, UnityAds and MenuManager.ShowInter call: the Google Mobile Ads interstitial
// (GoogleMobileAds.Api) and Unity Ads (UnityEngine.Advertisements). No ad network here: a load is ready at once,
// and a shown ad writes a line and, for Unity Ads, finishes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Debug.Log("AdMob: interstitial");
            loaded = false;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId) => initialized = true;

        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Unity Ads: " + placementId);
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
