/*
 * Procedurally builds the endless climb. Platform levels are laid 40 units apart above the player,
 * each with a first platform and often a second one beside it, and items are placed on the tiles.
 * Update spawns 15 levels on its first pass and 2 per pass afterwards, whenever the player comes
 * within 300 units of the next level height. Each time the level height crosses the next
 * threshold, difficulty steps up: a faster camera, reweighted tile types, fewer double platforms
 * and more enemies. getAverageX shares the last placed tile's X with the background spawner.
 */
using UnityEngine;

public class SpawnTileManager : MonoBehaviour
{
    public GameObject[] animals;
    public GameObject pencilPrefab;
    public GameObject shurikenPrefab;
    public GameObject donutPrefab;
    public CameraController cameraController;
    public Tile[] tilePrefabs;
    public Object flowerPrefab;
    /// <summary>
    /// Height span between difficulty steps; it shrinks by 20% per step down to
    /// minProbabilityChangeEvery (160).
    /// </summary>
    public float probabilityChangeEvery;
    public float donutP = 0.2f;
    /// <summary>
    /// While true, each flag blocks its enemy, and a spawn sets it true again, so these enemies
    /// appear only after other code clears the flag.
    /// </summary>
    public bool pencilSpawnThisLevel = true;
    public bool shurikenSpawnThisLevel = true;

    private GameObject player;
    private Tile lastTileType;
    private int numberOfPlatformLevelSpawnedEachTime = 15;
    private int maxXRange = 4;
    private int tileWidth = 20;
    private int maxPlatformLength = 4;
    private int minPlatformLength = 1;

    private float flowerP = 0.6f;
    private float animalP = 0.3f;
    /// <summary>
    /// X of the first platform on the latest level; second platforms and the next level's first
    /// platform are offset from it.
    /// </summary>
    private float lastPlatformPosition;
    private float lastXPosition = 1f;
    private float lastPlatformLength;
    private float levelHeightRange = 40;

    private float currentLevelHeight;
    private float twoPlatformOnSameLevelP = 0.9f;
    private float minProbabilityChangeEvery = 160;

    private int levelIndex;

    /// <summary>
    /// Half-width, in tiles, of the first platform's sideways jitter; it starts at 0 and adapts up
    /// to maxXRange.
    /// </summary>
    private int randomXRange;

    /// <summary>
    /// Chance per spawnEnemies call; it starts at 0 and rises by 0.05 per difficulty step, so no
    /// enemies appear before the first step.
    /// </summary>
    private float enemiesP;
    private float enemiesPChangeParameter = 0.05f;

    void Start()
    {
        currentLevelHeight = levelHeightRange;
    }

    void Update()
    {
        if (player != null)
        {
            // The threshold is levelIndex+1 times the current span. With a span of 400, the first
            // step comes at height 400; the span then becomes 320, so the next threshold is 2 ×
            // 320 = 640.
            if (currentLevelHeight >= (levelIndex + 1) * probabilityChangeEvery)
            {
                changeProbabilityParameters();
            }
            // 15 tiles × 20 gives 300 units of look-ahead above the player.
            if (player.transform.position.y + 15 * tileWidth > currentLevelHeight)
            {
                spawnMultiplePlatform();
            }
        }
        else
        {
            // Nothing spawns until a player exists; once found, the first platform column starts
            // at the player's X.
            player = GameObject.FindGameObjectWithTag("player");
            lastPlatformPosition = 0f;
            lastPlatformPosition = player.transform.position.x;
        }
    }

    private void changeProbabilityParameters()
    {
        levelIndex++;

        // Shrinks the span by 20% but never below 160, so steps come more often, but only down to
        // that floor.
        if (probabilityChangeEvery * 0.8f > minProbabilityChangeEvery)
        {
            probabilityChangeEvery *= 0.8f;
        }
        else
        {
            probabilityChangeEvery = minProbabilityChangeEvery;
        }

        cameraController.increaseSpeed();
        foreach (Tile t in tilePrefabs)
        {
            t.changeProbability();
        }
        // A second platform on the same level becomes 5 points less likely per step; this value
        // has no floor.
        twoPlatformOnSameLevelP -= 0.05f;

        enemiesP += enemiesPChangeParameter;
    }

    public void spawnMultiplePlatform()
    {
        for (int i = 0; i < numberOfPlatformLevelSpawnedEachTime; i++)
        {
            spawnALevelOfPlatforms();
        }
        // The first burst fills 15 levels, heights 40 to 600 counting from the Start value. Later
        // calls add 2 levels each.
        numberOfPlatformLevelSpawnedEachTime = 2;
    }

