// Stand-in for the Tapdaq ad SDK (namespace Tapdaq), for CrossPromo: no ad network here, so Init loads the config at once,
// a load makes a native ad of that type and tag available, and its image is a blank placeholder of the ad's size.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tapdaq
{
    public enum TDNativeAdType
    {
        Banner,
        MediumRectangle
    }

    public static class TDNativeAdTypeExtensions
    {
        public static Vector2 ToVector2(this TDNativeAdType type) => type == TDNativeAdType.MediumRectangle ? new Vector2(300, 250) : new Vector2(320, 50);
    }

    public class TDAdError
    {
    }

    public class TDAdEvent
    {
        public string adType, tag;
        internal TDNativeAdType nativeType;

        public TDNativeAdType GetNativeEventType() => nativeType;
    }

    public class TDNativeAd
    {
        internal TDNativeAdType type;
        public Texture2D texture;

        public void LoadTexture(Action<TDNativeAd> loaded)
        {
            Vector2 size = type.ToVector2();
            texture = new Texture2D((int)size.x, (int)size.y);
            loaded(this);
        }
    }

    public static class TDCallbacks
    {
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdError> TapdaqConfigFailedToLoad;

        internal static void ConfigLoaded() => TapdaqConfigLoaded?.Invoke();

        internal static void Available(TDAdEvent e) => AdAvailable?.Invoke(e);
    }

    public static class AdManager
    {
        static Dictionary<(string, TDNativeAdType), TDNativeAd> ads;

        public static void Init()
        {
            ads = new Dictionary<(string, TDNativeAdType), TDNativeAd>();
            Debug.Log("Tapdaq: config loaded");
            TDCallbacks.ConfigLoaded();
        }

        public static void LoadNativeAdvertForTag(string tag, TDNativeAdType type)
        {
            ads[(tag, type)] = new TDNativeAd { type = type };
            TDCallbacks.Available(new TDAdEvent { adType = "NATIVE_AD", tag = tag, nativeType = type });
        }

        public static TDNativeAd GetNativeAd(TDNativeAdType type, string tag) => ads.GetValueOrDefault((tag, type));

        public static void SendNativeImpression(TDNativeAd ad) => Debug.Log("Tapdaq: impression " + ad.type);

        public static void SendNativeClick(TDNativeAd ad) => Debug.Log("Tapdaq: click " + ad.type);

        public static void OnApplicationPause(bool paused)
        {
        }
    }
}
