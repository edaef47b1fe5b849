/*
 * Gives each spawned platform tile its runtime behaviour. It is reparented under the foreground
 * object and destroyed once the player climbs more than 400 units above it. behave() reacts
 * according to the GameObject tag. Cloud tiles start falling after a delay, bounce tiles launch
 * the player, useless tiles explode and vanish, and colorize tiles fire a one-time burst of music,
 * shake, colour and slow-motion effects. isVisited records the first behave() call so one-shot
 * effects do not repeat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileBehavior : MonoBehaviour
{
    public GameObject explosion;
    public bool isVisited;

    private GameObject player;
    private Rigidbody2D rb;
    private Animator anim;
    private AudioManager am;
    private int maxDistanceFromPlayer = 400;

    private void Start()
    {
        am = FindObjectOfType<AudioManager>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();

        player = GameObject.FindGameObjectWithTag("player");

        if (transform.parent == null)
        {
            transform.SetParent(GameObject.FindGameObjectWithTag("foreground").transform);
        }
    }

    private void Update()
    {
        if (player != null)
        {
            if (player.transform.position.y - transform.position.y > maxDistanceFromPlayer)
            {
                DestroyObject(gameObject);
            }
        }
    }

    public void behave()
    {
        switch (tag)
        {
            case "CloudTile":
                enableGravity(1.2f);
                break;
            // Not guarded by isVisited, so every call triggers the bounce again.
            case "BounceTile":
                anim.SetTrigger("Bouncing");
                player.GetComponent<PlayerMovement>().jumpBounce();
                break;
            case "UselessTile":
                showExplosion(0.3f);
                break;
            case "ColorizeTile":
                anim.SetTrigger("pressed");
                if (!isVisited)
                {
                    am.changeBackgroundTrack();
                    FindObjectOfType<CameraShake>().startBigShake();
                    am.playExplosionSound();
                    FindObjectOfType<CameraController>().changeRandomBackgroundColor();
                    FindObjectOfType<PreferenceManager>().increaseTotalPaintButton(1);
                    Instantiate(explosion, transform.position, Quaternion.identity);
                    FindObjectOfType<CameraShake>().startSlowMotion();
                }
                break;
            default:
                break;
        }
        // Set after the switch so the first call still sees false in the one-shot checks; setting
        // it earlier would suppress them.
        isVisited = true;
    }

    private void enableGravity(float waitFor = 0f)
    {
        if (!isVisited)
        {
            StartCoroutine(enableTileGravity(waitFor));
        }
    }

    private IEnumerator enableTileGravity(float time)
    {
        yield return new WaitForSeconds(time);
        // A Dynamic body with mass 60 and gravity scale 20 makes the tile drop quickly.
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.mass = 60;
        rb.gravityScale = 20;
    }

    private void showExplosion(float time = 0f)
    {
        if (!isVisited)
        {
            StartCoroutine(showExplosionCoroutine(time));
        }
    }

    private IEnumerator showExplosionCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        am.playExplosionSound();
        Instantiate(explosion, transform.position, Quaternion.identity);

        FindObjectOfType<CameraShake>().startShake();
        // Only the useless tile destroys itself after exploding.
        if (CompareTag("UselessTile"))
        {
            Destroy(gameObject);
        }
    }
}
