/*
 * Stores settings, purchases, the record, the donut balance and lifetime statistics in Unity
 * PlayerPrefs under the fixed keys declared below. Getters return a default when a key was never
 * written. Each increase method reads the current value and writes it back with the increment
 * added, so counters start from zero.
 */
using UnityEngine;

public class PreferenceManager : MonoBehaviour
{
    /// <summary>
    /// These key names are what gets saved on the device; renaming one makes the values already
    /// saved under the old name unreachable.
    /// </summary>
    private string likeForDonutString = "LikeForDonutUsed";
    private string lastTimeGiftPickedString = "LastTimeGiftPicked";
    private string recordString = "Record";
    private string donutsString = "Donuts";
    private string isBoughtString = "IsBought";
    private string lastCharacterSelectedString = "CharacterSelected";
    private string soundOnString = "SoundOn";
    private string numberOfPlays = "NumberOfPlays";
    private string totalDonutsPicked = "TotalDonutsPicked";
    private string totalJumps = "TotalJumps";
    private string totalHeight = "TotalHeight";
    private string deathByPencil = "DeathByPencil";
    private string deathByShuriken = "DeathByShuriken";
    private string totalPaintButtonPressed = "TotalPaintButtonPressed";
    private string totalFlyingAnimalsScared = "TotalFlyingAnimalsScared";
    private string totalPencilExplosion = "TotalPencilExplosion";
    private string deathBySpine = "DeathBySpine";

    /// <summary>
    /// True while the saved record is 0, whether it was never set or was saved as 0.
    /// </summary>
    public bool isFirstTime()
    {
        return getRecord() == 0 ? true : false;
    }

    /// <summary>
    /// Per-item keys append the id, e.g. id 3 reads IsBought3; any stored value other than 1 counts
    /// as not bought.
    /// </summary>
    public bool hasBeenBought(int id)
    {
      return PlayerPrefs.GetInt(isBoughtString + id, 0) == 1 ? true : false;
    }

    public void setHasBought(int id)
    {
        // Only the value 1 is ever written for a purchase.
        PlayerPrefs.SetInt(isBoughtString + id, 1);
    }

    public int getRecord()
    {
      return PlayerPrefs.GetInt(recordString, 0);
    }

    /// <summary>
    /// Overwrites unconditionally; the caller decides whether the new score beats the old one.
    /// </summary>
    public void setRecord(int record)
    {
      PlayerPrefs.SetInt(recordString, record);
    }

    public void setDonut(int donut)
    {
        // Replaces the balance outright, unlike the increase methods.
        PlayerPrefs.SetInt(donutsString, donut);
    }

    public int getDonut()
    {
      return PlayerPrefs.GetInt(donutsString, 0);
    }

    public bool likeAlreadyGiven()
    {
      return PlayerPrefs.GetInt(likeForDonutString, 0) == 1;
    }

    public void likeGiven()
    {
      PlayerPrefs.SetInt(likeForDonutString, 1);
    }

    public string getLastTimeGift()
    {
      return PlayerPrefs.GetString(lastTimeGiftPickedString, string.Empty);
    }

    public void setLasttimeGift(string time)
    {
        PlayerPrefs.SetString(lastTimeGiftPickedString, time);
    }

    public int getLastSelectedCharacter()
    {
        // Defaults to character id 1 when nothing has been selected.
        return PlayerPrefs.GetInt(lastCharacterSelectedString, 1);
    }

    public void setLastSelectedCharacter(int id)
    {
        PlayerPrefs.SetInt(lastCharacterSelectedString, id);
    }

    public bool getSoundOn()
    {
        // Sound defaults to on, and only a stored 1 means on.
        return PlayerPrefs.GetInt(soundOnString, 1) == 1 ? true : false;
    }

    public void setSoundOn(bool on)
    {
        // Writes 1 for on and 0 for off, matching what getSoundOn reads.
        if (on)
        {
            PlayerPrefs.SetInt(soundOnString, 1);
        }
        else
        {
            PlayerPrefs.SetInt(soundOnString, 0);
        }
            
    }

    public int getPlaysNumber()
    {
        return PlayerPrefs.GetInt(numberOfPlays, 0);
    }

    public void increasePlayNumber()
    {
        // PlayerMovement calls this once per run, from its death handling.
        PlayerPrefs.SetInt(numberOfPlays, getPlaysNumber() + 1);
    }

    public int getDeathBySpine()
    {
        return PlayerPrefs.GetInt(deathBySpine, 0);
    }

    public void increaseDeathBySpine()
    {
        PlayerPrefs.SetInt(deathBySpine, getDeathBySpine() + 1);
    }

    /// <summary>
    /// n defaults to 1, so a call without arguments counts one event.
    /// </summary>
    public void increaseTotalFlyingAnimalsScared(int n = 1)
    {
        PlayerPrefs.SetInt(totalFlyingAnimalsScared, getTotalFlyingAnimalsScared() + n);
    }

    public int getTotalFlyingAnimalsScared()
    {
        return PlayerPrefs.GetInt(totalFlyingAnimalsScared, 0);
    }

    public void increaseTotalPaintButton(int n = 1)
    {
        PlayerPrefs.SetInt(totalPaintButtonPressed, getTotalPaintButton() + n);
    }

    public int getTotalPaintButton()
    {
        return PlayerPrefs.GetInt(totalPaintButtonPressed, 0);
    }

    public int getTotalDonutsPicked()
    {
        return PlayerPrefs.GetInt(totalDonutsPicked, 0);
    }

    /// <summary>
    /// Adds one run's donut count, not the current balance.
    /// </summary>
    public void increaseTotalDonutsPicked(int donut)
    {
        PlayerPrefs.SetInt(totalDonutsPicked, getTotalDonutsPicked() + donut);
    }

    public int getTotalJumps()
    {
        return PlayerPrefs.GetInt(totalJumps, 0);
    }

    public void increaseTotalJumps(int jump)
    {
        PlayerPrefs.SetInt(totalJumps, getTotalJumps() + jump);
    }


    public int getTotalHeight()
    {
        return PlayerPrefs.GetInt(totalHeight, 0);
    }

    /// <summary>
    /// PlayerMovement passes a run's final score as the height.
    /// </summary>
    public void increaseTotalHeight(int height)
    {
        PlayerPrefs.SetInt(totalHeight, getTotalHeight() + height);
    }

    public int getDeathByPencil()
    {
        return PlayerPrefs.GetInt(deathByPencil, 0);
    }

    public void increaseDeathByPencil()
    {
        PlayerPrefs.SetInt(deathByPencil, getDeathByPencil() + 1);
    }

    public int getDeathByShuriken()
    {
        return PlayerPrefs.GetInt(deathByShuriken, 0);
    }

    public void increaseDeathByShuriken()
    {
        PlayerPrefs.SetInt(deathByShuriken, getDeathByShuriken() + 1);
    }

    public int getTotalPencilExplosion()
    {
        return PlayerPrefs.GetInt(totalPencilExplosion, 0);
    }

    public void increaseTotalPencilExplosion()
    {
        PlayerPrefs.SetInt(totalPencilExplosion, getTotalPencilExplosion() + 1);
    }
}
