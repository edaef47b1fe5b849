/*
 * Spawns decorative clouds and balloons ahead of the climbing player. While the player is less
 * than 300 units below the last spawn height, each frame places one slot 100 to 140 units higher.
 * The slot's X is centred on the tile spawner's average X. Slots build up over several frames
 * until they reach 300 units above the player.
 */
using UnityEngine;

public class SpawnBackgroundObjects : MonoBehaviour
{

    public GameObject cloudPrefab;
    public GameObject baloonPrefab;

    private GameObject player;
    private float lastSpawnPositionY;
    private int tileWidth = 20;
    private int minXRange = -6;
    private int maxXRange = 6;
    private int minYRange = 5;
    private int maxYRange = 8;
    public float cloudP = 0.9f;
    public float ballonP = 0.5f;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player");
    }

    void Update()
    {
        if (player != null)
        {
            if (player.transform.position.y + 300 > lastSpawnPositionY)
            {
                spawnBackgroundObject();
            }
        }
        else
        {
            player = GameObject.FindGameObjectWithTag("player");

        }
    }

    private float getRandomX()
    {
        // Integer Random.Range excludes the max, so the offset is -6..5 tiles, or -120..100 units.
        return GameObject.FindGameObjectWithTag("GameController").GetComponent<SpawnTileManager>().getAverageX() + Random.Range(minXRange, maxXRange) * tileWidth;
    }

    private float getRandomY()
    {
        return lastSpawnPositionY + Random.Range(minYRange, maxYRange) * tileWidth;
    }

    private void spawnBackgroundObject()
    {
        Vector3 position = new Vector3(getRandomX(), getRandomY(), 1f);
        // Two separate draws are made: a cloud 90% of the time, otherwise a balloon half the time
        // (about 5% overall). In the remaining 5% nothing spawns, but the height still advances.
        if (Random.value <= cloudP)
        {
            Instantiate(cloudPrefab, position, Quaternion.identity);
        }
        else if (Random.value <= ballonP)
        {
            Instantiate(baloonPrefab, position, Quaternion.identity);
        }
        lastSpawnPositionY = position.y;
    }
}
