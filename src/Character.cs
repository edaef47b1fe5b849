/*
 * Asset that holds a character's sprite, movement values and price. Its purchase logic reads and
 * writes ownership and the donut balance through the scene's PreferenceManager, which it looks up
 * again on every call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Character", menuName = "Characters")]
public class Character : ScriptableObject
{

    public Sprite sprite;
    public int id;
    public int jumpSpeed;
    public int sideSpeed;
    public int slowSideSpeed;
    public int mass;
    public int gravityScale;

    public int cost;
    public bool boughtWithObjects;
    public bool differentProperties;

    private int donutsPicked = 0;


    public bool buy()
    {
        PreferenceManager prefManager = FindObjectOfType<PreferenceManager>();
        // A successful purchase marks the character as owned, makes it the selected character and
        // takes its cost from the balance.
        if (canBeBought() && !prefManager.hasBeenBought(id))
        {
            prefManager.setHasBought(id);
            prefManager.setLastSelectedCharacter(id);
            prefManager.setDonut(prefManager.getDonut() - cost);
            return true;
        }
        else if (prefManager.hasBeenBought(id))
        {
            return true;
        }
        return false;

    }



    public bool canBeBought()
    {
        // A character can be bought only if it is flagged boughtWithObjects, its cost fits the
        // current balance and it is not owned yet.
        return (boughtWithObjects && cost <= FindObjectOfType<PreferenceManager>().getDonut() && !hasBeenBought());
    }

    public bool hasBeenBought()
    {
        return FindObjectOfType<PreferenceManager>().hasBeenBought(id);
    }


}
