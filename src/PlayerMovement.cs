/*
 * Controls the player character. UI buttons set input flags (jump held, side), and FixedUpdate
 * turns them into eased horizontal motion and impulse jumps. Physics components are added only by
 * activate, which must run before the player can move. Collision callbacks decide, by tag, whether
 * the player landed on top of an object; a landing awards bonus points and triggers tile or pencil
 * behaviour, while hazards call die. die writes the run's statistics to PreferenceManager and ends
 * the game after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    public Character ch;
    public GameObject deadBodyPrefab;

    public GameObject comicPrefab;

    private GameObject comic;
    private Canvas canvas;
    private Animator animator;
    private Rigidbody2D rigidBody;
    private GameManager gameManager;
    private CameraShake cameraShake;
    private AudioManager audioManager;
    private BoxCollider2D boxCollider2D;
    private CameraController cameraController;
    private SpawnTileManager spawnTileManager;
    private PreferenceManager prefManager;
    private Text scoreText;
    private Text pointsText;

    /// <summary>
    /// Set by the jump button and held until release, so keeping it pressed makes the player jump
    /// again on each landing.
    /// </summary>
    private bool jumpButtonDown = false;

    public bool dead = false;
    public bool jumped = false;
    public bool active = false;
    /// <summary>
    /// Requested direction: -1 none, 0 left, 1 right.
    /// </summary>
    public int side = -1;

    /// <summary>
    /// donutsPicked is the displayed total, starting from the saved count; currentDonutsPicked and
    /// currentTotalJumps cover this run only and are added to lifetime stats in die.
    /// </summary>
    public int donutsPicked = 0;
    private int currentDonutsPicked;
    private int currentTotalJumps;

    /// <summary>
    /// Highest score of this run; it never decreases.
    /// </summary>
    public int currentRecord = 0;

    public bool isOnTile = true;
    public float jumpSpeed;
    public float sideSpeed;
    public float slowSideSpeed;

    public float mass;
    public float gravityScale;

    /// <summary>
    /// Signed factor, roughly -1 to 1, that scales currentSideSpeed and changes by 0.2 per physics
    /// step.
    /// </summary>
    private float horizontalSpeed = 0;
    private float currentSideSpeed;
    private float maxHorizontalSpeed = 1f;
    private float speed = 0.2f;
    private float decreaseFactor = .2f;

    private bool isFirstMovement = true;

    public GameObject bonusText;
    public int bonusPoints = 0;
    /// <summary>
    /// Upper bounds of the random bonus for each landing type; the award falls between half the
    /// bound and the bound.
    /// </summary>
    private int bonusPointsColorizeTile = 100;
    private int bonusPointsPencil = 30;
    private int bonusPointsUselessTile = 5;

    private static Dictionary<string, int> primaryValues;
    private static Dictionary<string, int> secondaryValues;

    void Start()
    {
        canvas = Object.FindObjectOfType<Canvas>();
        cameraShake = Object.FindObjectOfType<CameraShake>();
        gameManager = Object.FindObjectOfType<GameManager>();
        audioManager = Object.FindObjectOfType<AudioManager>();
        prefManager = Object.FindObjectOfType<PreferenceManager>();
        cameraController = Object.FindObjectOfType<CameraController>();
        spawnTileManager = Object.FindObjectOfType<SpawnTileManager>();
        pointsText = GameObject.FindGameObjectWithTag("DonutPointsText").GetComponent<Text>();
        
        GetComponent<SpriteRenderer>().sprite = ch.sprite;

        donutsPicked = prefManager.getDonut();
        pointsText.text = "" + donutsPicked;
    }

    /// <summary>
    /// Uses the character's own jump, side and mass values when differentProperties is set,
    /// otherwise the inspector mass and gravity scale; it needs rigidBody, so it runs from
    /// activate.
    /// </summary>
    private void initializeCharacterParameters()
    {
        if (ch.differentProperties)
        {
            jumpSpeed = ch.jumpSpeed;
            sideSpeed = ch.sideSpeed;
            rigidBody.mass = ch.mass;
            slowSideSpeed = ch.slowSideSpeed;
        } 
        else
        {
            rigidBody.mass = mass;
            rigidBody.gravityScale = gravityScale;
        }
    }

    public void activate()
    {
        comic = Instantiate(comicPrefab, comicPrefab.transform.position, Quaternion.identity);
        comic.transform.SetParent(transform);

        // The Rigidbody2D and BoxCollider2D are added here, so the player has no physics body
        // until activation.
        gameObject.AddComponent<Rigidbody2D>();
        boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
        rigidBody = GetComponent<Rigidbody2D>();
        rigidBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;

        initializeCharacterParameters();

        scoreText = GameObject.FindGameObjectWithTag("HeightText").GetComponent<Text>();

        showMessage();

        active = true;
    }

    void Update()
    {
        if (active && !dead)
        {
            // Compares the unfloored height with the record, then stores the floored one; e.g. y =
            // 410 and bonus 35 give 20.5 + 35 > 0, so the record becomes 20 + 35 = 55.
            if(( transform.position.y / 20 + bonusPoints) > currentRecord)
            {
                currentRecord = Mathf.FloorToInt(transform.position.y / 20) + bonusPoints;
                scoreText.text = "" +  currentRecord;
            }
        }
    }

    public void showMessage()
    {
        if(comic != null)
        {
            comic.GetComponent<SpriteRenderer>().sprite = FindObjectOfType<MessageManager>().getMessage();
            comic.GetComponent<Animator>().SetTrigger("FadeIn");
        }
    }

    public void hideMessage()
    {
        if(comic != null)
        {
            comic.GetComponent<Animator>().SetTrigger("FadeOut");
        }
    }

    private void checkFirstMovement()
    {
        if (isFirstMovement)
        {
            hideMessage();
            isFirstMovement = false;
        }
    }

    public void onJumpButtonDown()
    {
       
        jumpButtonDown = true;

        checkFirstMovement();
    }

    public void onJumpButtonUp()
    {
        jumpButtonDown = false;
    }

    public void goLeft()
    {
        side = 0;
        checkFirstMovement();
    }
    public void goRight()
    {
        side = 1;
        checkFirstMovement();
    }

    public void stopHorizontalSpeed()
    {
        side = -1;
    }

    void FixedUpdate()
    {
        if (active)
        {
            // Full side speed only while vertical velocity is exactly zero, slowSideSpeed
            // otherwise.
            currentSideSpeed = rigidBody.velocity.y == 0 ? sideSpeed : slowSideSpeed;

            // Each step moves horizontalSpeed 0.2 toward the held side until it reaches ±1; from
            // rest, holding right gives 0.2, 0.4 and so on, about 1 after five steps.
            if (horizontalSpeed < maxHorizontalSpeed && side == 1)
            {
                horizontalSpeed += speed;
            }
            else if (horizontalSpeed > -maxHorizontalSpeed && side == 0)
            {
                horizontalSpeed -= speed;
            }

            else if (side == -1 && horizontalSpeed != 0)
            {
                // With no side held the speed decays by 0.2 per step and snaps to 0 once within
                // ±0.2; from 1 it goes 0.8, 0.6, 0.4, about 0.2, then 0.
                if (horizontalSpeed > 0)
                {
                    horizontalSpeed -= decreaseFactor;
                }
                else if (horizontalSpeed < 0)
                {
                    horizontalSpeed += decreaseFactor;
                }

                if (horizontalSpeed >= -decreaseFactor && horizontalSpeed <= decreaseFactor)
                {
                    horizontalSpeed = 0;
                }
            }
            transform.Translate(new Vector2(Time.deltaTime * currentSideSpeed * horizontalSpeed, 0));

            if (jumpButtonDown && !jumped && isOnTile)
            {
                // Exactly zero vertical velocity is also required, so no jump starts while the
                // body is still rising or falling.
                if (rigidBody.velocity.y == 0)
                {
                    audioManager.playJumpSound();
                    rigidBody.AddForce(new Vector2(0, jumpSpeed), ForceMode2D.Impulse);
                    jumped = true;
                    currentTotalJumps++;
                    // Each jump clears both spawn flags on the SpawnTileManager.
                    spawnTileManager.pencilSpawnThisLevel = false;
                    spawnTileManager.shurikenSpawnThisLevel = false;
                }
            }

            if (transform.position.y < cameraController.getMinPosition())
            {
                die();
            }
        }
    }

    /// <summary>
    /// Extra upward impulse of 1.5 × jumpSpeed, applied without the jump checks and added to the
    /// current velocity.
    /// </summary>
    public void jumpBounce()
    {
        rigidBody.AddForce(new Vector2(0, jumpSpeed * 1.5f), ForceMode2D.Impulse);
    }

    private void increaseBonusPoints(Transform target, int points)
    {
        // Integer Random.Range excludes its upper bound, hence points + 1; a bound of 30 yields 15
        // to 30, and 5 yields 2 to 5.
        points = Random.Range(points / 2, points + 1);
        Vector3 bonusPos = new Vector3(transform.position.x + Random.Range(-20f, 20f), transform.position.y - Random.Range(0f, 20f), transform.position.z);
        var text = Instantiate(bonusText, bonusPos, Quaternion.identity);

        scoreText.GetComponent<Animator>().SetTrigger("Blink");
        text.GetComponent<Text>().text = "" + points;
        bonusPoints += points;

        text.transform.SetParent(GameObject.FindGameObjectWithTag("PointsCanvas").transform);
        // After reparenting to the points canvas, the label's local position is set from the
        // target's world position.
        text.transform.localPosition = new Vector3(target.position.x, target.position.y, target.position.z);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject collisionObject = collision.gameObject;

        switch (collisionObject.tag)
        {

            case "ColorizeTile":
            case "BounceTile":

                // A landing counts only when the player's collider bottom is at or above the tile
                // collider's top; side hits do nothing.
                if (boxCollider2D.bounds.min.y >= collisionObject.GetComponent<BoxCollider2D>().bounds.max.y)
                {
                    // isVisited is read before behave runs, so the colorize bonus is paid on the
                    // first landing only.
                    if (collisionObject.CompareTag("ColorizeTile") && collisionObject.GetComponent<TileBehavior>().isVisited == false)
                    {
                        increaseBonusPoints(collision.transform, bonusPointsColorizeTile);
                    }

                    collisionObject.GetComponent<TileBehavior>().behave();

                    isOnTile = true;
                    jumped = false;

                }

                break;

            case "Tile":
            case "CloudTile":
            case "UselessTile":
            case "AlterningTile":
                // These tags compare with the tile's transform position rather than its collider
                // top; every landing asks the spawner for enemies.
                if (boxCollider2D.bounds.min.y > collisionObject.transform.position.y)
                {
                    isOnTile = true;
                    jumped = false;

                    spawnTileManager.spawnEnemies();

                    collisionObject.GetComponent<TileBehavior>().behave();
                    
                    // The useless-tile bonus has no visited check and is paid on every landing.
                    if (collisionObject.CompareTag("UselessTile"))
                    {
                        increaseBonusPoints(collision.transform, bonusPointsUselessTile);
                    }
                }
                break;

            case "Pencil":
                // Any pencil contact after a jump shakes the camera, whether it is a landing or a
                // side hit.
                if (jumped)
                {
                    cameraShake.startShake();
                }

                if (boxCollider2D.bounds.min.y >= collisionObject.transform.position.y)
                {
                    isOnTile = true;
                    jumped = false;
                    // Parenting to the pencil carries the player along with it; OnCollisionExit2D
                    // clears the parent.
                    transform.SetParent(collisionObject.transform);

                    if(collisionObject.GetComponent<PencilMovement>().isVisited == false)
                    {
                        increaseBonusPoints(collision.transform, bonusPointsPencil);
                    }

                    collisionObject.GetComponent<PencilMovement>().behave();


                }
                else if (boxCollider2D.bounds.min.y <= collisionObject.transform.position.y)
                {
                    // A hit from below or from the side kills only when the player's left edge is
                    // at or left of the pencil's left edge; the dead check stops the death counter
                    // from rising after death.
                    if (boxCollider2D.bounds.min.x <= collisionObject.GetComponent<BoxCollider2D>().bounds.min.x 
                        && !dead)
                    {
                        prefManager.increaseDeathByPencil();
                        die();
                    }
                }
                break;

            case "MovingTile":
                if (boxCollider2D.bounds.min.y > collisionObject.transform.position.y)
                {
                    transform.SetParent(collisionObject.transform);
                    isOnTile = true;
                    jumped = false;
                }
                break;

            case "SpineTile":
                if (boxCollider2D.bounds.min.y >= collisionObject.GetComponent<BoxCollider2D>().bounds.max.y 
                    && !dead)
                {
                    prefManager.increaseDeathBySpine();
                    die();
                    
                }

                break;

            case "Shuriken":
                if (!dead)
                {
                    prefManager.increaseDeathByShuriken();
                    die();
                }
                break;
        }


    }

    /// <summary>
    /// Leaving a tile clears isOnTile only after a jump, so walking off an edge keeps isOnTile
    /// true; leaving a pencil or moving tile also clears the parent.
    /// </summary>
    void OnCollisionExit2D(Collision2D collision)
    {
        switch (collision.gameObject.tag)
        {
            case "ColorizeTile":
            case "BounceTile":
            case "Tile":
            case "CloudTile":
            case "UselessTile":
            case "AlterningTile":
                if (jumped)
                {
                    isOnTile = false;
                }
                break;

            case "Pencil":
                transform.SetParent(null);
                if (jumped)
                {
                    isOnTile = false;
                }
                break;

            case "MovingTile":
                transform.SetParent(null);
                if (jumped)
                {
                    isOnTile = false;
                }

                break;
        }

    }

    private void die()
    {
        // The guard makes the stat updates and effects run once, even if several hazards hit.
        if (!dead)
        {
            dead = true;
            active = false;

            //Update shared preferences
            prefManager.increasePlayNumber();
            // Only this run's counters go into the lifetime totals; currentRecord is added as
            // height.
            prefManager.increaseTotalDonutsPicked(currentDonutsPicked);
            prefManager.increaseTotalJumps(currentTotalJumps);
            prefManager.increaseTotalHeight(currentRecord);

            //Effects
            cameraShake.startBigBigShake();
            FindObjectOfType<CameraController>().changeRandomBackgroundColor();

            audioManager.playExplosionSound();
            audioManager.playGameOverSound();
            audioManager.changeBackgroundTrack();

            // The dead body appears 3 units left of and 29 units below the player.
            Vector2 deadBodySpawnPosition = new Vector2(transform.position.x - 3, transform.position.y - 30 + 1);
            Instantiate(deadBodyPrefab, deadBodySpawnPosition, Quaternion.identity);

            cameraController.active = false;
            GetComponent<SpriteRenderer>().enabled = false;

            StartCoroutine(callGameEndAfter(1.5f));
            cameraShake.startSlowMotion();
            
        }
    }

    IEnumerator callGameEndAfter(float time)
    {
        yield return new WaitForSeconds(time);

        gameObject.SetActive(false);
        gameManager.gameEnd();
    }

    public void increaseDonutsPicked()
    {
        audioManager.playDonutsPickupSound();
        currentDonutsPicked++;
        donutsPicked++;
        pointsText.text = "" + donutsPicked;
    }

    /// <summary>
    /// True when dead, or when the jump button is up and vertical velocity is exactly zero.
    /// </summary>
    public bool isPlayerVerticalStill()
    {
        return !(jumpButtonDown || rigidBody.velocity.y != 0) || dead;
    }
}
