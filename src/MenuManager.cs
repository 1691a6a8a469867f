/*
 * Drives the game's menu UI. It shows and hides the start, gameplay, game-over, level-complete,
 * skin and second-chance panels with short DOTween slide-and-bounce tweens, plays the audio for
 * each state, and keeps the sound and vibration choices in PlayerPrefs. Start hooks the
 * level-complete event, parks the skin panel one canvas width to the right and restores saved
 * settings; SetPanels then picks the start or game-over view from gameManager.gameOver. Taptoplay
 * closes the menus and opens the gameplay panel. Game overs are counted toward interstitial ads,
 * and the second-chance panel runs a three-second timer that either resumes play or falls back to
 * the game-over panel.
 */
using UnityEngine;
using UnityEngine.UI;
using FantomLib;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using TapticPlugin;

public class MenuManager : MonoBehaviour {

    /// <summary>
    /// Share text template; {0} is replaced with gameManager.score in ShareButton through
    /// string.Format.
    /// </summary>
    const string SHARE_STRING = "OMG! I scored {0} points in #OUTRACE! Can you beat my score? https://apps.example/outrace";

    /// <summary>
    /// Assigned in Start rather than Awake, so other scripts can only read it once this object's
    /// Start has run.
    /// </summary>
    public static MenuManager instance;

    [SerializeField]
    private YesNoDialogController rateUsDialog, quitDialog;

    [SerializeField]
    private GameManager gameManager;
    [SerializeField]
    private PlayerController playerController;
    [SerializeField]
    private GameObject road;
    /// <summary>
    /// Root canvas rect, found in Start; its width and height are the offsets used to slide whole
    /// panels fully off screen.
    /// </summary>
    private RectTransform canvasRect;

    [Header("Panels")]
    [SerializeField]
    public GameObject menu;
    [SerializeField]
    private GameObject startPanel, skinPanel, gameOverPanel, gamePlayPanel;
    [SerializeField]
    public GameObject levelCompletePanel;
    [SerializeField]
    private GameObject menuButtonsPanel;
    [SerializeField]
    public GameObject secondChancePanel;
    [SerializeField]
    private RectTransform tapdaqLarge;

    [Header("Audio")]
    [SerializeField]
    private AudioSource OSTaudio;
    [SerializeField]
    public AudioSource uiClick, startAcceleration, carCrash, carCrash2, carCrash3, mainEngine, idleRaceSound;

    [Header("StartPanelAnimation")]
    [SerializeField]
    private EventTrigger taptoPlay;
    [SerializeField]
    private RectTransform startPanelTitle, startPanelBestScore;
    [SerializeField]
    private Text startPanelBestScoreText;
    [SerializeField]
    private RectTransform startPanelBestScoreLeftSide, startPanelBestScoreRightSide, tapToPlayButton, skinPanelBackButton;
    [SerializeField]
    private GameObject whiteLine;

    [Header("GameOverPanelAnimation")]
    [SerializeField]
    private RectTransform gameOverScore, gameOverBestScore;
    [SerializeField]
    private RectTransform replayButton, gameOverBestScoreLeftSide, gameOverBestScoreRightSide;
    [SerializeField]
    private Text completePercent;
    [SerializeField]
    private RectTransform gameOverComplete;

    [Header("GamePlayPanelAnimation")]
    [SerializeField]
    private RectTransform gamePlayScore;
    [SerializeField]
    private RectTransform gamePlayLevelBar, gamePlayPerfectBar;

    [Header("LevelCompletePanelAnimation")]
    [SerializeField]
    private Text levelTextOnComplete;
    [SerializeField]
    private GameObject levelCompleteBestScore;

    [Header("BestScore")]
    [SerializeField]
    private GameObject newBestScore, bestScore;

    [Header("MenuButtons")]
    [SerializeField]
    private RectTransform buttonsLayout;
    [SerializeField]
    private RectTransform settingsButton, socialButton, liderboardButton, rateUsButton, skinButton, shareButton, homeButton, noAdsButton;
    [SerializeField]
    private Color buttonsColor;

    [Header("ButtonsIcons")]
    [SerializeField]
    private GameObject soundButtonIconEnable, soundButtonIconDisable, vibrationButtonIconEnable, vibrationButtonIconDisable;

    [Header("Popup")]
    [SerializeField]
    private GameObject newSkinPopup;
    [SerializeField]
    private GameObject noAdsPopup;
    /// <summary>
    /// Tracks whether the no-ads popup is shown; NoAdsButton flips it on each press.
    /// </summary>
    private bool isNoAdsOpen;

    [Header("Settings")]
    [SerializeField]
    private bool isSettingsOpen;
    [SerializeField]
    private RectTransform soundButton, vibrationButton;
    [SerializeField]
    private Image settingsFade;

    [Header("Social")]
    [SerializeField]
    private bool isSocialOpen;
    [SerializeField]
    private RectTransform facebookButton, instagramButton, twetterButton;
    [SerializeField]
    private Image socialFade;
    [SerializeField]
    private Image socialButtonIcon;
    [SerializeField]
    private List<Sprite> socialButtonIcons;

    [Header("SecondChance")]
    [SerializeField]
    private Image secondChanceBarFill;

    /// <summary>
    /// True until the first Taptoplay, which starts the soundtrack and fades it in. Later plays
    /// only switch off the low-pass filter that game over switches on.
    /// </summary>
    bool firstPlay = true;

