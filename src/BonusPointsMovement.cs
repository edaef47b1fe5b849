/*
 * Moves an object in a straight line at a constant velocity chosen once in Start.
 */
using UnityEngine;

public class BonusPointsMovement : MonoBehaviour
{
    public int speedX, speedY;

    private int sX, sY;
    private Vector3 lastUpdatePosition;

    void Start()
    {
        // Each multiplier is 0, 1 or 2, so with speedX 10 the x speed is 0, 10 or 20 per second; y
        // uses the negated speedY, and either axis can be zero.
        sX = Random.Range(0, 3) * speedX;
        sY = 0 - Random.Range(0, 3) * speedY;
        lastUpdatePosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
    }

    void Update()
    {
        lastUpdatePosition.x = lastUpdatePosition.x + sX * Time.deltaTime;
        lastUpdatePosition.y = lastUpdatePosition.y + sY * Time.deltaTime;
        transform.position = lastUpdatePosition;
    }
}
