/*
 * Moves the player block in straight lines by swipes and paints the tiles it passes over. Update
 * reads a held touch or mouse drag, picks its dominant axis and, once past the pixel threshold,
 * calls FindTargetPos. That raycasts for the first collider on the ground layers in that direction
 * and starts GoToTargetPosCoroutine. isMoving blocks new swipes until the coroutine ends. The
 * coroutine collects diamonds, copies the player's material onto tiles below, and asks
 * LevelManager whether the level is complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [Header(" Managers ")]

    public LevelManager levelManager;

    [Header(" Player Control ")]
    public float moveSpeed;
    private Vector2 pressedPos;
    private Vector2 releasedPos;

    public float swipeDetectionThreshold;

    [Header(" Movement Control ")]
    [HideInInspector] public bool isMoving = true;

    public LayerMask ground;
    public LayerMask diamondMask;

    [Header(" Player Renderer ")]
    public MeshRenderer playerMeshRenderer;

    public Color[] playerColors;

    private Material playerMaterial;

    private Animator animator;

    private string animToPlay;

    public TrailRenderer trailRenderer;

    [Header(" Effects ")]

    public ParticleSystem paintParticles;

    public ParticleSystem diamondParticles;

    public GameObject skinRoot;

    public bool isStart;

    void Start()
    {
        PlayerPrefs.SetInt("Skin_0", 1);
        // The Inspector value is a divisor and becomes a pixel distance here: a width of 1080 with
        // a value of 10 gives 108. Running this a second time would divide again.
        swipeDetectionThreshold = Screen.width / swipeDetectionThreshold;
        // Reading .material gives this renderer its own material instance, which
        // SetRandomPlayerColor recolours and the coroutine assigns to tiles.
        playerMaterial = playerMeshRenderer.material;

        animator = GetComponent<Animator>();

        for (int i = 0; i < skinRoot.transform.childCount; i++)
        {
            // Only the child whose index equals the stored skin stays active.
            if (i == GameController.CurrentSkin)
            {
                skinRoot.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                skinRoot.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            // The swipe starts on press and is checked every frame while held, so the move begins
            // mid-drag instead of on release.
            if (!isMoving)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    pressedPos = GetCorrectedMousePosition();

                }
                else if (Input.GetMouseButton(0))
                {
                    releasedPos = GetCorrectedMousePosition();

                    float distanceX = Mathf.Abs(releasedPos.x - pressedPos.x);
                    float distanceY = Mathf.Abs(releasedPos.y - pressedPos.y);

                    // The larger axis wins; screen up and down map to world forward and back.
                    if (distanceX > distanceY)
                    {
                        if (distanceX > swipeDetectionThreshold)
                        {
                            isMoving = true;
                            if (releasedPos.x > pressedPos.x)
                            {
                                FindTargetPos(Vector3.right);
                                animToPlay = "Right";
                            }
                            else
                            {
                                FindTargetPos(Vector3.left);
                                animToPlay = "Left";
                            }
                        }
                    }
                    else
                    {
                        if (distanceY > swipeDetectionThreshold)
                        {
                            isMoving = true;
                            if (releasedPos.y > pressedPos.y)
                            {
                                FindTargetPos(Vector3.forward);
                                animToPlay = "Front";
                            }
                            else
                            {
                                FindTargetPos(Vector3.back);
                                animToPlay = "Back";
                            }
                        }

                    }


                }
            }
        }
    }

    private void FindTargetPos(Vector3 dir)
    {
        // Resetting the press point lets the next swipe measure from where the finger is now.
        pressedPos = GetCorrectedMousePosition();
        RaycastHit ray;
        Physics.Raycast(transform.position, dir, out ray, Mathf.Infinity, ground);

        if (ray.collider != null)
        {
            paintParticles.Play();
            // The target is one unit short of the hit object: a hit at (0,0,5) while moving
            // forward gives a target of (0,0,4).
            StartCoroutine(GoToTargetPosCoroutine(ray.collider.transform.position - dir));
        }
    }

    IEnumerator GoToTargetPosCoroutine(Vector3 targetPos)
    {
        Vibrator vibrator = new Vibrator();
        while (transform.position != targetPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, moveSpeed * Time.deltaTime);
            RaycastHit ray;
            // Only the first diamond within 0.5 units is taken per step; others are taken on later
            // steps if still in range.
            Collider[] diamonds = Physics.OverlapSphere(transform.position, 0.5f, diamondMask);
            if (diamonds.Length != 0)
            {
                CollectDiamond(diamonds[0]);
            }

            Physics.Raycast(transform.position, Vector3.down, out ray, Mathf.Infinity);

            if (ray.collider != null)
            {
                // Assigning the player's material paints the tile below in the player's colour.
                ray.collider.GetComponent<MeshRenderer>().material = playerMeshRenderer.material;
                if (levelManager.CheckIfLevelCompleted())
                {
                    transform.position = ray.collider.transform.position + Vector3.up;
                    paintParticles.Stop();
                    // This also ends the running coroutine, so the code after the loop is skipped
                    // and isMoving stays true, keeping input locked after the win.
                    StopAllCoroutines();
                    vibrator.vibrate(100);
                    SoundManger.Instance.PlaySound("Success");
                }
            }

            // Asks for about half a frame, which in practice resumes on the next frame.
            yield return new WaitForSeconds(Time.deltaTime / 2f);
        }

        // Reached only when MoveTowards lands exactly on the target.
        paintParticles.Stop();
        animator.Play(animToPlay);

        isMoving = false;
        vibrator.vibrate(10);
    }

    public void SetRandomPlayerColor()
    {
        playerMaterial.color = playerColors[Random.Range(0, playerColors.Length)];

        var paintParticlesMain = paintParticles.colorOverLifetime;
        // Paint particles fade from the new player colour toward white.
        paintParticlesMain.color = new ParticleSystem.MinMaxGradient(playerMaterial.color, Color.white );
    }

    public void CollectDiamond(Collider diamondCollider)
    {
        diamondParticles.transform.position = diamondCollider.transform.position;
        diamondParticles.Play();
        SoundManger.Instance.PlaySound("Coin");
        Destroy(diamondCollider.gameObject);
        // Integer Random.Range excludes the upper bound, so each diamond gives 5 to 10 coins.
        var coinNum = Random.Range(5, 11);
        Game.instance.AddCoin(coinNum);
        Game.instance.currentCoinNum += coinNum;
    }

    private Vector3 GetCorrectedMousePosition()
    {
        // Moves the origin to the screen centre. Swipes only compare two such points, so the
        // offset cancels out.
        return new Vector3(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height / 2,
            Input.mousePosition.z);
    }
}
