/*
 * Moves a pencil obstacle left at a speed picked once per spawn, and removes it once it is below
 * the camera or far to the left. When the player lands on it, behave runs the explosion only on
 * the first hit. Two coroutines start together: after 0.2 s the body becomes dynamic and falls,
 * and after 0.4 s the blast effects play and the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PencilMovement : MonoBehaviour
{
    public GameObject explosion;

    private float speed;
    private Rigidbody2D rb;
    private CameraController cameraController;

    public float minSpeed;
    public float maxSpeed;

    public bool isVisited = false;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        cameraController = FindObjectOfType<CameraController>();

        // Float Random.Range can return any value from minSpeed to maxSpeed, both included.
        speed = Random.Range(minSpeed, maxSpeed);
    }

    void Update()
    {
        transform.position -= Vector3.right * speed * Time.deltaTime;
        // Removal happens at or below the camera's minimum y, or at least 200 units left of the
        // value getXStart returns.
        if(cameraController.getMinPosition() >= transform.position.y 
            || cameraController.getXStart() - 200 >= transform.position.x)
        {
            Destroy(gameObject);
        }
    }

    //called by player hit
    public void behave()
    {
        if (!isVisited)
        {
            isVisited = true;
            showExplosion();
            FindObjectOfType<PreferenceManager>().increaseTotalPencilExplosion();
        }
    }

    public void showExplosion()
    {
        enableGravity(0.2f);
        showExplosion(0.4f);
    }

    private void enableGravity(float waitFor)
    {
        StartCoroutine(enableTileGravity(waitFor));
    }

    IEnumerator enableTileGravity(float time)
    {
        yield return new WaitForSeconds(time);
        // Mass 60 and gravity scale 20 make the pencil drop quickly during the remaining 0.2 s
        // before it is destroyed.
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.mass = 60;
        rb.gravityScale = 20;
    }

    void showExplosion(float time)
    {
        StartCoroutine(showExplosionCoroutine(time));
    }

    IEnumerator showExplosionCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        FindObjectOfType<AudioManager>().playExplosionSound();
        Instantiate(explosion, transform.position, Quaternion.identity);
        FindObjectOfType<CameraShake>().startShake();
        Destroy(gameObject);        
    }
}