    [SerializeField]
    int RoadID;

    /// <summary>
    /// Road index kept between 1 and 9. PlayNextLevel wraps it and stores it under the "roadNumber"
    /// key.
    /// </summary>
    private int roadNumber = 1;
    /// <summary>
    /// Which ad network ShowInter tries first. It flips on every call, so the two networks take
    /// turns being first.
    /// </summary>
    private bool showUnityAds;
    /// <summary>
    /// Set by OnApplicationPause. The Open...Page coroutines read it to tell whether an app scheme
    /// URL actually took the player out of the game.
    /// </summary>
    private bool leftApp;
    /// <summary>
    /// Game overs counted outside the second-chance flow; an interstitial is requested when it
    /// reaches 4.
    /// </summary>
    private int gameOverCount;
    /// <summary>
    /// Index of the next rotating social icon, cycling 0, 1, 2. Sprite index 3 is kept for the open
    /// state.
    /// </summary>
    private int socialButtonIconID;

    /// <summary>
    /// Both values are restored from PlayerPrefs by LoadSettings in Start. Other scripts can read
    /// them to decide whether to play audio or vibrate.
    /// </summary>
    public bool sound = true, vibrate = true;

    void Awake()
    {
        // When no road has been saved yet, the default of 1 is kept. Awake runs before any Start,
        // so SkinManager.instance must already be assigned by SkinManager's own Awake.
        if (PlayerPrefs.HasKey("roadNumber"))
        {
            roadNumber = PlayerPrefs.GetInt("roadNumber");
        }
        SkinManager.instance.SelectRoadFromPack(roadNumber);
    }

    void Start()
    {
        instance = this;
        // LevelCompletePanelOpenAnim runs whenever RoadController raises its level-complete event.
        RoadController.OnLevelComplete += LevelCompletePanelOpenAnim;
        canvasRect = FindObjectOfType<Canvas>().GetComponent<RectTransform>();
        // Puts the skin panel exactly one canvas width to the right, out of view. SkinButton
        // slides it back to x 0.
        skinPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(canvasRect.rect.width, 0);
        // Settings are loaded before SetPanels so the mute flags are applied before SetPanels
        // starts mainEngine.
        LoadSettings();
        SetPanels();
        // Started by name so that OnSocialOpen can stop it with StopCoroutine using the same
        // string.
        StartCoroutine("ChangeSocialButtonIcon");
    }

