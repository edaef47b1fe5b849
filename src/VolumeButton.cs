/*
 * Toggles game sound from a UI button, keeping the button's sprite in step with AudioManager's
 * sound state.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeButton : MonoBehaviour
{
    public Sprite volumeOn;
    public Sprite volumeOff;

    private bool volumeStateOn = true;

    // Use this for initialization
    void Start()
    {
        volumeStateOn = FindObjectOfType<AudioManager>().getSoundState();

        if (volumeStateOn)
        {
            GetComponent<Image>().sprite = volumeOn;
        }
        else
        {
            GetComponent<Image>().sprite = volumeOff;
        }
    }

    public void changeVolumeState()
    {
        // The local flag, read once in Start, drives the toggle; AudioManager is only told the new
        // state, never asked for it again.
        volumeStateOn = !volumeStateOn;
        if (volumeStateOn)
        {
            GetComponent<Image>().sprite = volumeOn;
            FindObjectOfType<AudioManager>().SetSoundOn();
        }
        else
        {
            GetComponent<Image>().sprite = volumeOff;
            FindObjectOfType<AudioManager>().SetSoundOff();
        }
    }
}
