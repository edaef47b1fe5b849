/*
 * Returns a random sprite from cloudSprites. An empty array makes the index lookup throw.
 */
using UnityEngine;

public class CloudManager : MonoBehaviour
{
    public Sprite[] cloudSprites;

    public Sprite getCloudSprite()
    {
        return cloudSprites[Random.Range(0, cloudSprites.Length)];
    }
}
