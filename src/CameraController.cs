/*
 * Moves this camera each LateUpdate toward a point derived from the player-tagged object. That
 * point is midway to the mouse, midway to the player's current target, midway to a boss, or the
 * player itself. It is clamped to bounds taken from the generated level size or, in a boss arena,
 * from the matching cameraDefaults entry, and is then approached by interpolation. Shake takes
 * over movement by clearing controled until its coroutine ends. Scroll input only changes zoomMod.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private Transform target;
    public bool controled = true;
    public float smooth = 0.25f;
    public float zoomMod;
    [HideInInspector]
    public Vector2 minPosition;
    private Vector2 maxPosition;
    Vector2 targetPosition;
    GenerationManager generationManager;
    private bool clampFounded;
    public bool smartCamera = true;
    private GameManager gameManager;
    private Camera cam;
    private PlayerInputManager PIM;
    public bool clampCamera;
    public bool shake;
    public bool dialogueOffset;
    private Transform bossTransform;
    private PlayerController PC;
    public bool useBossArenaOffset = true;
    public List<CameraCustomSettings> cameraDefaults;

    // ADS ID
    private const string adUnitIdStatic = "YOUR_STATIC_AD_UNIT_ID";
    private const string adUnitIdRewarded = "YOUR_REWARDED_AD_UNIT_ID";

    void Awake()
    {
        // Cached once, because LateUpdate reads orthographicSize from it to size the bounds.
        cam = GetComponent<Camera>();
        InitDontDestroyManager();
        // Starts on the player, so the first smoothed frames do not travel in from elsewhere.
        if (FindObjectOfType<PlayerController>())
        {
            transform.position = FindObjectOfType<PlayerController>().transform.position;
        }
    }

    void InitDontDestroyManager()
    {
    }

    void OnLevelWasLoaded(int level)
    {
        // A newly loaded scene starts without the dialogue offset, and the camera jumps to the
        // player again.
        dialogueOffset = false;

        if (FindObjectOfType<PlayerController>())
        {
            transform.position = FindObjectOfType<PlayerController>().transform.position;
        }
    }

    void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Scrolling up lowers zoomMod, which stays between -0.6 and 0.6; from 0.5, a scroll of
            // -0.3 gives 0.8, clamped to 0.6.
            zoomMod = (zoomMod - Input.GetAxis("Mouse ScrollWheel"));
            zoomMod = Mathf.Clamp(zoomMod, -0.6f, 0.6f);
        }
    }

    private Vector2 lastPosition;
    void LateUpdate()
    {
        // Managers are looked up lazily, and until a GameManager exists the whole frame is
        // skipped. The boss-arena setup inside runs only on that first successful lookup.
        if (gameManager == null)
        {
            gameManager = FindObjectOfType<GameManager>();
            if (!gameManager)
            {
                return;
            }

            PIM = FindObjectOfType<PlayerInputManager>();
            generationManager = FindObjectOfType<GenerationManager>();

            if (gameManager.BossArena)
            {
                // Takes the bounds from the entry for the current location. If several entries
                // match, the last wins; if none match, the bounds keep their previous values.
                foreach (CameraCustomSettings ccs in cameraDefaults)
                {
                    if (ccs.location == gameManager.location)
                    {
                        minPosition = ccs.minPosition;
                        maxPosition = ccs.maxPosition;
                    }
                }

                if(bossTransform == null)
                {
                    // Without a BossAI, bossTransform falls back to target; with one, the camera
                    // starts one unit below the boss.
                    if (!FindObjectOfType<BossAI>())
                    {
                        bossTransform = target;
                    }
                    else
                    {
                        bossTransform = FindObjectOfType<BossAI>().transform;
                        transform.position = bossTransform.position - Vector3.up;
                    }
                }
            }
        }

        if (!gameManager.BossArena)
        {
            // Outside arenas, the bounds follow the generated map and are recomputed every frame,
            // so any change to orthographicSize moves them. Example: size 5 on a 50 by 40 map
            // gives x from 8.5 to 40.5 and y from 6 to 33.
            minPosition.x = cam.orthographicSize * 1.5f + 1;
            minPosition.y = cam.orthographicSize + 1;
            maxPosition.x = generationManager.GEN.sizeX - 1 - cam.orthographicSize * 1.5f - 1;
            maxPosition.y = generationManager.GEN.sizeY - 1 - cam.orthographicSize - 1;
        }

        // Returns after the bounds update but before the z correction, so on the death screen
        // neither following nor z is applied.
        if (gameManager.screenState == GameManager.ScreenStates.DEATHSCREEN)
        {
            return;
        }

        if (target == null)
        {
            // The player is found by tag, and while none exists the frame ends early. Managers are
            // refreshed, and PC is cached for the target-following branch below.
            if(GameObject.FindGameObjectWithTag("Player"))
            {
                target = GameObject.FindGameObjectWithTag("Player").transform;

                gameManager = FindObjectOfType<GameManager>();
                generationManager = FindObjectOfType<GenerationManager>();
                PC = target.GetComponent<PlayerController>();

                // In a boss arena that uses the offset, the camera keeps its boss-based start
                // instead of jumping to the player.
                if (!gameManager.BossArena || !useBossArenaOffset)
                {
                    transform.position = target.position;
                }
            }
            else
            {
                return;
            }
        }

        if (controled)
        {
            // The first matching mode wins: mouse aim, then the player's current target when
            // smartCamera is on, then the boss, else the player alone.
            if (gameManager.toMouseRotation)
            {
                Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                float limit = 1.5f;
                // The mouse point is held within 1.5 units of the player before averaging, so the
                // camera leads by at most 0.75. Example: player (10,10) and mouse (14,9) give
                // (11.5,9), so the target is (10.75,9.5).
                mousePos.x = Mathf.Clamp(mousePos.x, target.position.x - limit, target.position.x + limit);
                mousePos.y = Mathf.Clamp(mousePos.y, target.position.y - limit, target.position.y + limit);

                targetPosition = ((Vector2)target.position + mousePos) / 2;
            }
            else if (PC.playerTarget != null && smartCamera)
            {
                targetPosition = (target.position + PC.playerTarget.transform.position) / 2;
            }
            else if (gameManager.BossArena && useBossArenaOffset)
            {
                // Same lookup as in the first-time setup, repeated while bossTransform is still
                // missing.
                if (bossTransform == null)
                {
                    if (!FindObjectOfType<BossAI>())
                    {
                        bossTransform = target;
                    }
                    else
                    {
                        bossTransform = FindObjectOfType<BossAI>().transform;
                        transform.position = bossTransform.position - Vector3.up;
                    }
                }

                targetPosition = (target.position + bossTransform.position) / 2;
            }
            else
            {
                targetPosition = target.position;
            }

            // Clamping happens before the dialogue offset, so with the offset on, the camera can
            // settle up to 3 units past maxPosition.x.
            targetPosition.x = Mathf.Clamp(targetPosition.x, minPosition.x, maxPosition.x);
            targetPosition.y = Mathf.Clamp(targetPosition.y, minPosition.y, maxPosition.y);

            if(dialogueOffset)
            {
                targetPosition.x += 3f;
            }

            // The factor is smooth times 30 times frame time. At 0.25 and 60 fps that is 0.125,
            // closing an eighth of the gap each frame. LerpUnclamped overshoots on a frame long
            // enough to push the factor above 1.
            transform.position = Vector2.LerpUnclamped(transform.position, targetPosition, smooth * 30 * Time.deltaTime);

        }

        // The lerp works on Vector2, so assigning its result sets z to 0; z is forced back to -10
        // to keep the camera behind the scene.
        if (transform.position.z != -10)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -10);
        }

    }

    public void Stop()
    {
        // Ending a shake mid-way skips the coroutine's own reset, so controled is restored here.
        StopAllCoroutines();
        controled = true;
    }

    public void Shake(float time, float str)
    {
        if (shake)
        {
            // Strength is scaled to 70 percent, and the call does nothing while shake is off.
            StartCoroutine(ShakeCoroutine(time, str * 0.7f));
        }
    }

    IEnumerator ShakeCoroutine(float time, float str)
    {
        // A shake requested while another runs, or while controled is false, ends at once with no
        // effect.
        if (controled)
        {
            controled = false;
            float next = Time.time + time;
            while (next > Time.time)
            {
                // Each step jitters from the current position by up to str on each axis, kept
                // within the bounds. Lerp with 1 places the camera exactly on that point.
                targetPosition = transform.position;
                targetPosition.x = Mathf.Clamp(targetPosition.x + Random.Range(-str, str), minPosition.x, maxPosition.x);
                targetPosition.y = Mathf.Clamp(targetPosition.y + Random.Range(-str, str), minPosition.y, maxPosition.y);
                transform.position = Vector2.Lerp(transform.position, targetPosition, 1f);

                if (transform.position.z != -10)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, -10);
                }

                // At timeScale 0, Time.time stops advancing and the end time would never be
                // reached, so breaking out here restores control.
                if(Time.timeScale == 0)
                {
                    break;
                }

                yield return new WaitForFixedUpdate();
            }
            controled = true;
        }
    }
}
