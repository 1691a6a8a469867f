/*
 * Holds the run's score and level and shows them on the UI texts. Awake reads the saved level and
 * best score. PopScore makes the on-screen score copy that Update then refreshes every frame, and
 * SetBestScore saves a higher score under bestScore and shows it on both the start and game-over
 * texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public bool gameOver;
    public bool newBest;
    public int currentLevel = 1;
    public int score;

    [SerializeField] private Text startPanelBestScoreText, gameOverScore, gameOverBestScore;
    [SerializeField] private Text currentLevelText, nextLevelText;
    [SerializeField] private GameObject popScore;
    [SerializeField] private Transform gamePlayScore;
    private Text popScoreText;

    void Awake()
    {
        currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
        GetCurrentLevel();
        ShowBestScore();
    }

    void Update()
    {
        // Nothing is written until PopScore has made a copy, and later copies take over from the
        // earlier one.
        if (popScoreText)
        {
            popScoreText.text = score.ToString();
        }
    }

    public void GetCurrentLevel()
    {
        currentLevelText.text = currentLevel.ToString();
        nextLevelText.text = (currentLevel + 1).ToString();
    }

    public void PopScore()
    {
        GameObject pop = Instantiate(popScore);
        pop.transform.parent = gamePlayScore;
        popScoreText = pop.GetComponent<Text>();
    }

    public void SetBestScore()
    {
        // GetInt gives 0 when nothing is saved, so the first positive score is a best; a tie is
        // not.
        newBest = score > PlayerPrefs.GetInt("bestScore");
        if (newBest)
        {
            PlayerPrefs.SetInt("bestScore", score);
            PlayerPrefs.Save();
        }
        gameOverScore.text = score.ToString();
        ShowBestScore();
    }

    void ShowBestScore()
    {
        startPanelBestScoreText.text = PlayerPrefs.GetInt("bestScore").ToString();
        gameOverBestScore.text = startPanelBestScoreText.text;
    }
}
