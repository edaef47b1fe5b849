/*
 * Gives a background cloud a random sprite, size, mirroring, opacity and sideways speed when it
 * appears. It then drifts the cloud horizontally every frame and destroys it once the player gets
 * far away. The sprite comes from CloudManager, and the drift direction comes from the tile
 * average reported by SpawnTileManager.
 */
using UnityEngine;

public class CloudDestroyer : MonoBehaviour
{
    private GameObject player;
    private Vector3 lastUpdatedPosition;
    Vector3 velocity;

    private float speedY;
    private float speedX;


    private float minAlpha = 0.5f;
    private float maxAlpha = 0.9f;
    private float minXSpeed;
    private float maxXSpeed = 15;
    private int minScale = 1;
    private int maxScale = 3;
    private int maxDistanceFromPlayer = 300;



    // Use this for initialization
    void Start()
    {
        transform.SetParent(GameObject.FindGameObjectWithTag("background").transform);
        player = GameObject.FindGameObjectWithTag("player");
        GetComponent<SpriteRenderer>().sprite = FindObjectOfType<CloudManager>().getCloudSprite();
        // With integer bounds, Random.Range excludes the maximum, so scale is 1 or 2.
        float scale = Random.Range(minScale, maxScale);
        int flip = (Random.value > 0.5 ? 1 : -1);
        transform.localScale = new Vector2(scale * flip, scale);

        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, Random.Range(minAlpha, maxAlpha));


        //generate a random speed directed away from the tiles' average x
        float avaregeX = GameObject.FindGameObjectWithTag("GameController").GetComponent<SpawnTileManager>().getAverageX();
        // minXSpeed is never assigned, so it is 0. A cloud left of the average gets a speed in
        // [-15, 0] and one to the right gets [0, 15], before the speed is multiplied by four.
        if (avaregeX > transform.position.x)
        {
            speedX = Random.Range(-maxXSpeed, minXSpeed);
        }
        else
        {
            speedX = Random.Range(minXSpeed, maxXSpeed);
        }

        speedX = speedX * 4;
        lastUpdatedPosition = transform.position;
    }



    // Update is called once per frame
    void Update()
    {

        if (player != null)
        {
            // The cloud is removed when the player is more than 300 units above it or more than
            // 300 units away sideways. A cloud above the player is kept however high it is.
            if ((player.transform.position.y - transform.position.y) > maxDistanceFromPlayer || Mathf.Abs(player.transform.position.x - transform.position.x) > maxDistanceFromPlayer)
            {
                DestroyObject(gameObject);
            }
            else
            {
                // The target moves by speedX per second and SmoothDamp eases the cloud toward it
                // over about 0.1 s. Storing the eased result back as the target stops the target
                // from running ahead of the cloud.
                lastUpdatedPosition.x = lastUpdatedPosition.x + speedX * Time.deltaTime;
                transform.position = lastUpdatedPosition = Vector3.SmoothDamp(transform.position, lastUpdatedPosition, ref velocity, 0.1f);
            }

        }

    }
}
