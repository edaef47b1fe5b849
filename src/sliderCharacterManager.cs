/*
 * Runs the character picker. The selected character is spawned at the origin. Opening the picker
 * lines up other characters 40 units apart on each side and scales up the centred one. Sliding
 * moves every instance one slot and spawns missing neighbours around the new centre. It also
 * updates the cost label and play button for locked characters. Selecting saves the choice and
 * starts the game, returns to the menu, or restarts after a death; close() destroys every instance
 * except the saved character's. Movement and jump input are forwarded to the current character's
 * PlayerMovement.
 */
using UnityEngine;
using UnityEngine.UI;

public class sliderCharacterManager : MonoBehaviour
{
    public GameObject characterPrefab;
    public Character currentCharacter;
    public Character[] characters;
    public Text ownedText;
    public Text currentCharacterText;

    public GameManager gm;
    public CameraController cameraController;
    public GameObject currentCharacterInstance;

    public GameObject donutsCostLabel;
    public GameObject playButton;

    /// <summary>
    /// Number of extra neighbours spawned on each side of the centre while browsing.
    /// </summary>
    private int numberOfCharacterPerSideSpawned = 7;
    /// <summary>
    /// Parallel to characters: slot i holds the instance for characters[i], or null until it is
    /// spawned.
    /// </summary>
    private GameObject[] charactersInstances;
    private GameObject newCurrentCharacterInstance;
    private PreferenceManager prefManager;
    private PlayerMovement currentPlayerMovement;
    private Text donutsCost;
    private int currentSelectedCharacterId = 1;
    private bool characterSelectionMenuOpen;
    private const float currentCharacterScale = 2.8f;
    private const float distanceBetweenCharacters = 40f;
    /// <summary>
    /// Used as the Y coordinate of every spawned character.
    /// </summary>
    private const float characterSize = 20f;
    private int currentCharacterIndex;

    private void Start()
    {
        prefManager = FindObjectOfType<PreferenceManager>();
        buyInitialCharacter();
    }

    public void buyInitialCharacter()
    {
        if (prefManager.isFirstTime())
        {
            characters[0].buy();
        } 
    }

    public void InstantiateCharacter()
    {
        prefManager = FindObjectOfType<PreferenceManager>();

        charactersInstances = new GameObject[characters.Length];
        donutsCost = GameObject.FindGameObjectWithTag("DonutsCost").GetComponent<Text>();
        donutsCostLabel.SetActive(false);

        gm = FindObjectOfType<GameManager>();

        currentSelectedCharacterId = prefManager.getLastSelectedCharacter();
        // The saved id must exist in characters; a missing id yields -1, and the indexing below
        // fails.
        currentCharacterIndex = findCharacterIndexFromId(currentSelectedCharacterId);
        currentCharacter = characters[currentCharacterIndex];
        // The prefab's ch is set before Instantiate so the clone is created with that character;
        // every spawn below does the same.
        characterPrefab.GetComponent<PlayerMovement>().ch = currentCharacter;
        newCurrentCharacterInstance = Instantiate(characterPrefab, new Vector3(0, characterSize, 0), Quaternion.identity);
        charactersInstances[currentCharacterIndex] = newCurrentCharacterInstance;
        cameraController.Start();
        currentCharacterInstance = newCurrentCharacterInstance;
        currentPlayerMovement = currentCharacterInstance.GetComponentInChildren<PlayerMovement>();
    }

    public void goLeft()
    {
        // Input is ignored until InstantiateCharacter or a slide has set currentPlayerMovement.
        if (currentPlayerMovement != null)
        {
            currentPlayerMovement.goLeft();
        }
    }

    public void goRight()
    {
        if (currentPlayerMovement != null)
        {
            currentPlayerMovement.goRight();
        }
    }

    public void stop()
    {
        if (currentPlayerMovement != null)
        {
            currentPlayerMovement.stopHorizontalSpeed();
        }
    }

    public void jumpDown()
    {
        if (currentPlayerMovement != null)
        {
            currentPlayerMovement.onJumpButtonDown();
        }
    }

    public void jumpUp()
    {
        if (currentPlayerMovement != null)
        {
            currentPlayerMovement.onJumpButtonUp();
        }
    }

