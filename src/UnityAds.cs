/*
 * Initializes Unity Ads in Awake and shows an ad through the ShowAd coroutine, which waits one
 * frame at a time until the placement is ready. A finished rewardedVideo starts the second chance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    public static UnityAds instance;
    [SerializeField] private string gameID;

    void Awake()
    {
        instance = this;
        Advertisement.Initialize(gameID);
    }

    public IEnumerator ShowAd(string placement, int id)
    {
        while (!Advertisement.IsReady(placement))
        {
            yield return null;
        }
        Advertisement.Show(placement, new ShowOptions { resultCallback = result =>
        {
            if (placement == "rewardedVideo" && result == ShowResult.Finished)
            {
                MenuManager.instance.PlaySecondChance();
            }
        } });
    }
}
