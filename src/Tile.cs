/*
 * Serializable per-prefab weight record used by SpawnTileManager's weighted tile pick. At each
 * difficulty step, changeProbability rescales the weight within its bounds.
 */
using UnityEngine;

[System.Serializable]
public class Tile
{
    public GameObject tile;

    [Range(0f, 1f)]
    public float currentProbability;

    [Range(0f, 1f)]
    public float changeProbabilityParameter;

    [Range(0f, 1f)]
    public float minProbability;

    [Range(0f, 1f)]
    public float maxProbability;

    public TileType type;

    public enum TileType
    {
        NoTile = -1,
        NormalTile = 0,
        CloudTile = 1,
        UselessTile = 2,
        MovingTile1 = 3,
        MovingTile2 = 4,
        MovingTile3 = 5,
        AlternatingTile = 6,
        ColorizeTile = 7,
        BounceTile = 8,
        SpineTile = 9,
    }

    public void changeProbability()
    {
        // A zero weight cannot grow by multiplication, so a factor of at least 1 first seeds it
        // with minProbability.
        if (currentProbability == 0f && changeProbabilityParameter >= 1f)
        {
            currentProbability = minProbability;
        }

        // A factor above 1 grows the weight, capped at maxProbability; a factor below 1 shrinks
        // it, floored at minProbability; exactly 1 leaves it unchanged. Example: 0.2 × 1.5 = 0.3,
        // which exceeds a max of 0.25, so the weight becomes 0.25.
        if (changeProbabilityParameter > 1f)
        {
            if (currentProbability * changeProbabilityParameter <= maxProbability)
            {
                currentProbability *= changeProbabilityParameter;
            }
            else
            {
                currentProbability = maxProbability;
            }
        }
        else if (changeProbabilityParameter < 1f)
        {
            if (currentProbability * changeProbabilityParameter >= minProbability)
            {
                currentProbability *= changeProbabilityParameter;
            }
            else
            {
                currentProbability = minProbability;
            }
        }
    }
}
