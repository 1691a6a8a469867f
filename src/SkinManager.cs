/*
 * Holds the skin list and turns on the road pack a skin chooses. After a crash, UnlockSkins saves
 * each newly reached skin as unlocked, refreshes it and raises the static newSkinPopup flag for
 * other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    public static SkinManager instance;
    public static bool newSkinPopup;

    [SerializeField] public GameObject skinPopup;
    [SerializeField] private RoadController roadController;
    [SerializeField] private GameManager gameManager;
    [SerializeField] private List<SkinID> skins;

    void Awake()
    {
        instance = this;
    }

    public void SelectRoadFromPack(int roadNumber)
    {
        // Exactly one flag is set; a number outside 1 to 9 leaves every pack off before SelectPack
        // runs.
        roadController.pack1 = roadNumber == 1;
        roadController.pack2 = roadNumber == 2;
        roadController.pack3 = roadNumber == 3;
        roadController.pack4 = roadNumber == 4;
        roadController.pack5 = roadNumber == 5;
        roadController.pack6 = roadNumber == 6;
        roadController.pack7 = roadNumber == 7;
        roadController.pack8 = roadNumber == 8;
        roadController.pack9 = roadNumber == 9;
        roadController.SelectPack();
    }

    public void ClosePopup()
    {
        skinPopup.SetActive(false);
    }

    public void UnlockSkins()
    {
        foreach (SkinID skin in skins)
        {
            // A skin is locked when its saved ID key is 0, or skin.Unlocked is 0 when nothing is
            // saved. It unlocks once the current level reaches its count (count 4 at level 4), and
            // its ID plus "Selected" key is set to 0.
            if (PlayerPrefs.GetInt(skin.ID.ToString(), skin.Unlocked) == 0 && gameManager.currentLevel >= skin.count)
            {
                PlayerPrefs.SetInt(skin.ID.ToString(), 1);
                PlayerPrefs.SetInt(skin.ID + "Selected", 0);
                PlayerPrefs.Save();
                skin.Start();
                newSkinPopup = true;
            }
        }
    }
}
