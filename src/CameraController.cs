/*
 * Drives the game camera. It follows the player horizontally, climbs at a minimum speed vertically
 * and never falls below the player's height plus an offset, smoothing each move. Update resizes
 * the orthographic view when the screen orientation changes, using separate portrait, landscape
 * and zoomed sizes. Other objects read spawn and cleanup bounds from the camera's position and
 * size, and raise its climb speed up to a cap through increaseSpeed. While no player exists,
 * LateUpdate repeats setup until one appears.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Color[] backgroundColors;
    public bool active;
    public float increaseSpeedEachTime = 10, cameraSlowSpeed, landscapeSize = 170, portraitSize = 230, landscapeSizeZoomOn = 160, portraitSizeZoomOn = 180, maxCameraSpeed, cameraOffset = 10, smoothDampTime;

    private GameObject player;
    private Camera cameraB;
    /// <summary>
    /// Starts as the enum's zero value, so the first Update resizes only if the current orientation
    /// differs from that value.
    /// </summary>
    private ScreenOrientation previousScreenOrientation;
    private bool isZoomOn;
    private Vector3 offset, newCameraPosition, velocity;
    private Vector3 initialTransform;

    public void Start()
    {
        initialSetup();
    }

    private void initialSetup()
    {
        cameraB = GetComponent<Camera>();
        player = GameObject.FindGameObjectWithTag("player");
        if (player != null)
        {
            offset = new Vector3(0, cameraOffset, transform.position.z);
            initialTransform = transform.position;
            newCameraPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);

            // The background colour changes only when the saved record is nonzero; with a record
            // of 0 the camera keeps its configured colour.
            if (FindObjectOfType<PreferenceManager>().getRecord() != 0)
            {
                changeRandomBackgroundColor();
            }
        }
    }

    private void updateCameraSize()
    {
        // AutoRotation is treated as landscape; any other orientation value leaves the size
        // unchanged.
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            if (!isZoomOn)
            {
                cameraB.orthographicSize = portraitSize;
            }
            else
            {
                cameraB.orthographicSize = portraitSizeZoomOn;
            }
        }
        else if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.AutoRotation)
        {
            if (!isZoomOn)
            {
                cameraB.orthographicSize = landscapeSize;
            }
            else
            {
                cameraB.orthographicSize = landscapeSizeZoomOn;
            }
        }
    }

    void Update()
    {
        if (previousScreenOrientation != Screen.orientation)
        {
            updateCameraSize();
            previousScreenOrientation = Screen.orientation;
        }
    }

    void LateUpdate()
    {
        if (active)
        {
            if (player != null)
            {
                newCameraPosition.x = player.transform.position.x + offset.x;
                // The target rises by cameraSlowSpeed per second from the camera's own position.
                // If the player plus offset is at or above that target, the target jumps up to the
                // player instead: with the camera at 100, the player at 95, an offset of 10 and a
                // speed of 0, the target becomes 105.
                newCameraPosition.y = transform.position.y + cameraSlowSpeed * Time.deltaTime;
                if (player.transform.position.y + offset.y >= newCameraPosition.y)
                {
                    newCameraPosition.y = player.transform.position.y + offset.y;
                }
                // velocity is kept in a field because SmoothDamp updates it by reference from
                // frame to frame.
                newCameraPosition = Vector3.SmoothDamp(transform.position, newCameraPosition, ref velocity, smoothDampTime);
                transform.position = newCameraPosition;
            }
            else
            {
                // Setup is retried every frame while active until a player-tagged object is found.
                initialSetup();
            }
        }
    }

    public void changeRandomBackgroundColor()
    {
        Color newColor = backgroundColors[Random.Range(0, backgroundColors.Length)];
        // The loop ends only if backgroundColors holds a colour that differs from the current
        // background.
        while (newColor == cameraB.backgroundColor)
        {
            newColor = backgroundColors[Random.Range(0, backgroundColors.Length)];
        }

        cameraB.backgroundColor = newColor;
    }

    public void zoomOn()
    {
        isZoomOn = true;
        updateCameraSize();
        if (player != null)
        {
            transform.position = new Vector3(player.transform.position.x, player.transform.position.y, transform.position.z);
        }
    }

    public void zoomOff()
    {
        isZoomOn = false;
        updateCameraSize();
        // Returns the camera to the position recorded in initialSetup, not to where it was before
        // zooming.
        transform.position = initialTransform;
    }

    public void increaseSpeed()
    {
        // With a speed of 20, a step of 10 and a maximum of 35, the first call gives 30 because 30
        // < 35; the next call would give 40, so the speed is clamped to 35.
        if (cameraSlowSpeed + increaseSpeedEachTime < maxCameraSpeed)
        {
            cameraSlowSpeed += increaseSpeedEachTime;
        }
        else
        {
            cameraSlowSpeed = maxCameraSpeed;
        }
    }

    /// <summary>
    /// These bounds read Camera.main rather than cameraB. They extend 1.5 times the orthographic
    /// size to each side of the camera's position, and the lower bound adds a 20-unit margin below
    /// the view.
    /// </summary>
    public float getXStart()
    {
        return transform.position.x - Camera.main.orthographicSize * 1.5f;
    }

    public float getXBounds()
    {
        return transform.position.x + Camera.main.orthographicSize * 1.5f;
    }

    public float getMinPosition()
    {
        return transform.position.y - Camera.main.orthographicSize - 20;
    }

    public float getMaxPosition()
    {
        return transform.position.y + Camera.main.orthographicSize * 1.5f;
    }
}
