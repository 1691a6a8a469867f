/*
 * Shows a native cross-promotion ad as a UI image that slides in on game over and out on play.
 * Start stores the static instance and initialises AdManager. When the SDK config loads, both ad
 * sizes are requested, and OnAdAvailable caches the large ad, loads its texture, shows it as a
 * sprite and sends an impression. Three fields carry state between calls: largeNativeAd,
 * tapdaqIsReady (set once a sprite is shown) and showTapdaq (set on the first GameOver).
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Tapdaq;

public class CrossPromo : MonoBehaviour 
{
    public static CrossPromo instance;
    static readonly TDNativeAdType largePromoAdType = TDNativeAdType.MediumRectangle;
    /// <summary>
    /// It has no initializer, so it keeps the enum's default value, and OnAdAvailable ignores
    /// events of that type.
    /// </summary>
    static readonly TDNativeAdType smallPromoAdType;
    private const string placementTag = "placement-in-outrace";

    private TDNativeAd largeNativeAd;

    [SerializeField] private UnityEngine.UI.Image largeImageGameObject;
    [SerializeField] private RectTransform largeObject;
    bool showTapdaq;
    bool tapdaqIsReady;
	void Start ()
    {
        instance = this;
        AdManager.Init ();
	}
    void Update()
    {
    }

void OnAdAvailable (TDAdEvent e)
    {
        // Small ads with this tag return here without being shown, so only the large type reaches
        // the display path.
        if (e.adType == "NATIVE_AD" && e.tag == CrossPromo.placementTag && e.GetNativeEventType () == CrossPromo.smallPromoAdType)
        {
            return;
        }
        if (e.adType == "NATIVE_AD" && e.tag == CrossPromo.placementTag && e.GetNativeEventType () == CrossPromo.largePromoAdType)
        {
            // The ad is kept in a field because the texture callback and OnClick both act on it
            // later.
            largeNativeAd = AdManager.GetNativeAd (CrossPromo.largePromoAdType, CrossPromo.placementTag);
            ShowNativeAd (CrossPromo.largePromoAdType);
        }
    }

    void OnEnable ()
    {
        // Each subscription is removed in OnDisable, so a disabled object gets no SDK events.
        TDCallbacks.AdAvailable += OnAdAvailable;
        TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
        TDCallbacks.TapdaqConfigFailedToLoad += OnTapdaqConfigFailToLoad;
    }

    void OnDisable ()
    {
        TDCallbacks.AdAvailable -= OnAdAvailable;
        TDCallbacks.TapdaqConfigLoaded -= OnTapdaqConfigLoaded;
        TDCallbacks.TapdaqConfigFailedToLoad -= OnTapdaqConfigFailToLoad;
    }

    public void LoadSmallAd ()
    {
        AdManager.LoadNativeAdvertForTag (placementTag, CrossPromo.smallPromoAdType);
    }


    public void LoadLargeAd ()
    {
        AdManager.LoadNativeAdvertForTag (placementTag, CrossPromo.largePromoAdType);
    }

    private void OnTapdaqConfigLoaded()
    {
        // The requests start only after the config loads, and their results arrive later through
        // OnAdAvailable.
        LoadLargeAd();
        LoadSmallAd();
    }
    void OnTapdaqConfigFailToLoad(TDAdError error)
    {
    }
    void OnApplicationPause (bool pauseStatus)
    {
        AdManager.OnApplicationPause (pauseStatus);
    }

    void DisplayNativeAd (TDNativeAd myNativeAd, Image image, TDNativeAdType nativeAdType)
    {
        Texture2D myTexture2D = myNativeAd.texture;
        if (myTexture2D == null) 
        {
            Debug.LogError("Texture not loaded");
            // With no texture, the panel slides to x = -120 over 0.2 s if it is not already there,
            // and tapdaqIsReady keeps its value.
            if (largeObject.anchoredPosition.x > -120f) 
            {
                largeObject.DOAnchorPosX(-120f, 0.2f);                
            }
            
            print("tapdaq not loaded");
            return;
        }
        // The sprite covers the whole texture and uses a centre pivot of (0.5, 0.5).
        Sprite myNativeSprite = Sprite.Create( myTexture2D, new Rect (0f,0f,myTexture2D.width,myTexture2D.height), Vector2.one * 0.5f );

        if (myNativeSprite != null) 
        {
            print("TapDaqShow");
            // GameOver's slide-in and Play's reload both depend on this flag, so it is set only
            // once a sprite exists.
            tapdaqIsReady = true;
            image.transform.parent.gameObject.SetActive(true);
            image.rectTransform.sizeDelta = nativeAdType.ToVector2 ();
            image.sprite = myNativeSprite;
            image.gameObject.SetActive(true);
            
        }
    }

    public void ShowNativeAd (TDNativeAdType adType)
    {
        if (adType == CrossPromo.smallPromoAdType) 
        {
        } 
        else if (adType == CrossPromo.largePromoAdType) 
        {
        largeNativeAd.LoadTexture (displayNativeAdTextures);
        }

        // This runs when the texture load completes, and it sends the impression whether or not a
        // sprite was shown.
        void displayNativeAdTextures (TDNativeAd obj) 
        {
                DisplayNativeAd (obj, largeImageGameObject, CrossPromo.largePromoAdType);
                AdManager.SendNativeImpression (largeNativeAd);
          
        }
    }

    public void OnClick()
    {
     AdManager.SendNativeClick(largeNativeAd);
    }
    public void GameOver()
    {
        if (showTapdaq == false)
        {
            showTapdaq = true;
        }
        if (tapdaqIsReady)
        {
            // Slides the panel to x = 0 over 0.2 s.
            largeObject.DOAnchorPosX(0f, 0.2f);   
        }
    }
    public void Play()
    {
        if (largeObject.anchoredPosition.x > -120f) 
        {
            largeObject.DOAnchorPosX(-120f, 0.2f);                
        }
        
        // A new large ad is requested only after one game over and one shown sprite.
        if (tapdaqIsReady && showTapdaq)
        {
            LoadLargeAd();
        }
    }
}
