/*
 * Moves a spinning shuriken along x at a random speed with a sine-shaped vertical wobble. It is
 * destroyed once it is below the camera or at least 200 units past the camera's x bound.
 */
using UnityEngine;

public class ShurikenMovement : MonoBehaviour
{
    public float minHorizontalSpeed;
    public float maxHorizontalSpeed;

    private CameraController cameraController;
    private float horizontalSpeed;
    private float verticalSpeed;
    public float totalSpeed = 100f;
    private float rotateSpeed = 2000f;

    void Start()
    {
        cameraController = FindObjectOfType<CameraController>();

        horizontalSpeed = Random.Range(minHorizontalSpeed, maxHorizontalSpeed);
        // Horizontal and vertical speeds share totalSpeed: a total of 100 with horizontal 70
        // leaves 30 to scale the wobble.
        verticalSpeed = totalSpeed - horizontalSpeed;
    }
    
    void Update()
    {
        transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);
        transform.position += new Vector3(horizontalSpeed * Time.deltaTime, Mathf.Sin(transform.position.x / horizontalSpeed) * verticalSpeed * Time.deltaTime, transform.position.z);

        if (cameraController.getMinPosition() >= transform.position.y || cameraController.getXBounds() + 200 <= transform.position.x)
        {
            Destroy(gameObject);
        }
    }
}