    public void slideCharacterRight()
    {
        // The bound is checked on the id, so it matches the last array slot only when ids run 1..N
        // in array order.
        if (currentSelectedCharacterId < characters.Length)
        {

            for (int i = currentCharacterIndex; i < characters.Length; i++)
            {
                // Fills missing instances from the current index up to 7 past it, each placed (i -
                // current) × 40 units from the current instance. Example: at index 2, slots 2..9
                // are filled at offsets 0..280.
                if (i < (currentCharacterIndex + 1 + numberOfCharacterPerSideSpawned) && charactersInstances[i] == null)
                {
                    characterPrefab.GetComponent<PlayerMovement>().ch = characters[i];
                    spawnCharacter(i, Instantiate(characterPrefab, new Vector3(currentCharacterInstance.transform.position.x + (i - currentCharacterIndex) * distanceBetweenCharacters, characterSize, 0), Quaternion.identity));
                }
            }
            currentCharacterIndex++;
            currentSelectedCharacterId = findCharacterIdFromIndex(currentCharacterIndex);
            printCurrentCharacterNumber();

            // Shifts every instance 40 units left, bringing the next character to the centre slot.
            changeCharactersPosition(-1);
            spawnNewCurrentCharacter();
        }
    }

    public void slideCharacterLeft()
    {
        if (currentSelectedCharacterId > 1)
        {
            for (int i = currentCharacterIndex - 1; i >= 0; i--)
            {
                // Mirror of the right slide: fills missing slots down to 9 below the current
                // index.
                if (i >= (currentCharacterIndex - 2 - numberOfCharacterPerSideSpawned) && charactersInstances[i] == null)
                {
                    characterPrefab.GetComponent<PlayerMovement>().ch = characters[i];
                    spawnCharacter(i, Instantiate(characterPrefab, new Vector3(currentCharacterInstance.transform.position.x + (i - currentCharacterIndex) * distanceBetweenCharacters, characterSize, 0), Quaternion.identity));
                }
            }
            currentCharacterIndex--;
            currentSelectedCharacterId = findCharacterIdFromIndex(currentCharacterIndex);
            printCurrentCharacterNumber();

            changeCharactersPosition(+1);
            spawnNewCurrentCharacter();
        }
    }

    private void changeCharactersPosition(int offset)
    {
        // move all character instances by the offset passed (offset == -1 => right; offset == +1 => left)
        foreach (GameObject g in charactersInstances)
        {
            // Instances destroyed by close() compare equal to null through Unity's overloaded
            // operator, so they are skipped here and respawned by the slide loops.
            if (g != null)
            {
                // Resets every scale to 1, so only the later enlargement in
                // spawnNewCurrentCharacter marks the centre.
                g.transform.position = new Vector3(g.transform.position.x + offset * (distanceBetweenCharacters), g.transform.position.y, g.transform.position.z);
                g.transform.localScale = new Vector2(1f, 1f);
            }
        }
    }

    private void spawnNewCurrentCharacter()
    {
        // Looked up by id, so the slot must already hold an instance; the slide methods fill it
        // before calling here.
        currentCharacterInstance = charactersInstances[findCharacterIndexFromId(currentSelectedCharacterId)];
        currentCharacterInstance.transform.localScale = new Vector2(currentCharacterScale, currentCharacterScale);
        currentPlayerMovement = currentCharacterInstance.GetComponentInChildren<PlayerMovement>();

        // A locked character with a price is greyed to 40% and shows its cost. The play button
        // stays white only if the character can be bought now.
        if (currentPlayerMovement.ch.hasBeenBought() == false && currentPlayerMovement.ch.cost > 0)
        {
            currentCharacterInstance.GetComponentInChildren<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1f);

            donutsCostLabel.SetActive(true);
            donutsCost.text = "" + currentPlayerMovement.ch.cost;
            playButton.GetComponent<Image>().color = currentPlayerMovement.ch.canBeBought() ? new Color(1f, 1f, 1f, 1f) : new Color(0.4f, 0.4f, 0.4f, 1f);
        }
        else
        {
            donutsCostLabel.SetActive(false);
            playButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
    }

    public void spawnCharacter(int i, GameObject character)
    {
        charactersInstances[i] = character;
        PlayerMovement pm = character.GetComponent<PlayerMovement>();
        // Only tints; the cost label is hidden whenever the spawned character is owned or free.
        if (pm.ch.hasBeenBought() == false && pm.ch.cost > 0)
        {
            character.GetComponentInChildren<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
        }
        else
        {
            donutsCostLabel.SetActive(false);
        }
    }