    public void spawnALevelOfPlatforms()
    {
        spawnPlatform(true);
        // A moving first platform always stands alone on its level; other types get a partner with
        // probability twoPlatformOnSameLevelP.
        if (
            lastTileType.type != Tile.TileType.MovingTile1 &&
            lastTileType.type != Tile.TileType.MovingTile2 &&
            lastTileType.type != Tile.TileType.MovingTile3 &&
            Random.value < twoPlatformOnSameLevelP
        )
        {
            spawnPlatform(false);
        }
        currentLevelHeight += levelHeightRange;
    }

    private void spawnPlatform(bool isFirstTileOfThisLevel)
    {
        Tile tilePrefab = null;
        // Recorded so spawnALevelOfPlatforms can check whether the first platform moves.
        lastTileType = tilePrefab = getNextTile(isFirstTileOfThisLevel);

        float randomPlatformXPosition;
        int platformLength = 1;

        if (!isFirstTileOfThisLevel)
        {
            // Integer Random.Range excludes the max, so second platforms are 1 or 2 tiles long and
            // the gap is 1 or 2 tiles.
            platformLength = Random.Range(minPlatformLength, maxPlatformLength-1);
            // A right placement starts past the first platform's end plus the gap; a left
            // placement ends the gap before it. Example with the first platform at x=100, length 2
            // and gap 1: the right platform starts at 100+40+20=160, and a left platform of length
            // 2 starts at 100-40-20=40.
            if (Random.value > 0.5f)
            {
                randomPlatformXPosition = lastPlatformPosition + lastPlatformLength * tileWidth + Random.Range(1, 3) * tileWidth;
            }
            else
            {
                randomPlatformXPosition = lastPlatformPosition - platformLength * tileWidth - Random.Range(1, 3) * tileWidth;
            }
        }
        else
        {
            // First platforms are 1 to 3 tiles long.
            platformLength = Random.Range(minPlatformLength, maxPlatformLength);

            // For a range of 4, the offset is -3..3 tiles.
            float randomXDirection = Random.Range(-randomXRange+1, randomXRange); 
            // An offset near the edge narrows the range by one; otherwise it widens by one, up to
            // 4. Example with range 4: offset 3 gives 4-3=1 < 2, so the range drops to 3; offset 0
            // keeps it at 4.
            if (randomXRange - Mathf.Abs(randomXDirection) < 2 && randomXRange > 1)
            {
                randomXRange--;
            }
            else
            {
                randomXRange = randomXRange < maxXRange ? randomXRange + 1 : maxXRange;
            }

            randomPlatformXPosition = lastPlatformPosition + randomXDirection * tileWidth;
            // Only first platforms move the reference column, so second platforms never shift
            // where the next level is centred.
            lastPlatformPosition = randomPlatformXPosition;
        }

        /* colorize, bounce and moving platforms always have length = 1 */
        if (tilePrefab.type == Tile.TileType.ColorizeTile || tilePrefab.type == Tile.TileType.BounceTile || tilePrefab.type == Tile.TileType.MovingTile1 || tilePrefab.type == Tile.TileType.MovingTile2 ||tilePrefab.type == Tile.TileType.MovingTile3) {
            platformLength = 1;
        }
        // A following second platform reads this value to clear this platform's full width.
        lastPlatformLength = platformLength;

        Vector2 position = new Vector2(randomPlatformXPosition, currentLevelHeight);
        /* Instantiate the platform! */
        for (int i = 0; i < platformLength; ++i)
        {
            position = new Vector3(randomPlatformXPosition + i * tileWidth, currentLevelHeight, 0);
            Instantiate(tilePrefab.tile, position, Quaternion.identity);
            // Short-circuit order gives each tile at most one item: a donut first, then flowers,
            // then animals only if neither spawned.
            if (!spawnDonut(position, tilePrefab.type) && !spawnFlowers(position, tilePrefab.type))
            {
                spawnAnimal(position, tilePrefab.type);
            }
        }
        // Right-most tile of the latest platform, used by getAverageX.
        lastXPosition = position.x;
    }

