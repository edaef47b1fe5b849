/*
 * Shakes the camera by jittering its local position around a saved rest point, and separately
 * drops the time scale for a short slow motion. Each of the three start methods sets an amplitude
 * and a duration, saves the rest point unless a shake is already running, and sets active.
 * LateUpdate then moves the camera each frame until the duration runs out or the player stops
 * being vertically still, and then puts the camera back. Update only counts down the slow motion
 * and restores Time.timeScale to 1. LateUpdate calls into the PlayerMovement that only the start
 * methods look up, so a start method has to run before any shake.
 */
using UnityEngine;

/// <summary>
/// Offsets the camera's local position around the point it held before shaking, and also runs
/// a brief slow motion.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public Transform camTransform;

    // How long the object should shake for.
    private float maxShakeDuration;
    /// <summary>
    /// Seconds of shake left. LateUpdate counts this down with scaled deltaTime, so a shake lasts
    /// longer during slow motion.
    /// </summary>
    private float shakeDuration;

    // Amplitude of the shake. A larger value shakes the camera harder.
    private float shakeAmount;
    public bool active = false;

    Vector3 originalPos;
    private PlayerMovement playerMovement;

    /// <summary>
    /// Slow motion left, in scaled seconds. At timeScale 0.1, the 0.05 set by startSlowMotion lasts
    /// about 0.5 real seconds.
    /// </summary>
    private float slowTimeLeft;





    void Start()

    {
        // maxShakeDuration is still 0 at this point, so nothing shakes until a start method runs.
        shakeDuration = maxShakeDuration;
        originalPos = camTransform.localPosition;
    }





    void Awake()
    {
        if (camTransform == null)
        {
            // With no camera assigned, the shake moves this object's own transform.
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    public void startShake()
    {
        if (playerMovement == null)
        {
            // Looked up once and cached, because LateUpdate queries it on every frame that active
            // is true.
            playerMovement = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerMovement>();
        }
        // The saved point is kept while a shake is running. A shake started mid-shake therefore
        // still returns the camera to where it was before the first shake, not to a jittered spot.
        originalPos = active ? originalPos : camTransform.localPosition;
        // Amplitude 3 units for 0.1 s. startBigShake uses 10 for 0.2 s and startBigBigShake uses
        // 15 for 0.3 s.
        shakeAmount = 3f;
        maxShakeDuration = 0.1f;
        shakeDuration = maxShakeDuration;
        active = true;
    }

    public void startBigShake()
    {
        if (playerMovement == null)
        {
            playerMovement = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerMovement>();
        }
        originalPos = active ? originalPos : camTransform.localPosition;
        shakeAmount = 10f;
        maxShakeDuration = 0.2f;
        shakeDuration = maxShakeDuration;
        active = true;
    }

    public void startSlowMotion()
    {
        slowTimeLeft = 0.05f;
        Time.timeScale = 0.1f;
    }

    public void startBigBigShake()
    {
        if (playerMovement == null)
        {
            playerMovement = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerMovement>();
        }
        originalPos = active ? originalPos : camTransform.localPosition;
        shakeAmount = 15f;
        maxShakeDuration = 0.3f;
        shakeDuration = maxShakeDuration;
        active = true;
    }

    void Update()
    {
        checkTimeScale();
    }

    private void checkTimeScale()
    {
        // Any time scale other than 1, whatever set it, goes back to 1 once slowTimeLeft has run
        // out.
        if (Time.timeScale != 1)
        {
            slowTimeLeft -= Time.deltaTime;
            if (slowTimeLeft <= 0)
            {
                Time.timeScale = 1;
            }
        }
    }
    // LateUpdate is called after all other update functions, such as LookAt and animations.
    void LateUpdate()

    {
        if (active)
        {
            // The shake ends early as soon as the player is not vertically still. Either way, the
            // else branch snaps the camera back.
            if (shakeDuration > 0 && playerMovement.isPlayerVerticalStill())
            {

                // The unit sphere times shakeAmount gives an offset of up to shakeAmount units in
                // any direction, z included.
                camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

                shakeDuration -= Time.deltaTime;
            }
            else
            {
                active = false;
                camTransform.localPosition = originalPos;
            }
        }
    }
}
