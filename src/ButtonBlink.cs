/*
 * Swaps a UI Image between two sprites at a fixed interval while blinkActive is set.
 */
using UnityEngine;

public class ButtonBlink : MonoBehaviour
{
    public Sprite normalButton, blinkButton;
    public bool blinkActive;
    public float timeBetweenSpriteChange = 0.8f;

    bool isNormalButtonOn = true;
    UnityEngine.UI.Image spriteRenderer;
    /// <summary>
    /// Counts down to the next swap; because it starts at zero, the first swap happens on the first
    /// active frame.
    /// </summary>
    float timeElapsed;

    void Start()
    {
        spriteRenderer = GetComponent<UnityEngine.UI.Image>();
    }

    void Update()
    {
        // Clearing blinkActive freezes whichever sprite is currently showing.
        if (blinkActive)
        {
            timeElapsed -= Time.deltaTime;
            if (timeElapsed <= 0)
            {
                if (isNormalButtonOn)
                {
                    spriteRenderer.sprite = blinkButton;
                }
                else
                {
                    spriteRenderer.sprite = normalButton;
                }
                isNormalButtonOn = !isNormalButtonOn;
                timeElapsed = timeBetweenSpriteChange;
            }
        }
    }
}