    private Tile getNextTile(bool isFirstTileOfThisLevel)
    {
        // Roulette-wheel pick: a uniform draw in [0, total weight] selects the first tile whose
        // running sum reaches it. Example: with weights 0.5, 0.3, 0.2, a draw of 0.6 passes the
        // first (0.5) and picks the second (0.8).
        float totalProbability = getCurrentTotalTilesP();
        float p = Random.Range(0f, totalProbability);
        float counter = 0f;
        Tile tile = null;
        for (int i = 0; i < tilePrefabs.Length && tile == null; ++i)
        {
            counter += tilePrefabs[i].currentProbability;
            if (p <= counter)
            {
                switch (tilePrefabs[i].type)
                {
                    case Tile.TileType.MovingTile1:
                    case Tile.TileType.MovingTile2:
                    case Tile.TileType.MovingTile3:
                        // Moving tiles are allowed only as a level's first platform, and spine
                        // tiles only as a second. A disallowed hit ends the loop with no tile
                        // chosen.
                        if (isFirstTileOfThisLevel)
                        {
                            tile = tilePrefabs[i];
                        }
                        else
                        {
                            i = tilePrefabs.Length;
                        }
                        break;
                    case Tile.TileType.SpineTile:
                        if (!isFirstTileOfThisLevel)
                        {
                            tile = tilePrefabs[i];
                        }
                        else
                        {
                            i = tilePrefabs.Length;
                        }
                        break;
                    default:
                        tile = tilePrefabs[i];
                        break;
                }
            }
        }

        // After a disallowed hit, the first entry of tilePrefabs is used, so the array must not be
        // empty.
        if (tile == null)
        {
            tile = tilePrefabs[0];
        }

        return tile;

    }

    private float getCurrentTotalTilesP()
    {
        float counter = 0f;
        for (int i = 0; i < tilePrefabs.Length; ++i)
        {
            counter += tilePrefabs[i].currentProbability;
        }
        return counter;
    }

    private bool spawnDonut(Vector3 position, Tile.TileType tileType)
    {
        // A donut sits one tile above, in front at z=-1, on any tile except spine, moving and
        // colorize ones.
        if ((tileType != Tile.TileType.SpineTile) && (tileType != Tile.TileType.MovingTile1) && (tileType != Tile.TileType.MovingTile2) && (tileType != Tile.TileType.MovingTile3) && (tileType != Tile.TileType.ColorizeTile) && Random.value <= donutP)
        {
            position.y = position.y + tileWidth;
            position.z = -1;
            Instantiate(donutPrefab, position, Quaternion.identity);
            return true;
        }
        return false;
    }

    private bool spawnFlowers(Vector3 position, Tile.TileType tileType)
    {
        // Flowers go only on normal tiles, 60% of the time, half a tile up.
        if (tileType == Tile.TileType.NormalTile && Random.value <= flowerP)
        {
            position.y = position.y + tileWidth / 2;
            position.z = -1;
            Instantiate(flowerPrefab, position, Quaternion.identity);
            return true;
        }
        return false;
    }

    private bool spawnAnimal(Vector3 position, Tile.TileType tileType)
    {
        // Animals need a normal tile, a 30% roll and a height of at least 100. One randomly chosen
        // kind is placed 1 to 3 times, 2 units apart. With donutP at 0.2, a group appears on about
        // 0.8 × 0.4 × 0.3 ≈ 10% of such tiles.
        if (tileType == Tile.TileType.NormalTile && Random.value <= animalP && position.y >= 100)
        {
            position.y = position.y + tileWidth;
            position.z = -1;

            int i = Random.Range(0, animals.Length);
            int howMany = Random.Range(1, 4);
            for (int j = 0; j < howMany; ++j)
            {
                Instantiate(animals[i], new Vector3(position.x + 2*j, position.y, position.z), Quaternion.identity);
            }
            return true;
        }
        return false;
    }

    public void spawnEnemies()
    {
        // After the enemy roll, a shuriken is tried half the time. Otherwise, or if the shuriken
        // is blocked, a pencil is tried.
        if (Random.value <= enemiesP)
        {
            if (Random.value <= 0.5 && !shurikenSpawnThisLevel)
            {
                spawnRandomShuriken();
            }
            else if (!pencilSpawnThisLevel)
            {
                spawnRandomHorizontalPencil();
            }
        }
    }
    private void spawnRandomHorizontalPencil()
    {
        pencilSpawnThisLevel = true;
        // Height is 7 to 13 tiles above the player, truncated to a whole tile. Example: player y
        // 135 with 7 tiles gives (135+140)/20 = 13.75, truncated to 13, so the height is 260.
        Vector2 position = new Vector2(cameraController.getXBounds(), (int)((player.transform.position.y + Random.Range(7, 14) * tileWidth) / tileWidth) * tileWidth);
        Instantiate(pencilPrefab, position, Quaternion.identity);
    }

    private void spawnRandomShuriken()
    {
        shurikenSpawnThisLevel = true;
        Vector2 position = new Vector2(cameraController.getXStart(), (player.transform.position.y + Random.Range(7, 14) * tileWidth));
        Instantiate(shurikenPrefab, position, Quaternion.identity);
    }

    public float getAverageX()
    {
        // Midpoint between the player and the last placed tile, used to centre background objects.
        return (player.transform.position.x + lastXPosition) / 2;
    }
}
