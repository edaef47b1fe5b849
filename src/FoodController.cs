/*
 * A collectible donut kept under the foreground object. It is removed once it drops to or below
 * the camera's minimum position, and when it touches the player it adds to the player's donut
 * count and spawns a blink effect before destroying itself.
 */
using UnityEngine;

public class FoodController : MonoBehaviour
{
    private CameraController cameraController;
    public GameObject blink;

    private void Start()
    {
        cameraController = FindObjectOfType<CameraController>();
        transform.SetParent(GameObject.FindGameObjectWithTag("foreground").transform);
    }

    private void Update()
    {
        if (cameraController.getMinPosition() >= transform.position.y)
            Destroy(gameObject); //se non lo si prende è fottuto
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("player"))
        {
            PlayerMovement player = other.gameObject.GetComponent<PlayerMovement>();
            player.increaseDonutsPicked();
            Instantiate(blink, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
