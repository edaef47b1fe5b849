/*
 * Plays a background soundtrack and short sound effects, with one manager kept alive across scene
 * loads as the static instance. Awake reads the stored sound setting from PreferenceManager, keeps
 * the first manager and destroys later copies. SetSoundOn and SetSoundOff write the setting back
 * and start or stop the soundtrack. The game-over sound lowers the soundtrack volume, and restart
 * raises it again.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip[] clips;
    public AudioSource soundtrackSource, donutPickUpEffectSource, jumpEffectSource, explosionEffectSource, gameOverEffectSource;
    public static AudioManager instance;

    private PreferenceManager prefM;
    private bool soundOn = true;
    private int index;

    private void Awake()
    {
        prefM = FindObjectOfType<PreferenceManager>();
        soundOn = prefM.getSoundOn();
        // The first manager becomes the shared instance and starts a track; a duplicate created by
        // a reloaded scene destroys its own object.
        if (instance == null)
        {
            instance = this;
            changeBackgroundTrack();
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        soundtrackSource.volume = 0.9f;
        // Start runs after Awake has already played a track, so this random index only affects
        // which clip the next changeBackgroundTrack picks.
        index = Random.Range(0, clips.Length);
    }

    public void changeBackgroundTrack()
    {
        if (soundOn && clips.Length > 0)
        {
            // The index advances before playing and wraps to zero; with 3 clips, an index of 2
            // becomes 3 and then 0.
            index++;
            if (index == clips.Length)
            {
                index = 0;
            }

            soundtrackSource.Stop();
            soundtrackSource.clip = clips[index];
            soundtrackSource.Play();
        }
        else
        {
            soundtrackSource.Stop();
        }
    }

    public void restart()
    {
        soundtrackSource.volume = 0.9f;
    }

    public void playExplosionSound()
    {
        explosionEffectSource.Play();
    }

    public void playJumpSound()
    {
        jumpEffectSource.Play();
    }

    public void playDonutsPickupSound()
    {
        donutPickUpEffectSource.Play();
    }

    /// <summary>
    /// Vibration follows the sound setting, but the game-over effect plays regardless of it.
    /// </summary>
    public void playGameOverSound()
    {
        if (soundOn)
        {
            Handheld.Vibrate();
        }

        soundtrackSource.volume = 0.45f;
        gameOverEffectSource.Play();
    }

    public void SetSoundOn()
    {
        prefM.setSoundOn(true);
        soundOn = true;
        // A null clip means no track has been chosen yet, so one is picked instead of resuming.
        if (soundtrackSource.clip != null)
        {
            soundtrackSource.Play();
        }
        else
        {
            changeBackgroundTrack();
        }
    }

    public void SetSoundOff()
    {
        prefM.setSoundOn(false);
        soundOn = false;
        soundtrackSource.Stop();
    }

    public bool getSoundState()
    {
        return soundOn;
    }
}
