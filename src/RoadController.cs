/*
 * Drives a level's scrolling road through an Animator whose playback speed is the road speed, a
 * shared road material that switches between blurred and plain textures, and random scenery
 * prefabs parented to road segments. SelectPack must run first to choose one pack's textures,
 * scenery lists, side offset, colors and particle. Update polls the public speedUp and speedZero
 * flags and starts coroutines that ease the speed up or down, swapping blurred and plain assets at
 * set speeds. SpeedZeroFinish eases to a stop and brings in the finish line; Update then waits for
 * the player to reach it, plays the flag tweens and raises OnLevelComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class RoadController : MonoBehaviour
{
    /// <summary>
    /// Raised once per finish, from inside the left flag's first tween callback, after the player
    /// comes within 0.5 units vertically of the finish line.
    /// </summary>
    public delegate void LevelComplete();
    public static event LevelComplete OnLevelComplete;
    
    /// <summary>
    /// Start overwrites this with the object's own Animator and sets its speed to 0, so the road
    /// stands still until a speedUp request arrives.
    /// </summary>
    public Animator anim;
    [SerializeField] private PlayerController playerController;
    [SerializeField] private Image skinPanelBackground;
    /// <summary>
    /// One-shot requests: Update acts on a set flag in the next frame and clears it, so each new
    /// speed change needs the flag set again.
    /// </summary>
    public bool speedUp;
    public bool speedZero;

    #region Finish
    
    [Header("Finish")]
    [SerializeField] private GameObject finishLine;
    [SerializeField] private RectTransform finishTitle;
    [SerializeField] private RectTransform flagRight;
    [SerializeField] private RectTransform flagLeft;
    [SerializeField] private ParticleSystem finishParticleLeft;
    [SerializeField] private ParticleSystem finishParticleRight;
    [SerializeField] private UnityEngine.EventSystems.EventTrigger nextLevelButton;
    
    /// <summary>
    /// Set by FinishLineMove and cleared by Update on the first frame the player is near the line,
    /// so the flag sequence and the event run once per finish.
    /// </summary>
    bool finish;
    
    #endregion

    #region Packs

    [Header("InitPacks")] 
    [SerializeField] public bool pack1;
    [SerializeField] public bool pack2;
    [SerializeField] public bool pack3;
    [SerializeField] public bool pack4;
    [SerializeField] public bool pack5;
    [SerializeField] public bool pack6;
    [SerializeField] public bool pack7;
    [SerializeField] public bool pack8;
    [SerializeField] public bool pack9;
    
    [Header("Pack1")]
    [SerializeField] private Texture pack1RoadTextureBlur;
    [SerializeField] private Texture pack1RoadTextureOffset;
    [SerializeField] private Sprite pack1RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack1Color;
    [SerializeField] private List<GameObject> environmentPack1Prefab;
    [SerializeField] private List<GameObject> environmentPack1BlurPrefab;
    
    [Header("Pack2")]
    [SerializeField] private Texture pack2RoadTextureBlur;
    [SerializeField] private Texture pack2RoadTextureOffset;
    [SerializeField] private Sprite pack2RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack2Color;
    [SerializeField] private List<GameObject> environmentPack2Prefab;
    [SerializeField] private List<GameObject> environmentPack2BlurPrefab; 
    
    [Header("Pack3")]
    [SerializeField] private Texture pack3RoadTextureBlur;
    [SerializeField] private Texture pack3RoadTextureOffset;
    [SerializeField] private Sprite pack3RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack3Color;
    [SerializeField] private List<GameObject> environmentPack3Prefab;
    [SerializeField] private List<GameObject> environmentPack3BlurPrefab; 
    
    [Header("Pack4")]
    [SerializeField] private Texture pack4RoadTextureBlur;
    [SerializeField] private Texture pack4RoadTextureOffset;
    [SerializeField] private Sprite pack4RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack4Color;
    [SerializeField] private List<GameObject> environmentPack4Prefab;
    [SerializeField] private List<GameObject> environmentPack4BlurPrefab; 
    
    [Header("Pack5")]
    [SerializeField] private Texture pack5RoadTextureBlur;
    [SerializeField] private Texture pack5RoadTextureOffset;
    [SerializeField] private Sprite pack5RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack5Color;
    [SerializeField] private List<GameObject> environmentPack5Prefab;
    [SerializeField] private List<GameObject> environmentPack5BlurPrefab; 
    
    
    [Header("Pack6")]
    [SerializeField] private Texture pack6RoadTextureBlur;
    [SerializeField] private Texture pack6RoadTextureOffset;
    [SerializeField] private Sprite pack6RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack6Color;
    [SerializeField] private List<GameObject> environmentPack6Prefab;
    [SerializeField] private List<GameObject> environmentPack6BlurPrefab;
    
    [Header("Pack7")]
    [SerializeField] private Texture pack7RoadTextureBlur;
    [SerializeField] private Texture pack7RoadTextureOffset;
    [SerializeField] private Sprite pack7RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack7Color;
    [SerializeField] private List<GameObject> environmentPack7Prefab;
    [SerializeField] private List<GameObject> environmentPack7BlurPrefab; 
    
    
    [Header("Pack8")]
    [SerializeField] private Texture pack8RoadTextureBlur;
    [SerializeField] private Texture pack8RoadTextureOffset;
    [SerializeField] private Sprite pack8RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack8Color;
    [SerializeField] private List<GameObject> environmentPack8Prefab;
    [SerializeField] private List<GameObject> environmentPack8BlurPrefab; 
    
    [Header("Pack9")]
    [SerializeField] private Texture pack9RoadTextureBlur;
    [SerializeField] private Texture pack9RoadTextureOffset;
    [SerializeField] private Sprite pack9RoadTextureSkinMenu;
    [SerializeField] private Color carSkinSelectedPack9Color;
    [SerializeField] private List<GameObject> environmentPack9Prefab;
    [SerializeField] private List<GameObject> environmentPack9BlurPrefab; 
        
    [Header("RoadMaterials")]
    
    [SerializeField] private Material roadMaterial;
    [SerializeField] private GameObject roadPrefab;
    /// <summary>
    /// Indexed by pack number minus one: pack N activates carParticle[N-1], so the list needs at
    /// least as many entries as the highest pack in use.
    /// </summary>
    [SerializeField] private List<GameObject> carParticle;
    /// <summary>
    /// Every image here takes the selected pack's color in SelectPack.
    /// </summary>
    [SerializeField] private List<Image> selected;
    
    #endregion

    #region Environment
    
    /// <summary>
    /// Refers to the selected pack's environmentNormal or environmentBlur list itself, not a copy.
    /// EnvironmentGenerator spawns from whichever list is current when it is called, and its pack 7
    /// check compares these references.
    /// </summary>
    private List<GameObject> currentEnvironment;
    private List<GameObject> environmentBlur;
    private List<GameObject> environmentNormal;
    
    private Texture roadBlur;
    private Texture roadOffset;
    
    /// <summary>
    /// Road segments that receive scenery; each spawned object becomes a child of one of them.
    /// </summary>
    public List<GameObject> roads;
    /// <summary>
    /// Tracks every spawned scenery instance so the next EnvironmentGenerator call can destroy them
    /// all. It is created in Start, so generation must not run before Start.
    /// </summary>
    public List<GameObject> existEnvironments;

    #endregion

    #region Particle
    
    /// <summary>
    /// The particle system of the pack chosen in SelectPack.
    /// </summary>
    public ParticleSystem currentParticle;
    
    #endregion
    
    #region Tween
        
    /// <summary>
    /// Lets SpeedZeroFinish call FinishLineMove only once per slowdown; SpeedUp sets it back to
    /// true.
    /// </summary>
    private bool linemove = true;
    /// <summary>
    /// Scenery distance from the segment's center on local x; the left side uses the negative
    /// value.
    /// </summary>
    private float treesXPosition;

    #endregion

    [Header("PlayerToz")] 
    [SerializeField] private GameObject tozPack2;

    private void Start()
    {
        anim = GetComponent<Animator>();
        anim.speed = 0;
       
        existEnvironments = new List<GameObject>();
    }

    private void Update()
    {
        // Stopping all coroutines first keeps a running SpeedZero from fighting the new ease-up
        // over anim.speed.
        if (speedUp)
        {
            anim.Play("asphalt");
            
            StopAllCoroutines();
            StartCoroutine(SpeedUp());
            speedUp = false;
        }

        if (speedZero)
        {
            // Stopping SpeedUp here lets the slowdown start from whatever speed had been reached.
            StopAllCoroutines();
            StartCoroutine(SpeedZero());
            speedZero = false;
        }

        if (finish)
        {
            // Only world y is compared, so the check passes when the two y values are less than
            // 0.5 apart, whatever their x.
            if (Mathf.Abs(finishLine.transform.position.y - playerController.transform.position.y) < 0.5f)
            {
                // Cleared at once so that later frames, while the tweens still play, do not
                // restart the sequence.
                finish = false;

                flagLeft.gameObject.SetActive(true);
                flagRight.gameObject.SetActive(true);

                // The left flag turns to z 60 in 0.1 s. Then the finish effects start, the event
                // fires and a 0.5 s turn to z 360 follows. Only after that is the next-level
                // button enabled and the flag hidden, so the button stays off for about 0.6 s.
                flagLeft.DOLocalRotate(new Vector3(0, 180, 60), .1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(()=>
                {
                    finishTitle.transform.GetChild(0).gameObject.SetActive(true);
                    finishLine.transform.GetChild(0).gameObject.SetActive(true);
                    finishParticleLeft.Play();
                    finishParticleRight.Play();

                    if (OnLevelComplete != null)
                    {
                        OnLevelComplete();
                    }
                    
                    flagLeft.DOLocalRotate(new Vector3(0, 180, 360), .5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        nextLevelButton.enabled = true;
                        flagLeft.gameObject.SetActive(false);
                    });
                });

                // The right flag runs the same two-step rotation at y 0 and only hides itself; the
                // event and the button belong to the left flag's chain.
                flagRight.DOLocalRotate(new Vector3(0, 0, 60), .1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(()=>
                {
                    flagRight.DOLocalRotate(new Vector3(0, 0, 360), .5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(()=>
                    {
                        flagRight.gameObject.SetActive(false);
                    });
                });
            }
        }
    }

    /// <summary>
    /// Applies the pack picked by the pack1 to pack9 flags: textures, scenery lists, side offset,
    /// skin menu background, selection color and car particle. It starts on the plain offset
    /// texture and plain scenery, and only SpeedUp switches in the blur versions. If no flag is
    /// set, nothing changes.
    /// </summary>
    public void SelectPack()
    {
        if (pack1)
        {
            pack1 = false;
            treesXPosition = 4f;
            environmentBlur = environmentPack1BlurPrefab;
            environmentNormal = environmentPack1Prefab;
            roadBlur = pack1RoadTextureBlur;
            roadOffset = pack1RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack1RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack1Color;
            }

            // All particles go off before this pack's own particle is turned on, so a previous
            // pack's particle does not stay active.
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }
            
            carParticle[0].SetActive(true);
            currentParticle = carParticle[0].GetComponent<ParticleSystem>();
        }

        if (pack2)
        {
            pack2 = false;
            treesXPosition = 3.6f;
            environmentBlur = environmentPack2BlurPrefab;
            environmentNormal = environmentPack2Prefab;
            roadBlur = pack2RoadTextureBlur;
            roadOffset = pack2RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack2RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack2Color;
            }
            
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }
           
            carParticle[1].SetActive(true);
            currentParticle = carParticle[1].GetComponent<ParticleSystem>();
        }

        if (pack3)
        {
            pack3 = false;
            treesXPosition = 4.5f;
            environmentBlur = environmentPack3BlurPrefab;
            environmentNormal = environmentPack3Prefab;
            roadBlur = pack3RoadTextureBlur;
            roadOffset = pack3RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack3RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack3Color;
            }
            
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }

            carParticle[2].SetActive(true);
            currentParticle = carParticle[2].GetComponent<ParticleSystem>();
        }

        if (pack4)
        {
            pack4 = false;
            treesXPosition = 4.5f;
            environmentBlur = environmentPack4BlurPrefab;
            environmentNormal = environmentPack4Prefab;
            roadBlur = pack4RoadTextureBlur;
            roadOffset = pack4RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack4RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack4Color;
            }
            
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }
            
            carParticle[3].SetActive(true);
            currentParticle = carParticle[3].GetComponent<ParticleSystem>();
        }

        if (pack5)
        {
            pack5 = false;
            treesXPosition = 4.5f;
            environmentBlur = environmentPack5BlurPrefab;
            environmentNormal = environmentPack5Prefab;
            roadBlur = pack5RoadTextureBlur;
            roadOffset = pack5RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack5RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack5Color;
            }
            
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }

            carParticle[4].SetActive(true);
            currentParticle = carParticle[4].GetComponent<ParticleSystem>();
        }

        if (pack6)
        {
            pack6 = false;
            treesXPosition = 4.5f;
            environmentBlur = environmentPack6BlurPrefab;
            environmentNormal = environmentPack6Prefab;
            roadBlur = pack6RoadTextureBlur;
            roadOffset = pack6RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack6RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack6Color;
            }
            
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }
            
            carParticle[5].SetActive(true);
            currentParticle = carParticle[5].GetComponent<ParticleSystem>();
        }

        if (pack7)
        {
            pack7 = false;
            treesXPosition = 4.5f;
            environmentBlur = environmentPack7BlurPrefab;
            environmentNormal = environmentPack7Prefab;
            roadBlur = pack7RoadTextureBlur;
            roadOffset = pack7RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack7RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack7Color;
            }
            
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }

            carParticle[6].SetActive(true);
            currentParticle = carParticle[6].GetComponent<ParticleSystem>();
        }
        
        if (pack8)
        {
            pack8 = false;
            treesXPosition = 4.1f;
            environmentBlur = environmentPack8BlurPrefab;
            environmentNormal = environmentPack8Prefab;
            roadBlur = pack8RoadTextureBlur;
            roadOffset = pack8RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack8RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack8Color;
            }
            
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }
            
            carParticle[7].SetActive(true);
            currentParticle = carParticle[7].GetComponent<ParticleSystem>();
        }
        
        if (pack9)
        {
            pack9 = false;
            treesXPosition = 4.5f;
            environmentBlur = environmentPack9BlurPrefab;
            environmentNormal = environmentPack9Prefab;
            roadBlur = pack9RoadTextureBlur;
            roadOffset = pack9RoadTextureOffset;
            currentEnvironment = environmentNormal;
            roadMaterial.mainTexture = roadOffset;
            skinPanelBackground.sprite = pack9RoadTextureSkinMenu;
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i].color = carSkinSelectedPack9Color;
            }
            
            for (int i = 0; i < carParticle.Count; i++)
            {
                carParticle[i].SetActive(false);
            }

            carParticle[8].SetActive(true);
            currentParticle = carParticle[8].GetComponent<ParticleSystem>();
        }
    }

    
    #region EnvironmentCoroutine
    /// <summary>
    /// Resets the running state after a finish by hiding the finish line, the title and their first
    /// children, disabling the next-level button and setting linemove again. Each frame it then
    /// moves anim.speed toward 0.9 by the fraction Time.deltaTime of the remaining gap: 0.5 with
    /// deltaTime 0.02 becomes 0.5 + 0.4 × 0.02 = 0.508. Above 0.5 the blurred scenery list and road
    /// texture take over.
    /// </summary>
    IEnumerator SpeedUp()
    {
        finishLine.SetActive(false);
        finishTitle.gameObject.SetActive(false);
        finishTitle.transform.GetChild(0).gameObject.SetActive(false);
        finishLine.transform.GetChild(0).gameObject.SetActive(false);
        nextLevelButton.enabled = false;
        linemove = true;
        
        
        while (anim.speed < .9f)
        {
            if (anim.speed > .5)
            {
                currentEnvironment = environmentBlur;
                roadMaterial.mainTexture = roadBlur;
            }
            
            anim.speed = Mathf.Lerp(anim.speed, 0.9f, 1 * Time.deltaTime);
            
            yield return null;
        }
    }

    /// <summary>
    /// Each frame moves anim.speed toward 0 by twice deltaTime of the gap: 0.7 with deltaTime 0.02
    /// becomes 0.7 − 0.7 × 0.04 = 0.672. Below 0.7 the plain scenery and texture return.
    /// </summary>
    IEnumerator SpeedZero()
    {
        while (anim.speed > .05f)
        {
            if (anim.speed < .7)
            {
                currentEnvironment = environmentNormal;
                roadMaterial.mainTexture = roadOffset;
            }
            
            anim.speed = Mathf.Lerp(anim.speed, 0f, 2f * Time.deltaTime);

            yield return null;
            
        }
        
        // The ease only approaches zero, so the loop stops at 0.05 and the speed is then set to
        // exactly 0.
        anim.speed = 0;
    }

    /// <summary>
    /// End-of-level slowdown that callers start as a coroutine. It clears both request flags so
    /// Update starts no other speed change, then eases down at four times deltaTime, faster than
    /// SpeedZero. Below 0.7 it restores the plain assets. On the first frame below 0.4 it calls
    /// FinishLineMove, and linemove keeps that to one call.
    /// </summary>
    public IEnumerator SpeedZeroFinish()
    {
        speedUp = false;
        speedZero = false;
        
        StopAllCoroutines();
        
        while (anim.speed > .05f)
        {

            if (anim.speed < .7)
            {
                currentEnvironment = environmentNormal;
                roadMaterial.mainTexture = roadOffset;
            }

            if (anim.speed < .4 && linemove)
            {
                linemove = false;
                FinishLineMove();
            }
            
            anim.speed = Mathf.Lerp(anim.speed, 0f, 4f * Time.deltaTime);

            yield return null;
            
        }
        
        anim.speed = 0;
    }
    #endregion

    /// <summary>
    /// Arms the finish check in Update, shows the finish line and slides the title from anchored y
    /// 115 down to −50 over 0.5 s.
    /// </summary>
    void FinishLineMove()
    {
        finish = true;
        finishLine.SetActive(true);
        finishTitle.gameObject.SetActive(true);
        finishTitle.anchoredPosition = new Vector2(0, 115);
        finishTitle.DOAnchorPosY(-50f, 0.5f);

        #region ArıvatorKodu
        
        // The screen point is the horizontal middle, above the top edge by the line's local y
        // scale in pixels, at the near clip plane, so the line starts just off screen.
        // Screen.width / 2 is integer division: a width of 1081 gives 540.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(
            new Vector3(Screen.width / 2, Screen.height + finishLine.transform.localScale.y,
                Camera.main.nearClipPlane));
            
        
        // z is fixed at 1, whatever depth the conversion returned.
        finishLine.transform.position = new Vector3(worldPos.x, worldPos.y, 1);

        if (Camera.main.aspect < 0.5f)
        {
            finishLine.transform.DOLocalMoveY((finishLine.transform.localPosition.y - 5), 0.5f);
        }
        else
        {
            finishLine.transform.DOLocalMoveY((finishLine.transform.localPosition.y - 4), 0.5f);
        }
        #endregion
        
    }

    /// <summary>
    /// Replaces all scenery. It first destroys the previous set, then gives each road segment a
    /// 16-in-20 chance of scenery: Range(0,20) yields 0 to 19, and 0 to 15 pass. Each prefab is
    /// picked at random from currentEnvironment, made a child of the segment and placed at
    /// ±treesXPosition on x, y 5 and a random z from −9 to −7. SelectPack must have set
    /// currentEnvironment first.
    /// </summary>
    public void EnvironmentGenerator()
    {
        DeleteAllEnvironments();

        // An empty list returns after the old scenery is removed, which leaves the road bare
        // instead of asking Range(0, 0) for an index.
        if (currentEnvironment.Count == 0)
        {
            return;
        }
        
        for (int i = 0; i < roads.Count; i++)
        {
            int indikator = UnityEngine.Random.Range(0,20);

            if (indikator <= 15)
            {
                // The bound is drawn again on each pass, and the loop goes on while a fresh draw
                // from 1 to 9 is above j. It runs at least once, since every draw exceeds 0, and
                // at most nine times, since no draw exceeds 9.
                for (int j = 0; j < UnityEngine.Random.Range(1,10); j++)
                {
                    // 0 puts the object on the left side at negative x, and 1 on the right.
                    int side = UnityEngine.Random.Range(0,2);
                    
                    // Pack 7 scenery, plain or blurred, always goes on the left side.
                    if (currentEnvironment == environmentPack7Prefab || currentEnvironment == environmentPack7BlurPrefab)
                    {
                        print("7");
                        side = 0;
                    }
                    
                    int environmentIndex = UnityEngine.Random.Range(0, currentEnvironment.Count);
                    GameObject go = Instantiate(currentEnvironment[environmentIndex]);
                    
                    // Assigning parent keeps the world position, but localPosition is set right
                    // after, so the final position is relative to the road segment.
                    go.transform.parent = roads[i].transform;
                            
                    existEnvironments.Add(go);

                    if (side == 0)
                    {
                        go.transform.localPosition = new Vector3(-treesXPosition, 5, UnityEngine.Random.Range(-9f,-7f));
                    }

                    if (side == 1)
                    {
                        go.transform.localPosition = new Vector3(treesXPosition, 5, UnityEngine.Random.Range(-9f, -7f));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys every tracked instance and empties the list so that EnvironmentGenerator starts
    /// from no scenery.
    /// </summary>
    private void DeleteAllEnvironments()
    {
        for (int i = 0; i < existEnvironments.Count; i++)
        {
            Destroy(existEnvironments[i]);
        }

        existEnvironments.Clear();
    }
}
