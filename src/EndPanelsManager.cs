/*
 * Decides which end-of-run reward panels appear and pays donut rewards through PreferenceManager.
 * Most manage methods show their panel by chance or on a condition and return whether they did.
 * Sharing and rating leave the app, so their prize is stored and paid by OnApplicationFocus when
 * the app regains focus. Gifts and video prizes are paid at once, with the same prize panel,
 * explosion and balance update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class EndPanelsManager : MonoBehaviour
{
    //Panels
    public GameObject likeForDonutsPanel;
    public GameObject videoForDonutsPanel;
    public GameObject shareForDonutsPanel;
    public GameObject donutsGiftSoonPanel;
    public GameObject donutsPresentsPanel;
    public GameObject donutPrizePanel;

    //Objects
    public GameObject donutExplosion;
    public GameObject newBestText;

    public GameObject randomGift;

    //Misc
    public Text donutText;
    public Text donutPrizeText;
    private GameObject lastDonutExplosion;
    /// <summary>
    /// Minimum hours between daily gifts.
    /// </summary>
    private int hourBetweenGift = 3;

    //Managers
    private PreferenceManager prefManager;
    public AdsManager adsManager;

    /// <summary>
    /// Prize held back after a share or like until the app returns to focus.
    /// </summary>
    private int prizeOnResume;
    private bool showPrizeOnResume;
    private bool prizeForVideoGiven;

    //Settings;
    private float showVideoPanelP = 0.95f;
    private float showSharePanelP = 0.2f;
    private float showGiftSoonPanelP = 0.25f;
    private float showRandomGiftP = 0.2f;

    public int prizeForSharing;
    public int prizeForLike;
    public int prizeForGift;
    public int minRandomGift;
    public int maxRandomGift;
    public int prizeForVideo;

    private string productName = "briberex.ragejump";

    // Use this for initialization
    void Start()
    {
        prefManager = FindObjectOfType<PreferenceManager>();
        adsManager = FindObjectOfType<AdsManager>();
    }

    public bool manageLikeForDonutsPanel()
    {
        if (!prefManager.likeAlreadyGiven())
        {
            likeForDonutsPanel.SetActive(true);
            likeForDonutsPanel.GetComponentInChildren<ButtonBlink>().blinkActive = true;
            return true;
        }
        return false;
    }

    public bool manageVideoForDonutsPanel()
    {
        // The video ad must exist and be loaded, and even then the panel appears only 95% of the
        // time.
        if (adsManager.rewardBasedVideo != null && Random.value <= showVideoPanelP && adsManager.rewardBasedVideo.IsLoaded())
        {
            videoForDonutsPanel.SetActive(true);
            videoForDonutsPanel.GetComponentInChildren<ButtonBlink>().blinkActive = true;
            return true;
        }
        return false;
    }

    public bool manageshareForDonutsPanel()
    {
        // A new best score always brings up the share panel.
        if (Random.value <= showSharePanelP || newBestText.activeSelf)
        {
            shareForDonutsPanel.SetActive(true);
            shareForDonutsPanel.GetComponentInChildren<ButtonBlink>().blinkActive = true;
            return true;
        }
        return false;
    }

    public bool manageDailyGiftPanel()
    {
        string lastTimeGift = prefManager.getLastTimeGift();
        System.DateTime timeTryParse;
        // A failed parse leaves timeTryParse at DateTime.MinValue.
        System.DateTime.TryParse(lastTimeGift, out timeTryParse);
        int nowHourInMinutes = System.DateTime.Now.Hour * 60;
        int nowMinutes = System.DateTime.Now.Minute;
        // Times are turned into minutes since midnight. With the last gift at 10:20 and now 11:00,
        // the same-day case gives 600 + 20 + 180 - 660 - 0 = 140 minutes still to wait.
        int lastGiftHourInMinutes = timeTryParse.Hour * 60;
        int hourBetweenGiftInMinutes = hourBetweenGift * 60;
        // For a gift at 22:30 this is (24 - 22) * 60 - 30 = 90 minutes.
        int minutesFromLastToMidnight = (24 - timeTryParse.Hour) * 60 - timeTryParse.Minute;

        int minutesResult = 0; //minutes to wait to get next donut

        int timeLeft = 0;

        // Only today and yesterday are counted. For an older or a later stored date neither branch
        // runs, minutesResult stays 0, and the gift is offered.
        if (System.DateTime.Now.Date == timeTryParse.Date)
        {
            //the gift has been given today
            minutesResult = lastGiftHourInMinutes + timeTryParse.Minute + hourBetweenGiftInMinutes - nowHourInMinutes - nowMinutes;
        }
        else if (System.DateTime.Now.Date == timeTryParse.Date.AddDays(1))
        {
            // The wait is the interval minus the minutes before midnight and the minutes since.
            // For a gift at 22:30 and now 00:45, that is 180 - 90 - 0 - 45 = 45.
            minutesResult = hourBetweenGiftInMinutes - minutesFromLastToMidnight - nowHourInMinutes - nowMinutes;
        }


        // An empty stored string also forces the gift.
        if (minutesResult <= 0 || lastTimeGift.CompareTo(string.Empty) == 0)
        {
            //if the gift has never been given or is the next day, give the gift!
            donutsPresentsPanel.SetActive(true);
            donutsPresentsPanel.GetComponentInChildren<ButtonBlink>().blinkActive = true;
            return true;
        }
        else if (Random.value <= showGiftSoonPanelP)
        {
            donutsGiftSoonPanel.SetActive(true);
            // Integer division floors, so 75 minutes shows "1H 15M".
            timeLeft = minutesResult / 60;
            minutesResult = minutesResult % 60;
            donutsGiftSoonPanel.GetComponentInChildren<Text>().text = "NEXT GIFT IN " + timeLeft + "H " + minutesResult + "M";
            return true;
        }
        return false;
    }

    public void manageRandomGiftPanel()
    {
        if (Random.value <= showRandomGiftP)
        {
            randomGift.SetActive(true);
        }
    }

    public void showVideoForDonuts()
    {
        videoForDonutsPanel.SetActive(false);

        adsManager.showVideo();
    }

    public void shareForDonuts()
    {
        // The prize is paid when focus returns, because the share sheet takes the app out of the
        // foreground.
        showPrizeOnResume = true;
        prizeOnResume = prizeForSharing;
        string body = "My record in Rage Jump is " + prefManager.getRecord() + ".\nCan you beat my record? Try it https://play.google.com/store/apps/details?id=" + productName;
        string subject = string.Empty;

        // Builds an Android send intent carrying plain text and starts it from the current Unity
        // activity through the Java bridge.
        AndroidJavaClass intentCls = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObj = new AndroidJavaObject("android.content.Intent");
        intentObj.Call<AndroidJavaObject>("setAction", intentCls.GetStatic<string>("ACTION_SEND"));
        intentObj.Call<AndroidJavaObject>("setType", "text/plain");
        intentObj.Call<AndroidJavaObject>("putExtra", intentCls.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObj.Call<AndroidJavaObject>("putExtra", intentCls.GetStatic<string>("EXTRA_TEXT"), body);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObj);

        shareForDonutsPanel.SetActive(false);
    }

    public void likeForDonuts()
    {
        showPrizeOnResume = true;
        prizeOnResume = prizeForLike;
        // The like is recorded before the store opens, so manageLikeForDonutsPanel will not offer
        // it again.
        prefManager.likeGiven();
        likeForDonutsPanel.SetActive(false);
        Application.OpenURL("market://details?id=" + productName);
    }

    public void showDonutPresent()
    {
        donutsPresentsPanel.SetActive(false);
        // Now is stored as text in the local format, and manageDailyGiftPanel parses it back
        // later.
        prefManager.setLasttimeGift(System.DateTime.Now.ToString());
        showDonutPrize(prizeForGift);
    }

    public void showDonutRandomPresent()
    {
        randomGift.SetActive(false);
        // The integer Range excludes maxRandomGift.
        showDonutPrize(UnityEngine.Random.Range(minRandomGift, maxRandomGift));
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // A deferred prize is paid once and then cleared, so later focus changes pay nothing.
        if (hasFocus && showPrizeOnResume)
        {
            showDonutPrize(prizeOnResume);
            prizeOnResume = 0;
            showPrizeOnResume = false;
        }
    }

    public void showDonutPrize(int donutPrize)
    {
        donutPrizeText.text = donutPrize + "";
        donutPrizePanel.SetActive(true);
        // The explosion appears at the camera's x and y, at z 0. It is kept so
        // closeDonutPrizePanel can destroy it.
        lastDonutExplosion = Instantiate(donutExplosion, new Vector3(FindObjectOfType<Camera>().transform.position.x, FindObjectOfType<Camera>().transform.position.y, 0), Quaternion.identity);
        int donutScore = prefManager.getDonut() + donutPrize;
        prefManager.setDonut(donutScore);
        donutText.text = prefManager.getDonut() + "";
    }

    public void showDonutPrizeForVideo()
    {
        // Paid at most once for each instance of this component.
        if (!prizeForVideoGiven)
        {
            prizeForVideoGiven = true;
            float rng = UnityEngine.Random.value;
            int prizeWon = 0;




            // A draw under 0.1 gives 250, under 0.6 gives 500, under 0.8 gives 750, and anything
            // else gives 1000. That is 10%, 50%, 20% and 20%.
            if (rng < 0.1f)
            {
                prizeWon = 250;
            }
            else if (rng < 0.6f)
            {
                prizeWon = 500;
            }
            else if (rng < 0.8f)
            {
                prizeWon = 750;
            }
            else
            {
                prizeWon = 1000;
            }
            donutPrizeText.text = prizeWon + "";
            donutPrizePanel.SetActive(true);
            lastDonutExplosion = Instantiate(donutExplosion, new Vector3(FindObjectOfType<Camera>().transform.position.x, FindObjectOfType<Camera>().transform.position.y, 0), Quaternion.identity);
            int donutScore = prefManager.getDonut() + prizeWon;
            prefManager.setDonut(donutScore);
            donutText.text = prefManager.getDonut() + "";
        }
    }

    public void closeDonutPrizePanel()
    {
        Destroy(lastDonutExplosion);
        donutPrizePanel.SetActive(false);
    }
}