    void Update()
    {
        // Escape is the key Unity reports for the Android back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidBackButton();
        }
    }

    /// <summary>
    /// Shows the menu layer after a run or at startup. The engine sound returns and the idle race
    /// sound fades out over 0.1 s before it stops.
    /// </summary>
    public void SetPanels()
    {
        mainEngine.Play();
        startAcceleration.Stop();
        idleRaceSound.DOFade(0f, 0.1f).OnComplete(() => idleRaceSound.Stop());
        menu.SetActive(true);
        if (gameManager.gameOver)
        {
            // Only one of the two best-score labels is shown, depending on whether this run set a
            // new best.
            if (gameManager.newBest)
            {
                bestScore.SetActive(false);
                newBestScore.SetActive(true);
            }
            else
            {
                bestScore.SetActive(true);
                newBestScore.SetActive(false);
            }
            GamePLayPanelCloseAnim();
            // The soundtrack keeps playing behind the game-over panel but is muffled; Taptoplay
            // switches the filter off again.
            OSTaudio.GetComponent<AudioLowPassFilter>().enabled = true;
            GameOverPanelOpenAnim();
        }
        else
        {
            startPanel.SetActive(true);
            gameOverPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Handler for the tap-to-play trigger, and also called by PlaySecondChance to resume a run.
    /// </summary>
    public void Taptoplay()
    {
        uiClick.Play();
        mainEngine.Stop();
        if (firstPlay)
        {
            OSTaudio.Play();
            OSTaudio.DOFade(1, 1);
            firstPlay = false;
        }
        else
        {
            OSTaudio.GetComponent<AudioLowPassFilter>().enabled = false;
        }
        // Kills pending tweens without completing them. A fade-out still running from SetPanels
        // would otherwise reach its OnComplete and stop the idle sound that is restarted here.
        idleRaceSound.DOKill(false);
        idleRaceSound.Play();
        idleRaceSound.DOFade(0.5f, 1f);
        // All three close/open animations run at once. The gameplay panel picks its level-bar path
        // from whether gameOverPanel is still active at this moment.
        MainMenuCloseAnim();
        GameOverPanelCloseAnim();
        GamePLayPanelOpenAnim();
    }

    /// <summary>
    /// Advances to the next road and level and saves both. Example: roadNumber 9 becomes 10 and
    /// wraps to 1, so roads cycle through 1 to 9.
    /// </summary>
    public void PlayNextLevel()
    {
        LevelCompletePanelCloseAnim();
        roadNumber++;
        if (roadNumber == 10)
        {
            roadNumber = 1;
        }
        PlayerPrefs.SetInt("roadNumber", roadNumber);
        PlayerPrefs.Save();
        SkinManager.instance.SelectRoadFromPack(roadNumber);

        gameManager.currentLevel++;

        // currentLevel is already incremented when GetCurrentLevel runs, so that call sees the new
        // level.
        gameManager.GetCurrentLevel();
        PlayerPrefs.SetInt("currentLevel", gameManager.currentLevel);
        PlayerPrefs.Save();

        // Player tweens are killed before InitGame so movement from the finished level does not
        // carry into the new one.
        playerController.DOKill(false);
        playerController.InitGame();
    }

    /// <summary>
    /// Returns from the game-over panel to the start menu. The front wheels are straightened over
    /// 0.01 s and the player is put back at its start position.
    /// </summary>
    public void GoToMainMenu()
    {
        playerController.frontLeft.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.01f);
        playerController.frontRight.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.01f);
        playerController.GetComponentInChildren<ParticleSystem>().Stop();

        homeButton.DOScale(0.9f, 0.2f);
        uiClick.Play();
        playerController.PlayerStartPosition();
        gameOverPanel.SetActive(false);
        // The road animator is switched off and the road is moved back to the origin.
        // MainMenuCloseAnim switches it on again and replays "asphalt" from frame 0.
        road.GetComponent<Animator>().enabled = false;
        road.transform.position = Vector3.zero;
        MainMenuOpenAnim();
    }

    #region MainMenu

    /// <summary>
    /// Disabling the trigger first stops repeated taps from starting the close sequence twice.
    /// </summary>
    void MainMenuCloseAnim()
    {
        taptoPlay.enabled = false;

        startPanelBestScoreText.DOFade(0f, 0.2f);
        // The game itself starts only after the left best-score half finishes its 0.2 s move
        // inward. Then the start panel drops by a full canvas height and is reset once it has left
        // the screen.
        startPanelBestScoreLeftSide.DOAnchorPosX(20, 0.2f).OnComplete(() =>
        {
            playerController.InitGame();
            road.GetComponent<Animator>().enabled = true;
            road.GetComponent<Animator>().Play("asphalt", 0, 0);
            startPanel.GetComponent<RectTransform>().DOAnchorPosY(-canvasRect.rect.height, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                MainMenuCloseAnimPoitions();
                whiteLine.SetActive(false);
            });
            startPanelBestScoreLeftSide.DOAnchorPosX(-150, 0.2f);
        });
        startPanelBestScoreRightSide.DOAnchorPosX(-20, 0.2f).OnComplete(() =>
        {
            startPanelBestScoreRightSide.DOAnchorPosX(150, 0.2f);
        });
        MenuButtonsCloseAnim();
    }

    /// <summary>
    /// Restores the start panel's layout off screen: the panel goes back to zero, the title to y
    /// 200 and the button to y -210. MainMenuOpenAnim can then tween them in from those positions.
    /// </summary>
    void MainMenuCloseAnimPoitions()
    {
        startPanel.SetActive(false);
        startPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        startPanelTitle.anchoredPosition = new Vector2(startPanelTitle.anchoredPosition.x, 200);
        tapToPlayButton.anchoredPosition = new Vector2(tapToPlayButton.anchoredPosition.x, -210);
    }

    /// <summary>
    /// Inverse of MainMenuCloseAnim. Each element overshoots its target and settles, for example
    /// the title goes to -60 and then to -40.
    /// </summary>
    void MainMenuOpenAnim()
    {
        startPanel.SetActive(true);
        whiteLine.SetActive(true);

        startPanel.GetComponent<Image>().DOFade(0.4f, 0.2f);
        // The tap trigger is re-enabled only after the title finishes settling, so the start panel
        // cannot be dismissed mid-animation.
        startPanelTitle.DOAnchorPosY(-60, 0.2f).OnComplete(() =>
        {
            startPanelTitle.DOAnchorPosY(-40, 0.2f).OnComplete(() =>
            {
                taptoPlay.enabled = true;
            });
        });

        // The white line is snapped to local y -4, then eased to -10 and settled at -9.
        whiteLine.transform.localPosition = new Vector3(whiteLine.transform.localPosition.x, -4, whiteLine.transform.localPosition.z);
        whiteLine.transform.DOLocalMoveY(-10f, 0.2f).OnComplete(() => whiteLine.transform.DOLocalMoveY(-9, 0.2f));

        startPanelBestScoreText.DOFade(1f, 0.2f);
        startPanelBestScoreLeftSide.DOAnchorPosX(20, 0.2f).OnComplete(() => startPanelBestScoreLeftSide.DOAnchorPosX(0, 0.2f));
        startPanelBestScoreRightSide.DOAnchorPosX(-20, 0.2f).OnComplete(() => startPanelBestScoreRightSide.DOAnchorPosX(0, 0.2f));

        tapToPlayButton.DOAnchorPosY(20, 0.2f).OnComplete(() => tapToPlayButton.DOAnchorPosY(0, 0.2f));

        // The level bar moves up to y 30, out of the gameplay view, and its fill goes back to the
        // starting 0.12.
        gamePlayLevelBar.DOAnchorPosY(-28, 0.2f).OnComplete(() =>
        {
            gamePlayLevelBar.DOAnchorPosY(30, 0.2f);
            playerController.levelBarFill.fillAmount = 0.12f;
        });

        MenuButtonsOpenAnim();
    }

    #region GameOverPanel

    /// <summary>
    /// Called from SetPanels when the run ended. The rate-us dialog is offered once, the first time
    /// a game over happens past level 5, and the "rateus" key stops it from appearing again.
    /// </summary>
    public void GameOverPanelOpenAnim()
    {
        gameOverPanel.SetActive(true);

        if (!PlayerPrefs.HasKey("rateus") && gameManager.currentLevel > 5)
        {
            OnRateUs();
            PlayerPrefs.SetString("rateus", "rateus show");
            PlayerPrefs.Save();
        }

        // The completion banner is shown only when the player covered at least 60% of the level.
        // It settles at y 210, which is what the y < 230 check in GameOverPanelCloseAnim looks
        // for.
        if (playerController.completePercent >= 60)
        {
            completePercent.text = playerController.completePercent.ToString() + "% COMPLETED";
            gameOverComplete.DOAnchorPosY(190, 0.2f).OnComplete(() => gameOverComplete.DOAnchorPosY(210, 0.2f));
        }

        // Ad and cross-promo logic runs after the panel fade, and only while the second-chance
        // panel is not showing.
        gameOverPanel.GetComponent<Image>().DOFade(0.4f, 0.2f).OnComplete(() =>
        {
            if (!secondChancePanel.active)
            {
                // Example: counts 1, 2, 3, then 4 requests an interstitial. The fifth game over
                // goes to 5, which resets to 1, so an ad is requested on every fourth counted game
                // over.
                gameOverCount++;
                print("gameOverCount " + gameOverCount);
                if (gameOverCount == 4)
                {
                    ShowInter();
                }
                else if (gameOverCount > 4)
                {
                    gameOverCount = 1;
                }
                AdMob.instance.GameOver();
                CrossPromo.instance.GameOver();
            }
        });

        gameOverScore.DOAnchorPosX(-20, 0.2f).OnComplete(() => gameOverScore.DOAnchorPosX(0, 0.2f));
        gameOverBestScoreLeftSide.DOAnchorPosX(20, 0.2f).OnComplete(() => gameOverBestScoreLeftSide.DOAnchorPosX(0, 0.2f));
        gameOverBestScoreRightSide.DOAnchorPosX(-20, 0.2f).OnComplete(() => gameOverBestScoreRightSide.DOAnchorPosX(0, 0.2f));
        gameOverBestScore.DOAnchorPosY(-20, 0.2f).OnComplete(() => gameOverBestScore.DOAnchorPosY(0, 0.2f));
        // Replay input stays disabled until the button has settled, and the new-skin popup appears
        // at that same moment if SkinManager flagged one.
        replayButton.DOAnchorPosY(20, 0.2f).OnComplete(() => replayButton.DOAnchorPosY(0, 0.2f).OnComplete(() =>
        {
            if (SkinManager.newSkinPopup)
            {
                newSkinPopup.SetActive(true);
            }

            replayButton.GetComponent<EventTrigger>().enabled = true;
        }));
        // Must come after gameOverPanel.SetActive(true) so MenuButtonsOpenAnim chooses the
        // game-over button set.
        MenuButtonsOpenAnim();
    }

    void GameOverPanelCloseAnim()
    {
        gameOverPanel.GetComponent<Image>().DOFade(0, 0.2f);

        // Moves the completion banner off screen to y 320 only if it was shown.
        if (gameOverComplete.anchoredPosition.y < 230)
        {
            gameOverComplete.DOAnchorPosY(190, 0.2f).OnComplete(() => gameOverComplete.DOAnchorPosY(320, 0.2f));
        }

        // The panel is deactivated when the score's exit tween ends, after its 0.2 s overshoot and
        // 0.2 s slide out.
        gameOverScore.DOAnchorPosX(-20, 0.2f).OnComplete(() => gameOverScore.DOAnchorPosX(170, 0.2f).OnComplete(() => gameOverPanel.SetActive(false)));
        gameOverBestScore.DOAnchorPosY(-20, 0.2f).OnComplete(() => gameOverBestScore.DOAnchorPosY(250, 0.2f));
        gameOverBestScoreLeftSide.DOAnchorPosX(20, 0.2f).OnComplete(() => gameOverBestScoreLeftSide.DOAnchorPosX(-150, 0.2f));
        gameOverBestScoreRightSide.DOAnchorPosX(-20, 0.2f).OnComplete(() => gameOverBestScoreRightSide.DOAnchorPosX(150, 0.2f));
        replayButton.GetComponent<EventTrigger>().enabled = false;
        replayButton.DOAnchorPosY(20, 0.2f).OnComplete(() => replayButton.DOAnchorPosY(-210, 0.2f));
        MenuButtonsCloseAnim();
    }

    /// <summary>
    /// The visible buttons depend on which panel is active at call time. The start panel gets the
    /// skin button, the game-over panel gets the home button, and with neither active the previous
    /// set stays. Killing tweens first stops a close tween's OnComplete from pulling the layout
    /// back down.
    /// </summary>
    void MenuButtonsOpenAnim()
    {
        buttonsLayout.DOKill(false);
        buttonsLayout.gameObject.SetActive(true);
        if (startPanel.active)
        {
            rateUsButton.gameObject.SetActive(true);
            settingsButton.gameObject.SetActive(true);
            socialButton.gameObject.SetActive(true);
            skinButton.gameObject.SetActive(true);
            homeButton.gameObject.SetActive(false);
        }
        else if (gameOverPanel.active)
        {
            rateUsButton.gameObject.SetActive(true);
            settingsButton.gameObject.SetActive(true);
            socialButton.gameObject.SetActive(true);
            skinButton.gameObject.SetActive(false);
            homeButton.gameObject.SetActive(true);
        }
        buttonsLayout.DOAnchorPosY(50, 0.2f).OnComplete(() => buttonsLayout.DOAnchorPosY(30, 0.2f));
    }

    /// <summary>
    /// Overshoots to y 50 and then drops to y -60, below the screen.
    /// </summary>
    void MenuButtonsCloseAnim()
    {
        buttonsLayout.DOKill(false);
        buttonsLayout.DOAnchorPosY(50, 0.2f).OnComplete(() => buttonsLayout.DOAnchorPosY(-60, 0.2f));
    }

    #endregion

    #region GamePlayPanel

    /// <summary>
    /// When gameOverPanel is still active (a replay), the level bar first leaves upward, has its
    /// fill reset to 0.12 and drops back to -18. Otherwise it just drops to -18.
    /// </summary>
    void GamePLayPanelOpenAnim()
    {
        gamePlayScore.DOKill(false);
        gamePlayPanel.SetActive(true);
        gamePlayScore.DOAnchorPosY(-47, 0.2f).OnComplete(() => gamePlayScore.DOAnchorPosY(-37, 0.2f));
        gamePlayPerfectBar.DOAnchorPosX(23, 0.2f).OnComplete(() => gamePlayPerfectBar.DOAnchorPosX(13, 0.2f));
        if (gameOverPanel.active)
        {
            gamePlayLevelBar.DOAnchorPosY(-28, 0.2f).OnComplete(() => gamePlayLevelBar.DOAnchorPosY(30, 0.2f).OnComplete(() =>
            {
                playerController.levelBarFill.fillAmount = 0.12f;
                gamePlayLevelBar.DOAnchorPosY(-28, 0.2f).OnComplete(() => gamePlayLevelBar.DOAnchorPosY(-18, 0.2f));
            }));
        }
        else
        {
            gamePlayLevelBar.DOAnchorPosY(-28, 0.2f).OnComplete(() => gamePlayLevelBar.DOAnchorPosY(-18, 0.2f));
        }
    }

    /// <summary>
    /// Score and perfect bar leave the screen. The score's exit tween then removes one object
    /// tagged "popScore" and deactivates the gameplay panel.
    /// </summary>
    void GamePLayPanelCloseAnim()
    {
        gamePlayScore.DOKill(false);
        gamePlayScore.DOAnchorPosY(-47, 0.2f).OnComplete(() => gamePlayScore.DOAnchorPosY(40, 0.2f).OnComplete(() => {
            Destroy(GameObject.FindGameObjectWithTag("popScore"));
            gamePlayPanel.SetActive(false);
        }));

        gamePlayPerfectBar.DOAnchorPosX(23, 0.2f).OnComplete(() => gamePlayPerfectBar.DOAnchorPosX(-40, 0.2f));
    }

    #endregion

    #region LevelCompletePanel

    /// <summary>
    /// Subscribed to RoadController.OnLevelComplete in Start. It stops the idle sound, hides the
    /// gameplay HUD and shows the level number just completed.
    /// </summary>
    public void LevelCompletePanelOpenAnim()
    {
        idleRaceSound.Stop();
        GamePLayPanelCloseAnim();
        levelTextOnComplete.text = gameManager.currentLevel.ToString();
        levelCompletePanel.SetActive(true);

        if (gameManager.newBest)
        {
            levelCompleteBestScore.SetActive(true);
        }
    }

    /// <summary>
    /// Called from PlayNextLevel. gameOverPanel is inactive on this path, so the level bar takes
    /// the simple drop-in path.
    /// </summary>
    public void LevelCompletePanelCloseAnim()
    {
        GamePLayPanelOpenAnim();
        levelCompletePanel.SetActive(false);

        levelCompleteBestScore.SetActive(false);
    }

    #endregion

    #endregion

    #region Settings

    /// <summary>
    /// Flips the settings state and then animates the sound and vibration buttons out with an
    /// elastic ease or back to the origin. The buttons are deactivated only when their closing
    /// tween completes.
    /// </summary>
    public void OnSettingsOpen()
    {
        isSettingsOpen = !isSettingsOpen;
        if (isSocialOpen)
        {
            OnSocialOpen();
        }

        if (isSettingsOpen)
        {
            soundButton.gameObject.SetActive(true);
            vibrationButton.gameObject.SetActive(true);
            soundButton.DOAnchorPos(new Vector2(35, 60), 0.3f).SetEase(Ease.OutElastic);
            vibrationButton.DOAnchorPos(new Vector2(-35, 60), 0.3f).SetEase(Ease.OutElastic);
            settingsFade.gameObject.SetActive(true);
        }
        else
        {
            soundButton.DOAnchorPos(new Vector2(0, 0), 0.1f).SetEase(Ease.Linear).OnComplete(() => soundButton.gameObject.SetActive(false));
            vibrationButton.DOAnchorPos(new Vector2(0, 0), 0.1f).SetEase(Ease.Linear).OnComplete(() => vibrationButton.gameObject.SetActive(false));
            settingsFade.DOFade(0, 0.2f).OnComplete(() => settingsFade.gameObject.SetActive(false));
        }
        settingsButton.DOScale(0.9f, 0.1f);
    }

    /// <summary>
    /// Flips the sound flag, sets mute on every listed AudioSource to match, and saves "soundON" or
    /// "soundOFF".
    /// </summary>
    public void SoundOnOFF()
    {
        soundButton.DOScale(0.8f, 0.1f);
        uiClick.Play();
        sound = !sound;
        if (sound)
        {
            soundButtonIconEnable.SetActive(true);
            soundButtonIconDisable.SetActive(false);

            OSTaudio.mute = false;
            uiClick.mute = false;
            startAcceleration.mute = false;
            carCrash.mute = false;
            carCrash2.mute = false;
            carCrash3.mute = false;
            mainEngine.mute = false;
            idleRaceSound.mute = false;

            PlayerPrefs.SetString("SOUND", "soundON");
            PlayerPrefs.Save();
        }
        else
        {
            soundButtonIconEnable.SetActive(false);
            soundButtonIconDisable.SetActive(true);

            OSTaudio.mute = true;
            uiClick.mute = true;
            startAcceleration.mute = true;
            carCrash.mute = true;
            carCrash2.mute = true;
            carCrash3.mute = true;
            mainEngine.mute = true;
            idleRaceSound.mute = true;

            PlayerPrefs.SetString("SOUND", "soundOFF");
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Flips the vibrate flag. Turning it on gives one sample pulse: Taptic impact where supported,
    /// otherwise the platform vibration. The choice is saved as "vibrateON" or "vibrateOFF".
    /// </summary>
    public void VibrationOnOff()
    {
        vibrationButton.DOScale(0.8f, 0.1f);
        uiClick.Play();
        vibrate = !vibrate;
        if (vibrate)
        {
            if (TapticManager.IsSupported()) //check if is setup correctly
            {
                TapticManager.Impact(ImpactFeedback.Medium);
            }
            else
            {
                Handheld.Vibrate();
            }
            vibrationButtonIconEnable.SetActive(true);
            vibrationButtonIconDisable.SetActive(false);

            PlayerPrefs.SetString("VIBRATE", "vibrateON");
            PlayerPrefs.Save();
        }
        else
        {
            vibrationButtonIconEnable.SetActive(false);
            vibrationButtonIconDisable.SetActive(true);

            PlayerPrefs.SetString("VIBRATE", "vibrateOFF");
            PlayerPrefs.Save();
        }
    }

    #endregion

    #region Social

    /// <summary>
    /// Stops the icon rotation while the social menu is open. Opening swaps in sprite 3 at half
    /// scale in white; closing restarts the rotation, which puts the rotating icons back.
    /// </summary>
    public void OnSocialOpen()
    {
        StopCoroutine("ChangeSocialButtonIcon");
        isSocialOpen = !isSocialOpen;
        uiClick.Play();

        if (isSettingsOpen)
        {
            OnSettingsOpen();
        }

        if (isSocialOpen)
        {
            // socialButtonIcons needs at least four sprites: 0 to 2 for the rotation and 3 for the
            // open state.
            socialButtonIcon.sprite = socialButtonIcons[3];
            socialButtonIcon.transform.DOScale(0.5f, 0.2f);
            socialButtonIcon.DOColor(Color.white, 0.2f);
            socialButtonIcon.SetNativeSize();
            facebookButton.gameObject.SetActive(true);
            instagramButton.gameObject.SetActive(true);
            twetterButton.gameObject.SetActive(true);
            facebookButton.DOAnchorPos(new Vector2(50, 55), 0.3f).SetEase(Ease.OutElastic);
            instagramButton.DOAnchorPos(new Vector2(0, 65), 0.3f).SetEase(Ease.OutElastic);
            twetterButton.DOAnchorPos(new Vector2(-50, 55), 0.3f).SetEase(Ease.OutElastic);
            socialFade.gameObject.SetActive(true);
        }
        else
        {
            facebookButton.DOAnchorPos(new Vector2(0, 0), 0.1f).SetEase(Ease.Linear).OnComplete(() => facebookButton.gameObject.SetActive(false));
            instagramButton.DOAnchorPos(new Vector2(0, 0), 0.1f).SetEase(Ease.Linear).OnComplete(() => instagramButton.gameObject.SetActive(false));
            twetterButton.DOAnchorPos(new Vector2(0, 0), 0.1f).SetEase(Ease.Linear).OnComplete(() => twetterButton.gameObject.SetActive(false));
            socialFade.DOFade(0, 0.2f).OnComplete(() => socialFade.gameObject.SetActive(false));
            StartCoroutine("ChangeSocialButtonIcon");
        }
        socialButton.DOScale(0.9f, 0.1f);
    }

    /// <summary>
    /// Shows the current rotating icon at scale 0.3 in buttonsColor and advances the index: 0, 1,
    /// 2, then back to 0. After a real-time 2 s wait it shrinks the icon to zero and starts itself
    /// again, unless the social menu has opened.
    /// </summary>
    private IEnumerator ChangeSocialButtonIcon()
    {
        socialButtonIcon.sprite = socialButtonIcons[socialButtonIconID];
        socialButtonIcon.transform.DOScale(0.3f, 0.2f);
        socialButtonIcon.DOColor(buttonsColor, 0.2f);
        socialButtonIcon.SetNativeSize();

        socialButtonIconID++;
        if (socialButtonIconID == 3)
        {
            socialButtonIconID = 0;
        }
        // Real-time wait, so the rotation keeps going even if Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(2f);
        if (!isSocialOpen)
        {
            socialButtonIcon.transform.DOScale(0f, 0.2f).OnComplete(() => StartCoroutine("ChangeSocialButtonIcon"));
        }
    }

    public void OnFacebookButton()
    {
        uiClick.Play();
        facebookButton.DOScale(0.8f, 0.1f);
        StartCoroutine(OpenFacebookPage());
    }

    public void OnInstagramButton()
    {
        uiClick.Play();
        instagramButton.DOScale(0.8f, 0.1f);
        StartCoroutine(OpenInstagramPage());
    }

    public void OnTwetterButton()
    {
        uiClick.Play();
        twetterButton.DOScale(0.8f, 0.1f);
        StartCoroutine(OpenTwitterPage());
    }

    /// <summary>
    /// Tries the app scheme URL first and waits 1 s of real time. If the app was paused in that
    /// second, OnApplicationPause set leftApp and nothing more happens. Otherwise the web URL is
    /// opened as a fallback.
    /// </summary>
    IEnumerator OpenFacebookPage()
    {
        leftApp = false;
        Application.OpenURL("fb://page/1000000000000000");
        yield return new WaitForSecondsRealtime(1f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://facebook.com/jalrotra/");
        }
    }

    /// <summary>
    /// Same app-then-web fallback as OpenFacebookPage, for the Instagram profile.
    /// </summary>
    IEnumerator OpenInstagramPage()
    {
        leftApp = false;
        Application.OpenURL("instagram://user?username=jalrotragames");
        yield return new WaitForSecondsRealtime(1f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://instagram.com/jalrotragames/");
        }
    }

    /// <summary>
    /// Same app-then-web fallback as OpenFacebookPage, for the Twitter profile.
    /// </summary>
    IEnumerator OpenTwitterPage()
    {
        leftApp = false;
        Application.OpenURL("twitter://user?user_id=1000000000");
        yield return new WaitForSecondsRealtime(1f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://twitter.com/jalrotra");
        }
    }

    /// <summary>
    /// Runs on both pause and resume with any pauseStatus. Either way it marks that focus left the
    /// game during the social-link wait.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        leftApp = true;
    }

    #endregion

    #region Skins

    /// <summary>
    /// Closes any open social or settings menu, then slides the view one screen to the left.
    /// </summary>
    public void SkinButton()
    {
        if (isSocialOpen)
        {
            OnSocialOpen();
        }
        if (isSettingsOpen)
        {
            OnSettingsOpen();
        }
        skinPanel.SetActive(true);
        uiClick.Play();
        // An orthographic camera's view is 2 * orthographicSize tall and that times aspect wide.
        // Example: size 5 at aspect 0.5625 moves the camera 5.625 units, exactly one view width.
        Camera.main.transform.DOMoveX(2 * Camera.main.orthographicSize * Camera.main.aspect, 0.5f);
        startPanel.GetComponent<RectTransform>().DOAnchorPosX(-canvasRect.rect.width, 0.5f);
        if (tapdaqLarge.gameObject.active)
        {
            tapdaqLarge.DOAnchorPosX(-canvasRect.rect.width, 0.5f);
        }
        menuButtonsPanel.GetComponent<RectTransform>().DOAnchorPosX(-canvasRect.rect.width, 0.5f);
        skinPanel.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f);
    }

    /// <summary>
    /// Reverses SkinButton: the camera returns to x 0 and the panels to 0. The skin panel goes back
    /// one canvas width to the right and is deactivated when its slide ends.
    /// </summary>
    public void SkinButtonClose()
    {
        menuButtonsPanel.SetActive(true);
        skinPanelBackButton.DOScale(0.9f, 0.1f);
        uiClick.Play();
        Camera.main.transform.DOMoveX(0, 0.5f);
        startPanel.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f);
        menuButtonsPanel.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f);
        if (tapdaqLarge.gameObject.active)
        {
            tapdaqLarge.DOAnchorPosX(0, 0.5f);
        }
        skinPanel.GetComponent<RectTransform>().DOAnchorPosX(canvasRect.rect.width, 0.5f).OnComplete(() => skinPanel.SetActive(false));
    }

    #endregion

    #region NoAds

    public void NoAdsButton()
    {
        uiClick.Play();
        noAdsButton.DOScale(0.9f, 0.1f);
        isNoAdsOpen = !isNoAdsOpen;
        if (isNoAdsOpen)
        {
            noAdsPopup.SetActive(true);
        }
        else
        {
            noAdsPopup.SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// Restoring works by setting each flag to the opposite of the saved value and calling its
    /// toggle, which flips it back and applies icons, mute states and prefs. Example: "soundOFF"
    /// sets sound to true, and SoundOnOFF makes it false and mutes everything. With no saved key,
    /// the defaults stay untouched.
    /// </summary>
    void LoadSettings()
    {
        if (PlayerPrefs.HasKey("SOUND") && PlayerPrefs.GetString("SOUND") == "soundON")
        {
            sound = false;
            SoundOnOFF();
        }
        if (PlayerPrefs.HasKey("SOUND") && PlayerPrefs.GetString("SOUND") == "soundOFF")
        {
            sound = true;
            SoundOnOFF();
        }

        if (PlayerPrefs.HasKey("VIBRATE") && PlayerPrefs.GetString("VIBRATE") == "vibrateON")
        {
            vibrate = false;
            VibrationOnOff();
        }
        if (PlayerPrefs.HasKey("VIBRATE") && PlayerPrefs.GetString("VIBRATE") == "vibrateOFF")
        {
            vibrate = true;
            VibrationOnOff();
        }
    }

    /// <summary>
    /// Press-down feedback for any button; the release handlers scale the buttons back below 1.
    /// </summary>
    public void UIButtonDownAnim(RectTransform button)
    {
        button.DOScale(1.1f, 0.1f);
    }

    /// <summary>
    /// Clears the static flag so GameOverPanelOpenAnim will not show this popup again until
    /// SkinManager sets it.
    /// </summary>
    public void CloseNewSkinPopup()
    {
        SkinManager.newSkinPopup = false;
        newSkinPopup.SetActive(false);
    }

    /// <summary>
    /// Used both by the rate-us button and automatically from GameOverPanelOpenAnim.
    /// </summary>
    public void OnRateUs()
    {
        rateUsButton.DOScale(0.9f, 0.1f);
        uiClick.Play();
        rateUsDialog.Show();
    }

    public void OnRateUsDialogYes()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.jalrotra.outrace");
    }

    public void OpenSecondChance()
    {
        secondChancePanel.SetActive(true);
        StartCoroutine("SecondChanceTimer");
    }

    /// <summary>
    /// Counts 3 s of scaled time down and sets the bar fill to timer / 3, so at 1.5 s left it is
    /// 0.5. It forces timeScale to 1 so the countdown advances. Each frame it hides the buttons and
    /// game-over panel, which the game-over animation may have just shown.
    /// </summary>
    IEnumerator SecondChanceTimer()
    {
        float timer = 3f;
        Time.timeScale = 1;
        while (timer >= 0f)
        {
            buttonsLayout.gameObject.SetActive(false);
            gameOverPanel.SetActive(false);
            timer -= Time.deltaTime;
            secondChanceBarFill.fillAmount = timer / 3f;
            yield return null;
        }
        // Reached only if the timer ran out. If the panel is still up, the second chance is
        // withdrawn and the game-over UI comes back.
        if (secondChancePanel.active)
        {
            secondChancePanel.SetActive(false);
            playerController.giveSecondChance = false;
            gameOverPanel.SetActive(true);
            buttonsLayout.gameObject.SetActive(true);
        }
    }

    public void PlaySecondChanceVideo()
    {
        // Requests the "rewardedVideo" placement. Whatever happens after the video is handled by
        // UnityAds, not here.
        StartCoroutine(UnityAds.instance.ShowAd("rewardedVideo", -1));
    }

    /// <summary>
    /// Stops the countdown and resumes the run through Taptoplay, with playSecondChance telling the
    /// player controller this is a continued run.
    /// </summary>
    public void PlaySecondChance()
    {
        StopCoroutine("SecondChanceTimer");
        secondChancePanel.SetActive(false);
        playerController.playSecondChance = true;
        Taptoplay();
    }

    /// <summary>
    /// Same end state as the timer expiring, but without changing
    /// playerController.giveSecondChance.
    /// </summary>
    public void SkipSecondChance()
    {
        StopCoroutine("SecondChanceTimer");
        secondChancePanel.SetActive(false);
        gameOverPanel.SetActive(true);
        buttonsLayout.gameObject.SetActive(true);
    }

    public void ShareButton()
    {
        shareButton.DOScale(0.7f, 0.1f);
        uiClick.Play();

        IOSSocialManager.Instance.ShareMedia(string.Format(SHARE_STRING, gameManager.score), null);
    }

    /// <summary>
    /// Does nothing once no-ads is enabled. Otherwise it tries the preferred network first and
    /// falls back to the other if that one has nothing ready. A shown AdMob interstitial is
    /// followed by a new request so the next one can load.
    /// </summary>
    public void ShowInter()
    {
        if (!NoAds.noAdsEnabled)
        {
            print("ShowINTER");
            if (showUnityAds)
            {
                if (Advertisement.IsReady("video"))
                {
                    StartCoroutine(UnityAds.instance.ShowAd("video", -1));
                }
                else if (AdMob.instance.interstitial.IsLoaded())
                {
                    print("ADMOB INTER");
                    AdMob.instance.interstitial.Show();
                    AdMob.instance.RequestInterstitial();
                }
            }
            else
            {
                print("ADMOB INTER SHOW");
                if (AdMob.instance.interstitial.IsLoaded())
                {
                    print("ADMOB INTER");
                    AdMob.instance.interstitial.Show();
                    AdMob.instance.RequestInterstitial();
                }
                else if (Advertisement.IsReady("video"))
                {
                    StartCoroutine(UnityAds.instance.ShowAd("video", -1));
                }
            }
            // Flips even when neither network had an ad ready, so the preference still alternates
            // on each call.
            showUnityAds = !showUnityAds;
        }
    }


    public void ApplicationExitDialod()
    {
        quitDialog.Show();
    }

    public void OnApplicationExitYes()
    {
        Application.Quit();
    }

    /// <summary>
    /// Back key handling closes the topmost layer first: skin popup, skin panel, new-skin popup,
    /// social menu, settings menu. Only when none is open does it show the quit dialog.
    /// </summary>
    public void AndroidBackButton()
    {
        if (SkinManager.instance.skinPopup.active)
        {
            SkinManager.instance.ClosePopup();
        }
        else if (skinPanel.active)
        {
            SkinButtonClose();
        }
        else if (newSkinPopup.active)
        {
            CloseNewSkinPopup();
        }
        else if (isSocialOpen)
        {
            OnSocialOpen();
        }
        else if (isSettingsOpen)
        {
            OnSettingsOpen();
        }
        else
        {
            ApplicationExitDialod();
        }
    }
}
