/*
 * Restores one skin or road item's saved state from PlayerPrefs on Start and updates its menu
 * visuals. The keys come from ID: for ID 3 they are "3" for the unlock value, "3Selected" for the
 * notification and "3rewardVideoCount" for the video count. An unlocked road item hides its lock
 * and fades in its image, and any other unlocked item tints its skeleton.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SkinID : MonoBehaviour
{
    [SerializeField] public int ID;
    [SerializeField] public int Unlocked;
    [SerializeField] public string challengeText;
    [SerializeField] public int count;
    [SerializeField] public int rewardVideoCount;
    [SerializeField] public bool isRoad;
    [SerializeField] public Image lockImage;
    [SerializeField] public Sprite playerSkinSprite;
    [SerializeField] public Sprite obstacleSkin;
    [SerializeField] public Color openedSkinColor;
    [SerializeField] public GameObject notification;
    [SerializeField] public GameObject playerPrefab;
    [SerializeField] public GameObject obstaclePrefab;
    [SerializeField] public SkeletonGraphic skeleton;
    [SerializeField] public GameObject particle;
    [Header("PERFECT")]
    [SerializeField] public GameObject perfectModeCarPrefab;
    void Awake()
    {
        
    }

    public void Start()
    {
        if (PlayerPrefs.HasKey(ID.ToString()))
        {
            Unlocked = PlayerPrefs.GetInt(ID.ToString());
        }

        // With no saved Selected key neither branch runs, so the notification keeps its state from
        // the scene.
        if (PlayerPrefs.HasKey(ID + "Selected") && PlayerPrefs.GetInt(ID + "Selected") == 1)
            notification.SetActive(false);
        if(PlayerPrefs.HasKey(ID + "Selected") && PlayerPrefs.GetInt(ID + "Selected") == 0)
            notification.SetActive(true);
        
        if (PlayerPrefs.HasKey(ID + "rewardVideoCount"))
        {
            rewardVideoCount = PlayerPrefs.GetInt(ID + "rewardVideoCount");
        }

        // Only the value 1 counts as unlocked; a saved PlayerPrefs value replaces the Inspector
        // value.
        if (Unlocked == 1)
        {
            if (isRoad)
            {
                lockImage.gameObject.SetActive(false);
                // Fades the image's alpha to fully opaque over 0.2 s.
                GetComponent<Image>().DOFade(1f, .2f);
            }
            else
            {
                skeleton.color = openedSkinColor;
            }
        }
    }
}
