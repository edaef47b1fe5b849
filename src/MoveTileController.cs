/*
 * Moves a tile back and forth horizontally, starting in a random direction at a randomly scaled
 * speed.
 */
using UnityEngine;

public class MoveTileController : MonoBehaviour
{
    public int right;
    public float horizontalSpeed = 20;
    public int horizontalWide = 20;
    public bool side = true;
    public float maxSideSpeed = 2;
    

    void Start()
    {
        side = Random.value > 0.5 ? true : false;
        // Random.Range here returns a float, so the multiplier falls between 1 and maxSideSpeed;
        // for example, 20 times 1.5 gives 30.
        horizontalSpeed = horizontalSpeed * Random.Range(1, maxSideSpeed);
    }
    void Update()
    {
        if (side)
        {
            // right counts frames moved and is held within plus or minus horizontalWide. At a
            // bound the direction flips and the counter steps back inward, so the distance
            // travelled depends on the frame rate.
            if (right < horizontalWide)
            {
                transform.position += Vector3.right * horizontalSpeed * Time.deltaTime; //si muove lateralmente
                right++;
            }
            else
            {
                side = !side;
                right--;
            }
        }
        else {
            if (right > -horizontalWide)
            {
                transform.position -= Vector3.right * horizontalSpeed * Time.deltaTime; //si muove lateralmente
                right--;
            }
            else
            {
                side = !side;
                right++;
            }
        }
    }
}
