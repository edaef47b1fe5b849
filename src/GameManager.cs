/*
 * Drives the menu flow around a run. Start finds the managers, spawns the selected character and
 * shows the main menu. startGame begins the first run in place or reloads the scene for later
 * ones, and gameEnd saves donuts and the record, submits the score and opens the end panels. The
 * remaining public methods are button handlers for panels, settings, character selection and the
 * leaderboard. isSettingsMenuClosed keeps the settings panel and its toggle in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// One leaderboard id serves both score submission and display.
    /// </summary>
    private const string LeaderboardId = GPGSIds.leaderboard_top_scores;

    public Canvas menu;
    public bool isFirstPlay = true;
    public bool useButtons;
    public Animator cameraAnim;
    public Animator menuAnim;
    public CameraController cameraController;

    private PlayerMovement player;
    public Text recordText;
    public Text donutText;
    public Camera cam;
    private PreferenceManager prefManager;
    public sliderCharacterManager sm;
    public Text testText;
    public Text statText;
    private AudioManager audioManager;
    private EndPanelsManager endPanelsManager;
    private bool isSettingsMenuClosed = true;
    public GameObject donutPrizePanel;
    private PlayGamesManager playGamesManager;
    public GameObject foreground;
    public GameObject bestText;
    public GameObject newBestText;
    public GameObject settingsMenu;
    public GameObject optionsMenu;
    public GameObject creditsPanel;
    public GameObject characterButton;
    public GameObject ground;
    public GameObject statsPanel;

    private void Start()
    {
        endPanelsManager = FindObjectOfType<EndPanelsManager>();
        audioManager = FindObjectOfType<AudioManager>();
        prefManager = FindObjectOfType<PreferenceManager>();
        playGamesManager = FindObjectOfType<PlayGamesManager>();
        // The character is spawned first so that the lookup by the player tag on the next line can
        // find it.
        sm.InstantiateCharacter();
        player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerMovement>();
        menuAnim = menu.GetComponent<Animator>();
        cameraAnim = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Animator>();
        menuAnim.SetTrigger("MenuOn");

        // The character button blinks only while the selection manager reports a character that
        // can be bought.
        if (sm.existCharacterToBuy())
            characterButton.GetComponent<ButtonBlink>().blinkActive = true;
        else
            characterButton.GetComponent<ButtonBlink>().blinkActive = false;




        audioManager.restart();
        playGamesManager.signIn();
        
    }

    public void startGame()
    {
        // Only the first call starts play in the scene already loaded; any later call reloads
        // MainScene instead.
        if (!isFirstPlay)
        {
            SceneManager.LoadScene("MainScene");
        }
        else
        {

            isFirstPlay = false;
            cameraController.active = true;
            foreground.SetActive(true);
            menuAnim.SetTrigger("ControlsOn");
            // An open settings panel is closed through the same toggle the button uses, so the
            // flag stays consistent.
            if (!isSettingsMenuClosed)
            {
                manageMenuOptions2();
            }
            // Repeats the tag lookup until a PlayerMovement is found, then activates it.
            while (player == null)
            {
                player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerMovement>();
            }
            player.activate();
            return;
        }
    }
    

    public void gameEnd()
    {
        // The stored record is read before anything is saved, so the comparison below is against
        // the previous best.
        int record = prefManager.getRecord();
        prefManager.setDonut(player.donutsPicked);
        recordText.text = "Best " + record;
        cameraController.active = false;
        menuAnim.SetTrigger("GameOver");

        // A better run shows the new-best label, saves the run as the record and submits it;
        // otherwise the old record is submitted again. Example: stored 120 and run 150 gives 150
        // in both the preferences and the leaderboard, while recordText still reads Best 120
        // because it was set above.
        if (player.currentRecord > record)
        {
            newBestText.SetActive(true);
            bestText.SetActive(false);
            prefManager.setRecord(player.currentRecord);
            record = player.currentRecord;
            playGamesManager.AddScoreToLeaderboard(LeaderboardId, record);
        }
        else
        {
            playGamesManager.AddScoreToLeaderboard(LeaderboardId, record);
            bestText.SetActive(true);
            newBestText.SetActive(false);
        }

        managePanels();
    }

    private void Update()
    {
  

    }

    public void restartGame()
    {
        // Hides the UI, then the coroutine reloads the scene after 1.2 seconds.
        menuAnim.SetTrigger("NoUI");
        StartCoroutine(reloadScene(1.2f));
    }

    private void managePanels()
    {
        // Video, share and like panels are tried only with a network connection, and like is tried
        // only when share returns false. The daily gift likewise comes before the random gift,
        // with or without a connection.
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            endPanelsManager.manageVideoForDonutsPanel();
            if (!endPanelsManager.manageshareForDonutsPanel())
                endPanelsManager.manageLikeForDonutsPanel();

        }

        if (!endPanelsManager.manageDailyGiftPanel())
            endPanelsManager.manageRandomGiftPanel();
    }

    private IEnumerator reloadScene(float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene("MainScene");
    }
    

    public void showOnlineShop()
    {
        Application.OpenURL("https://www.redbubble.com/people/ExampleStudio/shop");
    }
    
    public void showSocialProfile()
    {
        Application.OpenURL("https://www.instagram.com/example.artist/");
    }

    public void showLeatherboard()
    {
        // When showing the leaderboard returns false, a sign-in is attempted instead.
        if (!playGamesManager.showLeatherboard(LeaderboardId))
        {
            playGamesManager.signIn();
        }
    }


    public void showCreditsPanel()
    {   
        creditsPanel.SetActive(true);
    }

    public void showStatsPanel()
    {
        statsPanel.SetActive(true);
        // Values are joined one per line in a fixed order. The last two divide total jumps and
        // total height by the play count to give per-play averages.
        string playString =
                prefManager.getPlaysNumber() + "\n" +
                prefManager.getTotalDonutsPicked() + "\n" +
                prefManager.getTotalJumps() + "\n" +
                prefManager.getTotalHeight() + "\n" +
                prefManager.getDeathByPencil() + "\n" +
                prefManager.getDeathByShuriken() + "\n" +
                prefManager.getDeathBySpine() + "\n" +
                prefManager.getTotalPaintButton() + "\n" +
                prefManager.getTotalFlyingAnimalsScared() + "\n" +
                prefManager.getTotalPencilExplosion() + "\n" +
                (prefManager.getTotalJumps() / prefManager.getPlaysNumber()) + "\n"+
                (prefManager.getTotalHeight() / prefManager.getPlaysNumber());

        statText.text = playString;
    }


    /// <summary>
    /// Opening character selection also hides settings and sets its flag to match, hides the ground
    /// and the foreground, and zooms the camera in.
    /// </summary>
    public void showCharacterSelectionMenu()
    {
        settingsMenu.SetActive(false);
        isSettingsMenuClosed = true;
        ground.SetActive(false);
        menuAnim.SetTrigger("CharacterSelectionMenu");
        cameraController.zoomOn();
        foreground.SetActive(false);
        sm.openSelection();
       
    }

    public void closeCreditsPanel()
    {
        creditsPanel.SetActive(false);
    }

    public void closeStatsPanel()
    {
        statsPanel.SetActive(false);
    }
    /// <summary>
    /// Unlike the variant below, this one does not fire the MenuOn trigger.
    /// </summary>
    public void closeCharacterSelectionMenu()
    {
        ground.SetActive(true);
        cameraController.zoomOff();
        foreground.SetActive(true);
        sm.close();
    }

    public void closeCharacterSelectionMenuAndShowMenu()
    {
        ground.SetActive(true);
        sm.close();
        menuAnim.SetTrigger("MenuOn");
        cameraController.zoomOff();
        foreground.SetActive(true);
    }

    /// <summary>
    /// Shows the panel while the flag says closed and hides it otherwise, then flips the flag so
    /// the next call does the opposite.
    /// </summary>
    public void manageMenuOptions2()
    {
        if (isSettingsMenuClosed)
            settingsMenu.SetActive(true);
        else
            settingsMenu.SetActive(false);

        isSettingsMenuClosed = !isSettingsMenuClosed;
    }
}
