/*
 * Drives the main menu scene. On Awake it starts or re-activates the Facebook SDK and applies the
 * quality level stored in PlayerPrefs. On Start it connects billing, authenticates the social
 * user, plays the intro music and refreshes the coin and score labels. Successful authentication
 * loads leaderboard scores, then their user profiles, and pairs them into LeaderboardsScreen rows.
 * Purchases flow from buyCoins through the billing manager's events back to addCoins, which
 * updates the static DroneObject balances, and the static inst points at the most recently started
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;


/// <summary>
/// Hangar level, MAIN MENU.
/// </summary>
public class HangarLevel : MonoBehaviour
{
    public AudioClip initSound;
    public AudioClip loopSound;
    public Text debugInfo;

    private AudioSource soundPlayer;
    public Text coinsText;
    public Text scoreText;

    public GameObject loadingdialogue;
    public GameObject leaderboards;

    /// <summary>
    /// Static, so it survives scene reloads and keeps ActivateApp from being sent again each time
    /// the menu is re-entered once the SDK is up.
    /// </summary>
    public static bool facebookActivated = false;

    /// <summary>
    /// True until the intro clip finishes; Update then switches once to the looping clip.
    /// </summary>
    private bool isIntro = true;

    void Awake()
    {
        QualitySettings.vSyncCount = 0;
        if (!FB.IsInitialized)
        {
            FB.Init(this.InitCallback, this.OnHideUnity);
        }
        else if (facebookActivated == false)
        {
            FB.ActivateApp();
            facebookActivated = true;
        }

        // The medium flag is checked first, so if both medium and high are 1 the level is 1; with
        // neither set it falls back to level 0.
        if (PlayerPrefs.GetInt("medium", 0) == 1)
            QualitySettings.SetQualityLevel(1, true);
        else if (PlayerPrefs.GetInt("high", 0) == 1)
            QualitySettings.SetQualityLevel(2, true);
        else
            QualitySettings.SetQualityLevel(0, true);
    }

    void InitCallback()
    {   
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            facebookActivated = true;
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Called by the Facebook SDK when its UI covers or uncovers the game; a timeScale of 0 freezes
    /// time-scaled updates until it is shown again.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public static HangarLevel inst = null;
    void Start()
    {
        initUniBill();

        // Authentication completes asynchronously; ProcessAuthentication runs later and starts the
        // leaderboard load chain.
        Social.localUser.Authenticate((bool success) => ProcessAuthentication(success));

        inst = this;
        soundPlayer = GetComponent<AudioSource>();
        // The music preference is stored as 0 to 100, so the default 50 gives a volume of 0.5.
        soundPlayer.volume = PlayerPrefs.GetFloat("music", 50f) / 100f;
        soundPlayer.clip = initSound;
        soundPlayer.Play();

        DroneGame.isGameOver = false;

        updateScores();
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");

            // Show loaded Leadboards
            leaderboards.SetActive(true);

            DroneObject.gamecenterReady = true;
            Debug.Log("LeaderboardsScreen DroneObject.gamecenterReady: " + DroneObject.gamecenterReady);
            // load all scores
            Social.LoadScores("LEADERBOARD_ID", (IScore[] scores) =>
            {
                if (scores.Length > 0)
                {
                    Debug.Log("Got " + scores.Length + " scores");
                    allscores = scores;

                    string[] uids = new string[scores.Length];
                    int i = 0;
                    foreach (IScore score in scores) // add all user ids
                    {
                        uids[i] = score.userID;
                        i++;
                    }
                    // now query all users 
                    Social.LoadUsers(uids, new System.Action<IUserProfile[]>(userscallback));
                }
                else
                    Debug.Log("No scores loaded");
            });
        }
        else
        {
            Debug.Log("Failed to authenticate");
            DroneObject.gamecenterReady = false;
        }
    }
    IScore[] allscores;
    /// <summary>
    /// Walks the profiles in order and reads the score at the same position in allscores, so it
    /// expects LoadUsers to return one profile per ID in request order.
    /// </summary>
    void userscallback(IUserProfile[] usr)
    {
        Debug.Log("userscallback");
        int i = 0;
        foreach (IUserProfile userprofile in usr)
        {
            IScore scores = allscores[i];
            // The time column is built from the rank's last digit only, e.g. rank 13 gives
            // "00:03:00"; rank, date and value come straight from the score.
            LeaderboardsScreen.Instance.AddLeaderboardEntry(scores.rank, userprofile.userName, scores.date.ToShortDateString() + string.Empty, "00:0" + scores.rank % 10 + ":00", scores.value + string.Empty);
            i++;
        }
    }

    void AddLog(string text)
    {
        Debug.Log(text);
    }
    
    
    // ************************
    // * Billing Part
    // ************************
    bool onPuracheInitialized = false;
    /// <summary>
    /// Maps a coin amount to its product SKU; any value other than 200, 600, 2000 or 4000 starts no
    /// purchase. Coins are granted later by OnProcessingPurchasedProduct, not here.
    /// </summary>
    public void buyCoins(int value)
    {
        debuglog("buycoins: " + value);
        if (value == 200)
        {
            AndroidInAppPurchaseManager.Instance.Purchase("wofdrones200");
        }
        if (value == 600)
        {
            AndroidInAppPurchaseManager.Instance.Purchase("wofdrones600");
        }
        if (value == 2000)
        {
            AndroidInAppPurchaseManager.Instance.Purchase("wofdrones2000");
        }
        if (value == 4000)
        {
            AndroidInAppPurchaseManager.Instance.Purchase("wofdrones4000");
        }
    }

    /// <summary>
    /// Adds to the static balance, closes the store screen and refreshes the labels, so
    /// StoreScreen.Instance must exist when a purchase completes.
    /// </summary>
    public void addCoins(float value)
    {
        DroneObject.COINS += value;
        StoreScreen.Instance.Close();
        updateScores();
    }

    public void updateScores()
    {
        // Balances are floats; the labels show them rounded to the nearest whole number, e.g.
        // 2249.6 becomes 2250.
        coinsText.text = Mathf.Round(DroneObject.COINS).ToString();
        scoreText.text = Mathf.Round(DroneObject.CREDITS).ToString();
    }

    /// <summary>
    /// Clears balances and loadout: weapon A and the motor go to 0, while weapons B to D and
    /// cooling go to -1. Every mission record from 1 to maxGameLevel is then zeroed before the
    /// weapon display and labels are refreshed.
    /// </summary>
    public void resetDronevalues()
    {
        DroneObject.COINS = 0;
        DroneObject.CREDITS = 0;
        DroneObject.SelectedWeaponA = 0;
        DroneObject.SelectedWeaponB = -1;
        DroneObject.SelectedWeaponC = -1;
        DroneObject.SelectedWeaponD = -1;
        DroneObject.SelectedMotor = 0;
        DroneObject.SelectedCooling = -1;

        for (int i = 0; i < DroneGame.maxGameLevel; i++)
        {
            PlayerPrefs.SetFloat(DroneGame.missionPrefsPreString + (i + 1).ToString(), 0);
        }

        DroneObject.inst.forceDisplayMyWeapons();
        updateScores();
    }

    public void setVol()
    {
        soundPlayer.volume = PlayerPrefs.GetFloat("music", 50f) / 100f;
    }
    void Update()
    {
        // Once the non-looping intro stops playing, the same AudioSource is reused for the loop
        // clip; clearing isIntro stops this from firing again.
        if ((isIntro == true) && (soundPlayer.isPlaying == false))
        {
            isIntro = false;
            soundPlayer.clip = loopSound;
            soundPlayer.loop = true;
            soundPlayer.Play();
        }
    }

    public void goHome()
    {
        Application.LoadLevel("UI-Scene");
    }

    public void PlayScene1()
    {
            loadingdialogue.gameObject.SetActive(true);
            // Below the last level, a completed mission advances to the next one, e.g. a completed
            // level 3 loads Mission_4 while an uncompleted level 3 reloads Mission_3; at or beyond
            // maxGameLevel play wraps back to Mission_1.
            if(DroneGame.currentGameLevel < DroneGame.maxGameLevel){
                if(DroneGame.IsMissionCompleted(DroneGame.currentGameLevel)){
                    DroneGame.currentGameLevel++;
                }
                Application.LoadLevel("Mission_"+DroneGame.currentGameLevel);
            }else{
                DroneGame.currentGameLevel = 1;
                Application.LoadLevel("Mission_"+DroneGame.currentGameLevel);
            }
    }

    public void PlayMission(int missionNumber)
    {
        loadingdialogue.gameObject.SetActive(true);
        // The chosen mission becomes the current level, so later PlayScene1 calls continue from
        // it.
        DroneGame.currentGameLevel = missionNumber;
        Application.LoadLevel("Mission_"+missionNumber);
    }

    public Text price200;
    public Text price600;
    public Text price2000;
    public Text price4000;

    public void debuglog(string txt)
    {
    }
    public void initUniBill()
    {
       debuglog("initUniBill");
        // The flag keeps the handlers from being subscribed twice if this runs again on the same
        // instance; Connect still runs on every call.
        if (onPuracheInitialized == false)
        {
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
            onPuracheInitialized = true;
        }
        AndroidInAppPurchaseManager.Client.Connect();
    }
    
    /// <summary>
    /// Only the purchase handler is removed here; the setup and product handlers remove themselves
    /// when they fire.
    /// </summary>
    void OnDestroy()
    {
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
    }

    /// <summary>
    /// Unsubscribes itself first so setup is handled once per subscription; on success it requests
    /// product details, and OnRetrieveProductsFinised then fills in the prices.
    /// </summary>
    private void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (result.IsSuccess)
        {
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        }
    }

    private void OnRetrieveProductsFinised(BillingResult result) 
    {

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
        
        if (result.IsSuccess) {
            // Each known SKU writes its store-localized price into the matching label; unknown
            // SKUs are ignored.
            foreach (GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {
                if (p.SKU == "wofdrones200")
                {
                    price200.text = p.LocalizedPrice;
                }
                else if (p.SKU == "wofdrones600")
                {
                    price600.text = p.LocalizedPrice;
                }
                else if (p.SKU == "wofdrones2000")
                {
                    price2000.text = p.LocalizedPrice;
                }
                else if (p.SKU == "wofdrones4000")
                {
                    price4000.text = p.LocalizedPrice;
                }
                
            }
            
        } else {
            // On failure, a native dialog shows the response code and message.
            AndroidMessage.Create("Connection Response", result.Response.ToString() + " " + result.Message);
        }
    }    


    private void OnProductPurchased(BillingResult result) 
    {
        if (result.IsSuccess) 
        {
            OnProcessingPurchasedProduct(result.Purchase);
        } 
        else 
        {
            AndroidMessage.Create("Product Purchase Failed", result.Response.ToString() + " " + result.Message);
        }   
    }

    private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // The SKU is consumed before coins are granted, so the same pack can be bought again.
        AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
        
        // For the larger packs the granted amount differs from the SKU name: 600 gives 700, 2000
        // gives 2250 and 4000 gives 4500 coins.
        if (purchase.SKU == "wofdrones200")
        {
            addCoins(200.0f);
        }
        if (purchase.SKU == "wofdrones600")
        {
            addCoins(700.0f);
        }
        if (purchase.SKU == "wofdrones2000")
        {
            addCoins(2250.0f);
        }
        if (purchase.SKU == "wofdrones4000")
        {
            addCoins(4500.0f);
        }
    }
}
