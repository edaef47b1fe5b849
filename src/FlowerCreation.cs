/*
 * Places a foreground flower with a random sprite from FlowerManager and a random horizontal
 * mirroring, then destroys it once the player is more than 200 units above it.
 */
using UnityEngine;

public class FlowerCreation : MonoBehaviour
{


    private GameObject player;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player");
        transform.SetParent(GameObject.FindGameObjectWithTag("foreground").transform);
        GetComponent<SpriteRenderer>().sprite = FindObjectOfType<FlowerManager>().getFlowerSprite();
        int flip = (Random.value > 0.5 ? 1 : -1);
        transform.localScale = new Vector2(flip, 1);
    }

    // Update is called once per frame
    void Update()
    {

        if (player != null)
        {
            // Only upward distance counts, so a flower above the player is never removed here.
            if ((player.transform.position.y - transform.position.y) > 200)
            {
                DestroyObject(gameObject);
            }

        }

    }
}
