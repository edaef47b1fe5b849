/*
 * Drifts a decorative balloon upward with a random speed, size, facing and transparency. The
 * balloon is destroyed once the player is more than 400 units above it.
 */
using UnityEngine;

public class BalloonBehaviour : MonoBehaviour
{
    float minScale = 0.5f, maxScale = 1.5f, minSpeed = 5, maxSpeed = 15, minAlpha = 0.5f, maxAlpha = 0.9f;

    private GameObject player;
    private float speed;

    void Start()
    {
        transform.SetParent(GameObject.FindGameObjectWithTag("background").transform);
        player = GameObject.FindGameObjectWithTag("player");
        float scale = Random.Range(minScale, maxScale);
        // A negative x scale mirrors the sprite horizontally, chosen about half the time.
        transform.localScale = Random.value > 0.5f ? new Vector2(scale, scale) : new Vector2(-scale, scale);
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, Random.Range(minAlpha, maxAlpha));
        speed = Random.Range(minSpeed, maxSpeed);
    }

    void Update()
    {
        // While no player object exists, the balloon neither moves nor is removed.
        if(player != null)
        {
            if (player.transform.position.y - transform.position.y > 400)
            {
                DestroyObject(gameObject);
            }
            else
            {
                transform.Translate(Vector2.up * speed * Time.deltaTime);
            }
        }
    }
}
