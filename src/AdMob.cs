/*
 * Keeps one interstitial ad requested. Awake stores the instance and requests the first ad, and
 * GameOver requests a fresh one only when the current one has not loaded.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public static AdMob instance;
    public InterstitialAd interstitial;
    [SerializeField] private string interstitialID;

    void Awake()
    {
        instance = this;
        RequestInterstitial();
    }

    public void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialID);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void GameOver()
    {
        if (!interstitial.IsLoaded())
        {
            RequestInterstitial();
        }
    }
}