    public void openSelection()
    {
        int ownedNumber = getTotalNumberOwnedCharacter();
        int totalNumber = characters.Length;
        ownedText.text = ownedNumber + "/" + totalNumber;
        printCurrentCharacterNumber();

        characterSelectionMenuOpen = true;
        currentCharacterInstance.transform.localScale = new Vector2(currentCharacterScale, currentCharacterScale);
        // Walks outward from the centre on both sides at once, spawning up to 8 neighbours per
        // side, until both indices pass the array ends. Example: at index 0 of 3, the left side is
        // skipped and indices 1 and 2 spawn at +40 and +80.
        for (int iLeft = currentCharacterIndex - 1, iRight = currentCharacterIndex + 1; iLeft >= 0 || iRight < characters.Length; iLeft--, iRight++)
        {
            if (iLeft >= (currentCharacterIndex - 1 - numberOfCharacterPerSideSpawned) && iLeft >= 0)
            {
                characterPrefab.GetComponent<PlayerMovement>().ch = characters[iLeft];
                spawnCharacter(iLeft, Instantiate(characterPrefab, new Vector3(currentCharacterInstance.transform.position.x +  (iLeft - currentCharacterIndex) * distanceBetweenCharacters, characterSize, 0), Quaternion.identity));
            }
            if (iRight <= (currentCharacterIndex + 1 + numberOfCharacterPerSideSpawned) && iRight < characters.Length)
            {
                characterPrefab.GetComponent<PlayerMovement>().ch = characters[iRight];
                spawnCharacter(iRight, Instantiate(characterPrefab, new Vector3(currentCharacterInstance.transform.position.x + (iRight - currentCharacterIndex) * distanceBetweenCharacters, characterSize, 0), Quaternion.identity));
            }
        }
    }

    public void selectCurrentCharacter()
    {
        if(characterSelectionMenuOpen)
        {
            int characterIdFromPreferences = prefManager.getLastSelectedCharacter();
            // buy() is evaluated first, so it is called even when the player is dead. The branch
            // runs only when buy() returns true and the player is alive.
            if (currentPlayerMovement.ch.buy() && (currentPlayerMovement.dead == false))
            {
                // Confirming the already saved character just closes the picker; a different
                // character is saved and a new game starts.
                if (characterIdFromPreferences == currentSelectedCharacterId)
                {
                    characterSelectionMenuOpen = false;
                    gm.closeCharacterSelectionMenuAndShowMenu();
                }
                else
                {
                    gm.isFirstPlay = false;
                    prefManager.setLastSelectedCharacter(currentSelectedCharacterId);
                    gm.startGame();
                }

            }
            else if(currentPlayerMovement.dead == true)
            {
                // After a death, the saved id is written back unchanged before restarting.
                prefManager.setLastSelectedCharacter(characterIdFromPreferences);
                gm.restartGame();
            }
        }else if (currentPlayerMovement.dead == true)
        {
            // Outside the picker, a dead player restarts; otherwise a game starts.
            gm.restartGame();
        }
        else
        {
            gm.startGame();
        }
    }

    public void close()
    {
        int characterIdFromPreferences = prefManager.getLastSelectedCharacter();
        for (int i = 0; i < charactersInstances.Length; i++)
        {
            // Keeps only the saved character's instance; the other slots still reference destroyed
            // objects, which Unity then reports as null.
            if (characters[i].id != characterIdFromPreferences)
            {
                Destroy(charactersInstances[i]);
            }
        }
        // If the user browsed away without selecting, the saved character becomes current again
        // and moves back to x = 0.
        if (characterIdFromPreferences != currentSelectedCharacterId)
        {
            currentSelectedCharacterId = characterIdFromPreferences;
            currentCharacterIndex = findCharacterIndexFromId(characterIdFromPreferences);
            spawnNewCurrentCharacter();
            currentPlayerMovement.transform.position = new Vector3(0f, currentPlayerMovement.transform.position.y, currentPlayerMovement.transform.position.z);
        }
        // Runs after the 2.8 scale applied by spawnNewCurrentCharacter, so the gameplay character
        // returns to normal size.
        currentCharacterInstance.transform.localScale = new Vector2(1f, 1f);
        characterSelectionMenuOpen = false;
    }

    public bool existCharacterToBuy()
    {
        foreach (Character charItem in characters)
        {
            if (charItem.canBeBought())
            {
                return true;
            }
        }
        return false;
    }

    private void printCurrentCharacterNumber()
    {
        // 1-based position shown to the player; index 0 of 5 reads 1/5.
        currentCharacterText.text = (currentCharacterIndex + 1) + "/" + characters.Length;
    }

    private int getTotalNumberOwnedCharacter()
    {
        int counter = 0;
        foreach (Character charItem in characters)
        {
            counter += charItem.hasBeenBought() ? 1 : 0;
        }
        return counter;
    }

    /// <summary>
    /// Linear search that returns -1 when no character has the id.
    /// </summary>
    private int findCharacterIndexFromId(int id)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i].id == id)
            {
                return i;
            }
        }
        return -1; // Not found
    }

    private int findCharacterIdFromIndex(int index)
    {
        return characters[index].id;
    }

}
