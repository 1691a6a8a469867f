using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays OUTRACE through the start's own scene and commands, 50 frames a second, with its own saved settings.
public class GameTests : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.GetTempFileName();

    public GameTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        Console.SetOut(output);
        Program.frameTime = 0.02f;
        NoAds.noAdsEnabled = false;
        Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
        Assert.Empty(Engine.errors);
    }

    void Start()
    {
        Scene.Load();
        Run("wait 1");
    }

    void Start(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        Start();
    }

    // what the commands return and what the game writes meanwhile
    string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        string returned = string.Concat(commands.Select(Program.Command));
        return output.ToString().Substring(from) + returned;
    }

    static string Screen => Program.Command("screen");

    static bool Shows(string name) => Screen.Split('\n')[0].Split(' ').Contains(name);

    static T Get<T>(string name) where T : class => Scene.Get<T>(name);

    static int Score => Get<GameManager>("gameManager").score;

    // a crash, the second chance played, and a crash that ends the run
    string GameOver() => Run("tap Taptoplay", "wait 1", "crash", "wait 0.5", "tap PlaySecondChanceVideo", "wait 1", "crash", "wait 1");

    static int Count(string said, string line) => Regex.Matches(said, Regex.Escape(line)).Count;

    [Fact]
    public void StartShowsTheMenuWithTheSavedRoadPack()
    {
        Start("roadNumber", 3);
        Sprite icon = Get<Image>("socialButtonIcon").sprite;
        string screen = Screen;
        Assert.StartsWith("startPanel ", screen);
        Assert.Contains("startPanelBestScoreText: 0\ncurrentLevelText: 1\n", screen);
        Assert.True(Get<GameObject>("carParticle3").activeSelf);
        Assert.False(Get<GameObject>("carParticle1").activeSelf);
        Assert.Same(Get<Texture>("pack3RoadTextureOffset"), Get<Material>("roadMaterial").mainTexture);
        Assert.Same(Get<Sprite>("pack3RoadTextureSkinMenu"), Get<Image>("skinPanelBackground").sprite);
        Run("wait 2.5");
        Assert.NotSame(icon, Get<Image>("socialButtonIcon").sprite);
    }

    [Fact]
    public void TapToPlayStartsTheRoadTheMusicAndTheTrees()
    {
        Run("tap Taptoplay", "wait 2");
        Assert.StartsWith("gamePlayPanel\n", Screen);
        Assert.True(Get<Animator>("road").enabled && Get<Animator>("road").speed > 0.5f);
        Assert.Same(Get<Texture>("pack1RoadTextureBlur"), Get<Material>("roadMaterial").mainTexture);
        Assert.True(Get<AudioSource>("OSTaudio").isPlaying);
        Assert.True(Get<ParticleSystem>("carParticle1").isPlaying);
        Assert.NotEmpty(Get<RoadController>("road").existEnvironments);
    }

    [Fact]
    public void TreesStandOnOneSideOnRoadSeven()
    {
        Start("roadNumber", 7);
        Run("tap Taptoplay", "wait 1");
        Assert.NotEmpty(Get<RoadController>("road").existEnvironments);
        Assert.All(Get<RoadController>("road").existEnvironments, tree => Assert.Equal(-4.5f, tree.transform.localPosition.x));
    }

    [Fact]
    public void RacingFillsTheLevelBarAndCountsTheScore()
    {
        Run("tap Taptoplay", "wait 10");
        var player = Get<PlayerController>("playerController");
        Assert.InRange(player.completePercent, 20, 60);
        Assert.Equal(0.12f + 0.88f * player.completePercent / 100, player.levelBarFill.fillAmount, 3);
        int score = Score;
        Assert.Contains("popScore: " + score + "\n", Screen);
        Run("wait 1");
        Assert.True(Score > score);
    }

    [Fact]
    public void CrashEndsTheRunWithANewBest()
    {
        string said = Run("tap Taptoplay", "wait 3", "crash", "wait 4");
        Assert.Contains("Vibrate", said);
        Assert.True(Get<AudioSource>("carCrash").isPlaying);
        Assert.Equal(0, Get<Animator>("road").speed);
        string screen = Screen;
        Assert.StartsWith("gameOverPanel newBestScore ", screen);
        Assert.Contains(" homeButton ", screen);
        Assert.Contains("gameOverScore: " + Score + "\n", screen);
        Assert.Equal(Score, PlayerPrefs.GetInt("bestScore"));
    }

    [Fact]
    public void GameOverShowsPercentCompletedFromSixtyPercentAndKeepsTheBest()
    {
        Run("tap Taptoplay", "wait 17", "crash", "wait 4");
        int best = Score;
        Assert.Matches("completePercent: [6-9][0-9]% COMPLETED", Screen);
        Run("tap Taptoplay", "wait 5", "crash", "wait 4");
        string screen = Screen;
        Assert.DoesNotContain("COMPLETED", screen);
        Assert.StartsWith("gameOverPanel bestScore ", screen);
        Assert.Equal(best, PlayerPrefs.GetInt("bestScore"));
    }

    [Fact]
    public void SecondChanceVideoGoesOnWithTheRunOnce()
    {
        Run("tap Taptoplay", "wait 5", "crash", "wait 1");
        var player = Get<PlayerController>("playerController");
        int score = Score, percent = player.completePercent;
        Assert.True(Shows("secondChancePanel"));
        Assert.Contains("Unity Ads: rewardedVideo", Run("tap PlaySecondChanceVideo", "wait 2"));
        Assert.True(Shows("gamePlayPanel"));
        Assert.True(Score > score && player.completePercent >= percent);
        Run("crash", "wait 1");
        Assert.True(Shows("gameOverPanel") && !Shows("secondChancePanel"));
    }

    [Fact]
    public void SecondChanceSkippedOrRunOutShowsGameOver()
    {
        Run("tap Taptoplay", "wait 1", "crash", "wait 0.5", "tap SkipSecondChance");
        Assert.True(Shows("gameOverPanel") && !Shows("secondChancePanel"));
        Run("tap Taptoplay", "wait 1", "crash", "wait 2");
        Assert.True(Shows("secondChancePanel") && !Shows("gameOverPanel"));
        Run("wait 1.5");
        Assert.True(Shows("gameOverPanel") && !Shows("secondChancePanel"));
    }

    [Fact]
    public void FinishingALevelShowsLevelComplete()
    {
        Run("tap Taptoplay", "wait 30");
        Assert.StartsWith("levelCompletePanel levelCompleteBestScore ", Screen);
        Assert.Contains("levelTextOnComplete: 1\n", Screen);
        Assert.True(Get<EventTrigger>("nextLevelButton").enabled);
        Assert.True(Get<ParticleSystem>("finishParticleLeft").isPlaying);
    }

    [Fact]
    public void LevelCompleteWaitsForTheFinishLineToReachTheCar()
    {
        Get<Transform>("playerController").position = new Vector3(0, 8, 0);
        Run("tap Taptoplay", "wait 30");
        Assert.True(Shows("finishLine"));
        Assert.False(Shows("levelCompletePanel"));
    }

    [Fact]
    public void NextLevelRaisesTheLevelAndWrapsTheRoadAfterNine()
    {
        Start("roadNumber", 8);
        Run("tap Taptoplay", "wait 30", "tap PlayNextLevel", "wait 30", "tap PlayNextLevel", "wait 1");
        Assert.Equal(3, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("roadNumber"));
        Assert.True(Get<GameObject>("carParticle1").activeSelf);
        Assert.False(Get<GameObject>("carParticle9").activeSelf);
        Assert.StartsWith("gamePlayPanel\n", Screen);
        Assert.Contains("currentLevelText: 3\n", Screen);
    }

    [Fact]
    public void HomeBringsBackTheMainMenu()
    {
        Run("tap Taptoplay", "wait 3", "crash", "wait 4");
        Get<Transform>("playerController").position = new Vector3(1, 1, 0);
        Run("tap GoToMainMenu", "wait 1");
        Assert.StartsWith("startPanel ", Screen);
        Assert.False(Get<Animator>("road").enabled);
        Assert.Equal(0.12f, Get<Image>("levelBarFill").fillAmount);
        Assert.Equal(new Vector3(0, 1, 0), Get<Transform>("playerController").position);
    }

    [Fact]
    public void SoundAndVibrationSettingsAreSavedAndRestored()
    {
        Run("tap OnSettingsOpen");
        Assert.True(Shows("soundButton"));
        Run("tap SoundOnOFF", "tap VibrationOnOff", "tap OnSettingsOpen", "wait 1");
        Assert.False(Shows("soundButton"));
        Start();
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), source => Assert.True(source.mute));
        Assert.False(Get<MenuManager>("menuManager").vibrate);
        Assert.Contains("Vibrate", Run("tap VibrationOnOff"));
    }

    [Fact]
    public void SocialButtonOpensTheAppThenTheWebPage()
    {
        Run("tap OnSocialOpen");
        Assert.True(Shows("facebookButton"));
        string said = Run("tap OnFacebookButton", "wait 1.5");
        Assert.Contains("OpenURL fb://", said);
        Assert.Contains("OpenURL https://facebook.com/", said);
    }

    [Fact]
    public void WebPageStaysClosedWhenTheAppWasLeft()
    {
        string said = Run("tap OnTwetterButton", "pause", "resume", "wait 1.5");
        Assert.Contains("OpenURL twitter://", said);
        Assert.DoesNotContain("https://twitter.com", said);
    }

    [Fact]
    public void ReachedSkinUnlocksAtGameOverAndStaysUnlocked()
    {
        Start("currentLevel", 2);
        Run("tap Taptoplay", "wait 1", "crash", "wait 1");
        Assert.True(Shows("newSkinPopup"));
        Run("tap CloseNewSkinPopup");
        Assert.False(Shows("newSkinPopup"));
        Start();
        Run("tap SkinButton", "wait 1");
        Assert.True(Shows("skinPanel"));
        Assert.Equal(1, Get<SkinID>("skin1").Unlocked);
        Assert.True(Get<GameObject>("skin1notification").activeSelf);
        Assert.Equal(0, Get<SkinID>("skin2").Unlocked);
        Run("tap SkinButtonClose", "wait 1");
        Assert.False(Shows("skinPanel"));
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        Run("tap OnRateUs");
        Assert.True(Shows("rateUsDialog"));
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.jalrotra.outrace", Run("tap OnRateUsDialogYes"));
        Assert.False(Shows("rateUsDialog"));
    }

    [Fact]
    public void RateUsAsksOnceAtGameOverPastLevelFive()
    {
        Start("currentLevel", 5);
        Run("tap Taptoplay", "wait 1", "crash", "wait 1");
        Assert.False(Shows("rateUsDialog"));
        Start("currentLevel", 6);
        Run("tap Taptoplay", "wait 1", "crash", "wait 1");
        Assert.True(Shows("rateUsDialog"));
        Run("tap SkipSecondChance", "tap Taptoplay", "wait 1", "crash", "wait 1");
        Assert.False(Shows("rateUsDialog"));
    }

    [Fact]
    public void InterstitialEveryFourthGameOverTakingTurnsUnlessNoAds()
    {
        string said = GameOver() + GameOver() + GameOver();
        Assert.Equal(0, Count(said, "AdMob: interstitial"));
        said += GameOver();
        Assert.Equal(1, Count(said, "AdMob: interstitial"));
        said += GameOver() + GameOver() + GameOver() + GameOver();
        Assert.Equal(1, Count(said, "AdMob: interstitial"));
        Assert.Equal(1, Count(said, "Unity Ads: video"));
        NoAds.noAdsEnabled = true;
        said = GameOver() + GameOver() + GameOver() + GameOver();
        Assert.DoesNotContain("AdMob", said);
        Assert.DoesNotContain("Unity Ads: video", said);
    }

    [Fact]
    public void ShareSaysTheRunsScore()
    {
        Run("tap Taptoplay", "wait 3", "crash", "wait 4");
        Assert.Contains("Share: OMG! I scored " + Score + " points in #OUTRACE!", Run("tap ShareButton"));
    }

    [Fact]
    public void NoAdsPopupOpensAndClosesAndAdsStayOn()
    {
        Run("tap NoAdsButton");
        Assert.True(Shows("noAdsPopup"));
        Run("tap NoAdsButton");
        Assert.False(Shows("noAdsPopup"));
        Assert.False(NoAds.noAdsEnabled);
    }

    [Fact]
    public void BackAsksToQuitAndYesQuits()
    {
        Run("back");
        Assert.True(Shows("quitDialog"));
        Assert.Contains("Quit", Run("tap OnApplicationExitYes"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void BackClosesWhatIsOpenInOrder()
    {
        Run("tap SkinButton", "wait 1");
        Get<GameObject>("skinPopup").SetActive(true);
        Get<GameObject>("newSkinPopup").SetActive(true);
        Run("back");
        Assert.True(!Shows("skinPopup") && Shows("skinPanel"));
        Run("back", "wait 1");
        Assert.True(!Shows("skinPanel") && Shows("newSkinPopup"));
        Run("tap OnSocialOpen", "back");
        Assert.True(!Shows("newSkinPopup") && Shows("facebookButton"));
        Run("back", "wait 1", "tap OnSettingsOpen", "wait 1");
        Assert.True(!Shows("facebookButton") && Shows("soundButton"));
        Run("back", "wait 1");
        Assert.False(Shows("soundButton") || Shows("quitDialog"));
        Run("back");
        Assert.True(Shows("quitDialog"));
    }

    [Fact]
    public void CrossPromoShowsItsAdAtGameOverAndHidesOnPlay()
    {
        Assert.Contains("Tapdaq: impression MediumRectangle", output.ToString());
        Image image = Get<Image>("largeImageGameObject");
        Assert.Equal(new Vector2(300, 250), image.rectTransform.sizeDelta);
        Assert.Equal(250, image.sprite.texture.height);
        Assert.Contains("Tapdaq: click", Run("tap OnClick"));
        GameOver();
        Assert.True(Shows("tapdaqLarge"));
        Assert.Contains("Tapdaq: impression", Run("tap Taptoplay", "wait 1"));
        Assert.False(Shows("tapdaqLarge"));
    }

    [Fact]
    public void FpsShowsTheFrameTime()
    {
        Run("wait 1");
        Assert.Contains("fps: 20.0 ms (50 fps)\n", Screen);
    }
}
