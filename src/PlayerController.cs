/*
 * Drives a level. InitGame starts or resumes a run, and Update turns the road animation's speed
 * into distance, percent, bar fill and score. Reaching 100 percent or hitting an obstacle stops
 * driving, and the driving flag makes each of these end a run only once. A crash saves the score,
 * unlocks skins, marks game over and, on a fresh run, offers the second chance through
 * MenuManager; setting playSecondChance before InitGame makes the next run resume.
 */
using TapticPlugin;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [SerializeField] public GameObject frontLeft, frontRight;
    [SerializeField] public Image levelBarFill;
    public int completePercent;
    public bool giveSecondChance, playSecondChance;

    [SerializeField] private GameManager gameManager;
    [SerializeField] private RoadController roadController;
    [SerializeField] private float levelLength = 20f;

    private float distance;
    private bool driving;
    private Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        if (!driving)
        {
            return;
        }
        // Distance grows by the animation speed per second of scaled time. For example,
        // levelLength 20 and distance 5 give 25 percent, a fill of 0.12 + 0.88 × 0.25 = 0.34, and
        // a score of 500.
        distance += roadController.anim.speed * Time.deltaTime;
        completePercent = Mathf.Min(100, (int)(distance / levelLength * 100));
        levelBarFill.fillAmount = 0.12f + 0.88f * completePercent / 100f;
        gameManager.score = (int)(distance * 100);
        // Only the frame that reaches 100 ends the level, because driving is cleared at once.
        if (completePercent == 100)
        {
            driving = false;
            gameManager.SetBestScore();
            roadController.StartCoroutine(roadController.SpeedZeroFinish());
        }
    }

    public void InitGame()
    {
        // A second chance keeps distance and score and only clears both flags, so the resumed run
        // offers no further second chance.
        if (playSecondChance)
        {
            playSecondChance = false;
            giveSecondChance = false;
        }
        else
        {
            distance = 0;
            completePercent = 0;
            gameManager.score = 0;
            giveSecondChance = true;
            roadController.EnvironmentGenerator();
        }
        gameManager.gameOver = false;
        gameManager.newBest = false;
        gameManager.PopScore();
        roadController.speedUp = true;
        roadController.currentParticle.Play();
        driving = true;
    }

    public void PlayerStartPosition()
    {
        transform.position = startPosition;
    }

    void OnTriggerEnter(Collider obstacle)
    {
        if (!driving)
        {
            return;
        }
        driving = false;
        roadController.speedZero = true;
        roadController.currentParticle.Stop();
        MenuManager.instance.carCrash.Play();
        if (MenuManager.instance.vibrate)
        {
            if (TapticManager.IsSupported())
            {
                TapticManager.Impact(ImpactFeedback.Medium);
            }
            else
            {
                Handheld.Vibrate();
            }
        }
        gameManager.SetBestScore();
        SkinManager.instance.UnlockSkins();
        gameManager.gameOver = true;
        if (giveSecondChance)
        {
            MenuManager.instance.OpenSecondChance();
        }
        MenuManager.instance.SetPanels();
    }
}
