/*
 * Drives the menu screens and the moves between them: main menu, pause, game-over, popups, stores
 * and leaderboard, all wired to buttons in Awake. Gameplay reaches it through static delegates.
 * Invoking SubmitScore ends a run, and OnGameStart, OnGameEnd, OnContinue and the others announce
 * menu events outward. A run goes from OnPlayPressed through CompareHighscore and GameEnd to an
 * optional interstitial. From there the player picks Replay, Home, or Continue, where a rewarded
 * video and the countdown timer lead to OnContinue. The hasContinued flag, cleared at each start,
 * allows one continue per run, and PlayerPrefs keeps the mute flag and highscore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuUI : MonoBehaviour 
{
    /// <summary>
    /// PlayerPrefs key for the mute flag: 1 means muted and 0 means sound on, so a missing key,
    /// read as 0, leaves sound on.
    /// </summary>
    private const string PP_Sound = "Sound";

    /// <summary>
    /// Static so other code can subscribe without a reference to this object; each one is
    /// null-checked before it is invoked, since it may have no listeners.
    /// </summary>
    public static UnityAction OnGameStart;

    public static UnityAction OnGameEnd;

    public static UnityAction OnHomeButtonPressed;

    public static UnityAction OnTutorialShow;

    public static UnityAction OnTutorialClosed;

    public static UnityAction OnContinue;

    /// <summary>
    /// Invoked with the final score and the gems earned; Awake subscribes CompareHighscore, which
    /// turns the call into the end of a run.
    /// </summary>
    public static UnityAction<int, int> SubmitScore;

    public GameObject background;

    public GameObject mainMenu;

    public GameObject pauseMenu;

    public GameObject gameOverMenu;

    public GameObject moreGamesPopup;

    public GameObject quitGamePopup;

    public GameObject menuButtons;

    public GameObject inGameGemsPanel;

    public GameObject leaderboardPanel;

    public Store store;

    public GemStore gemStore;

    public Timer timer;

    public HighscorePanel highscoreHandler;

    public LeaderboardUI leaderboardUI;

    public GameObject tutorialPrefab;
    /// <summary>
    /// Replaced with a new instance from tutorialPrefab each time ShowTutorial runs, so the close
    /// handler acts on the latest one.
    /// </summary>
    private Tutorial tutorial;

    [Space(10)]
    public GameObject txtInsertCoin;

    [Space(10)]
    public Text txtHighscore;

    public Text txtPausedHighscore;

    public Text txtEndgame;

    public Text txtEndgameGems;

    public Text txtTotalGems;    

    [Header("Main Menu Buttons")]
    public Button btnPlay;

    public Button btnPause;

    [Space(10)]
    public Button btnBungeeMummyReborn;

    public Button btnBungeeMummyChallenges;

    [Header("Utility Menu Buttons")]
    public Button btnHowToPlay;

    [Space(10)]
    public Button btnSoundOn;

    public Button btnSoundOff;    

    [Space(10)]
    public Button btnMoreGamesOpen;

    public Button btnMoreGamesClose;

    [Space(10)]
    public Button btnHowToPlayOpen;

    public Button btnHowToPlayClose;

    [Space(10)]
    public Button btnOpenCollectibleStore;

    public Button btnOpenGemStore;

    public Button btnLeaderboards;

    [Header("Pause Menu Buttons")]
    public Button btnResume;

    public Button btnHome;

    public Button btnPausedSoundOn;

    public Button btnPausedSoundOff;

    [Header("GameOver Menu Buttons")]
    public Button btnReplay;

    public Button btnContinue;    

    [Header("Quit Game Buttons")]
    public Button btnQuitGame;

    public Button btnCancelQuit;   

    [Header("Leaderboard Buttons")]
    public Button btnLeaderboardClose;

    public Button btnLeaderboardLoginFacebook;

    [Header("Error")]
    public ErrorMessage errorMessage;
    /// <summary>
    /// Awake forwards these to errorMessage, so any code can show or hide an error through the
    /// static delegates.
    /// </summary>
    public static UnityAction<string> ShowError;
    public static UnityAction HideError;
    
    private AudioSource buttonClickSFX;
    public GameObject txtAdvertError;
    /// <summary>
    /// Holds the running advert-error coroutine so a new failure can stop it and restart the
    /// two-second message.
    /// </summary>
    private IEnumerator advertErrorCoroutine;
    /// <summary>
    /// Set when a continue is granted and cleared when a run starts; OnInterstitialDone hides
    /// Continue while it is set, giving at most one continue per run.
    /// </summary>
    private bool hasContinued;
    public AudioClip playButtonSound;

    /// <summary>
    /// Seconds for each half of the blink: with 0.5 the insert-coin text is hidden for 0.5 s, then
    /// shown for 0.5 s.
    /// </summary>
    public float insertCoinBlinkFrequency = 0.5f;
    private IEnumerator blinkCoroutine;

    //==========================================================================================================
    // MONOBEHAVIOUR CALLBACKS
    //==========================================================================================================

    private void Awake()
    {
        // The click sound comes from an AudioSource on this same GameObject.
        buttonClickSFX = GetComponent<AudioSource>();
        // Created up front so the first StopCoroutine in OnRewardedVideoDone has an iterator to
        // stop.
        advertErrorCoroutine = ShowAdvertError();

        btnPlay.onClick.AddListener(OnPlayPressed);
        btnPause.onClick.AddListener(OnPausePressed);
        btnResume.onClick.AddListener(OnResumePressed);
        btnSoundOn.onClick.AddListener(OnSoundOnPressed);
        btnSoundOff.onClick.AddListener(OnSoundOffPressed);
        btnPausedSoundOn.onClick.AddListener(OnSoundOnPressed);
        btnPausedSoundOff.onClick.AddListener(OnSoundOffPressed);      
        btnMoreGamesOpen.onClick.AddListener(OnMoreGamesOpenPressed);
        btnMoreGamesClose.onClick.AddListener(OnMoreGamesClosePressed);
        btnOpenCollectibleStore.onClick.AddListener(OnCollectibleStoreOpenPressed);
        btnOpenGemStore.onClick.AddListener(OnGemStoreOpenPressed);
        btnLeaderboards.onClick.AddListener(OnLeaderBoardPressed);
        btnLeaderboardClose.onClick.AddListener(OnLeaderBoardClosePressed);
        btnLeaderboardLoginFacebook.onClick.AddListener(OnLeaderBoardFBLoginPressed);
        btnBungeeMummyReborn.onClick.AddListener(OnBMRebornPressed);
        btnBungeeMummyChallenges.onClick.AddListener(OnBMChallengesPressed);
        btnHome.onClick.AddListener(OnHomePressed);        
        btnReplay.onClick.AddListener(OnReplayPressed);
        btnContinue.onClick.AddListener(OnContinuePressed);
        btnHowToPlayOpen.onClick.AddListener(OnHowToPlayOpenPressed);
        btnHowToPlayClose.onClick.AddListener(OnHowToPlayClosePressed);
        btnQuitGame.onClick.AddListener(OnQuitGamePressed);
        btnCancelQuit.onClick.AddListener(OnQuitGameCancelPressed);

        // Falls back to a child named ContinueTimer under the root when the Inspector field is
        // empty.
        if (timer == null)
        {
            Debug.LogWarningFormat("GameObject {0} has variable 'timer' unassigned.", gameObject.name);
            timer = transform.root.Find("ContinueTimer").GetComponent<Timer>();
        }

        // The stored value is a mute flag, so it is inverted: a stored 1 gives false and mutes,
        // while a stored or default 0 turns sound on; EnableSound then writes the flag back.
        bool isSoundEnabled = !System.Convert.ToBoolean(PlayerPrefs.GetInt(PP_Sound));
        EnableSound(isSoundEnabled);
        // Starts unpaused; OnPausePressed sets this global flag and the resume countdown clears
        // it.
        AudioListener.pause = false;

        OnTutorialShow += ShowTutorial;

        SubmitScore += CompareHighscore;

        SetHighscoreText(PlayerPrefs.GetInt("Highscore"));

        // Subscribed before the first call, so later gem changes, including those from
        // CompareHighscore, refresh both gem labels.
        GemStore.OnGemsUpdated += UpdateGems;

        UpdateGems();

        // Kept in a field so OnPlayPressed and the store buttons can stop this exact coroutine.
        blinkCoroutine = Blink();
        StartCoroutine(blinkCoroutine);

        store.Initialise();
        gemStore.Initialise();

        ShowError += errorMessage.ShowError;
        HideError += errorMessage.HideError;

        // The label already shows the local highscore; once the Facebook helper finishes starting,
        // InitFBFinished may replace it.
        FB_Helpers.InitFinished += InitFBFinished;
    }

    /// <summary>
    /// When the user is logged in, the leaderboard coroutine receives the user ID and the local
    /// highscore and reports back through OnScore; otherwise the local value is shown again.
    /// </summary>
    private void InitFBFinished()
    {
        Debug.Log("startMenuui");
        int Highscore = PlayerPrefs.GetInt("Highscore");

        if(FB_Helpers.IsLoggedIn())
        {
            Debug.Log("Enter FBScore");
            StartCoroutine(LeaderboardDataManager.GetHighestScore(FB_Helpers.GetUserID(), Highscore, OnScore));
        }
        else
        {
            Debug.Log("Enter Normal Score");
            SetHighscoreText(Highscore);
        }
    }

    /// <summary>
    /// Saves the score it receives as the local highscore and updates both labels, so a leaderboard
    /// result overwrites the stored value.
    /// </summary>
    public void OnScore(int Highscore)
    {
        PlayerPrefs.SetInt("Highscore", Highscore);

        SetHighscoreText(Highscore);
    }

    //==========================================================================================================
    // PUBLIC METHODS
    //==========================================================================================================	

    public void Update()
    {
        // On Android the back button arrives as KeyCode.Escape, so it also opens the quit
        // confirmation.
        if (Input.GetKeyDown(KeyCode.Escape))
            quitGamePopup.SetActive(true);
    }

    /// <summary>
    /// Runs when OnTutorialShow is invoked; it creates a fresh tutorial, hooks its close button and
    /// hides the pause button until OnTutorialClosePressed restores it.
    /// </summary>
    public void ShowTutorial()
    {
        tutorial = Instantiate(tutorialPrefab).GetComponent<Tutorial>();
        tutorial.btnCloseTutorial.onClick.AddListener(OnTutorialClosePressed);
        tutorial.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);
        buttonClickSFX.Play();
    }

    /// <summary>
    /// Runs alongside the Tutorial's own close listener, which also deactivates the object, and
    /// then notifies OnTutorialClosed listeners.
    /// </summary>
    public void OnTutorialClosePressed()
    {
        tutorial.gameObject.SetActive(false);
        btnPause.gameObject.SetActive(true);
        buttonClickSFX.Play();

        if (OnTutorialClosed != null)
            OnTutorialClosed();
    }
	
    //==========================================================================================================
    // PRIVATE METHODS
    //==========================================================================================================

    private void CompareHighscore(int score, int gemsToIncrease)
    {
        // Handles a SubmitScore call: listeners hear of the end first, then the game-over screen
        // opens, the score is checked against the highscore and the earned gems are added.
        if (OnGameEnd != null)
            OnGameEnd();

        GameEnd();
        highscoreHandler.CompareCurrentScoreWithPreviousScore(score);

        ProgressData.AddGems(gemsToIncrease);
        // Invoked directly; Awake subscribed UpdateGems, so the delegate is not null and both gem
        // labels show the new total.
        GemStore.OnGemsUpdated();
    }

    private void SetHighscoreText(int score)
    {
        // Both the main-menu and pause labels get the same text; for example, 120 becomes
        // "Highscore:  120" with two spaces.
        string scoreString = string.Format("Highscore:  {0}", score.ToString());

        txtHighscore.text = scoreString;
        txtPausedHighscore.text = scoreString;
    }

    private void UpdateGems()
    {
        txtTotalGems.text = ProgressData.Gems.ToString();
        txtEndgameGems.text = ProgressData.Gems.ToString();
    }

    private void OnPlayPressed()
    {
        mainMenu.SetActive(false);
        background.SetActive(false);
        btnPause.gameObject.SetActive(true);
        inGameGemsPanel.SetActive(true);        
        menuButtons.SetActive(false);

        // The play button uses its own clip through PlayOneShot, while the other buttons replay
        // the source's default clip.
        buttonClickSFX.PlayOneShot(playButtonSound);
        // Stops the insert-coin blink during play; OnHomePressed starts a fresh one.
        StopCoroutine(blinkCoroutine);
        // A new run may use its one continue again.
        hasContinued = false;

        if (OnGameStart != null)
            OnGameStart();
    }

    private void OnPausePressed()
    {
        background.SetActive(true);
        btnPause.gameObject.SetActive(false);
        btnResume.gameObject.SetActive(true);
        inGameGemsPanel.SetActive(false);
        pauseMenu.SetActive(true);
        
        buttonClickSFX.Play();
        // Timescale 0 freezes gameplay and scaled-time waits, and AudioListener.pause silences
        // audio until resume.
        Time.timeScale = 0f;
        AudioListener.pause = true;
    }

    private void OnResumePressed()
    {
        background.SetActive(false);
        btnPause.gameObject.SetActive(true);
        pauseMenu.SetActive(false);
        inGameGemsPanel.SetActive(true);        
        buttonClickSFX.Play();
        // A tiny nonzero timescale keeps gameplay practically frozen while the countdown runs; the
        // delegate given to timer.Show unpauses audio and restores full speed.
        Time.timeScale = 0.0000001f;

        timer.Show(delegate 
            {
                AudioListener.pause = false;
                Time.timeScale = 1f;
            }, 3);        
    }
        
    private void OnHomePressed()
    {
        // Time and audio are reset first because Home can be pressed from the pause menu, where
        // both are stopped.
        Time.timeScale = 1f;
        AudioListener.pause = false;
        gameOverMenu.SetActive(false);        
        pauseMenu.SetActive(false);        
        menuButtons.SetActive(true);
        inGameGemsPanel.SetActive(false);
        mainMenu.SetActive(true);
        // Reloads the label from the saved highscore so a value stored during the run is shown.
        SetHighscoreText(PlayerPrefs.GetInt("Highscore"));

        btnPause.gameObject.SetActive(false);
        btnResume.gameObject.SetActive(false);        

        // A new iterator starts the blink loop from its beginning.
        blinkCoroutine = Blink();
        StartCoroutine(blinkCoroutine);

        buttonClickSFX.Play();

        if (OnHomeButtonPressed != null)
            OnHomeButtonPressed();            
    }

    private void OnReplayPressed()
    {
        gameOverMenu.SetActive(false);
        menuButtons.SetActive(false);
        background.SetActive(false);
        inGameGemsPanel.SetActive(true);   

        btnPause.gameObject.SetActive(true);        
        buttonClickSFX.Play();
        // Replay starts a fresh run, so the continue is offered again.
        hasContinued = false;

        if (OnGameStart != null)
            OnGameStart();
    }

    private void OnSoundOnPressed()
    {
        EnableSound(true);
        buttonClickSFX.Play();
    }

    private void OnSoundOffPressed()
    {
        // No click plays here, since EnableSound(false) has just set the volume to zero.
        EnableSound(false);
    }

    private void GameEnd()
    {
        background.SetActive(true);
        btnPause.gameObject.SetActive(false);
        btnResume.gameObject.SetActive(false);
        gameOverMenu.SetActive(true);
        inGameGemsPanel.SetActive(false);
        // Replay and Continue stay hidden until OnInterstitialDone, so neither can be pressed
        // during the 1.5-second wait or the advert.
        btnReplay.gameObject.SetActive(false);
        btnContinue.gameObject.SetActive(false);

        StartCoroutine(ShowInterstitial());
    }

    private IEnumerator ShowInterstitial()
    {
        yield return new WaitForSeconds(1.5f); // wait 1.5 seconds before showing the advert

        // The integer Random.Range excludes its upper bound, so 0–99 are drawn and 0–49, half the
        // cases, show an interstitial; the rest go straight to the done handler.
        if (Random.Range(0, 100) < 50)        
            UnityAdvertsManager.ShowAd(UnityAdvertsManager.AdType.InterstitialAd, OnInterstitialDone);
        else
            OnInterstitialDone(true, UnityAdvertsManager.AdResult.Finished);        
    }

    private void OnInterstitialDone(bool done, UnityAdvertsManager.AdResult result)
    {  
        // The ad result is ignored: whether the interstitial finished, failed or was skipped, the
        // game-over buttons appear, and Continue shows only if none was used this run.
        menuButtons.SetActive(true);
        btnReplay.gameObject.SetActive(true);
        btnContinue.gameObject.SetActive(!hasContinued);
    }

    private void EnableSound(bool isEnabled)
    {
        // Each state shows the button that switches to the other state, on both the main and pause
        // menus, sets the global volume and saves the mute flag, 0 for on and 1 for off.
        if (isEnabled)
        {
            btnSoundOn.gameObject.SetActive(false);
            btnSoundOff.gameObject.SetActive(true);

            btnPausedSoundOn.gameObject.SetActive(false);
            btnPausedSoundOff.gameObject.SetActive(true);

            AudioListener.volume = 1f;

            PlayerPrefs.SetInt(PP_Sound, 0);
        }
        else
        {
            btnSoundOn.gameObject.SetActive(true);
            btnSoundOff.gameObject.SetActive(false);

            btnPausedSoundOn.gameObject.SetActive(true);
            btnPausedSoundOff.gameObject.SetActive(false);

            AudioListener.volume = 0f;

            PlayerPrefs.SetInt(PP_Sound, 1);
        }
    }

    private void OnMoreGamesOpenPressed()
    {
        moreGamesPopup.SetActive(true);
        buttonClickSFX.Play();
    }

    private void OnMoreGamesClosePressed()
    {
        moreGamesPopup.SetActive(false);
        buttonClickSFX.Play();
    }

    private void OnHowToPlayOpenPressed()
    {        
        btnHowToPlayClose.gameObject.SetActive(true);
        buttonClickSFX.Play();
    }

    private void OnHowToPlayClosePressed()
    {        
        btnHowToPlayClose.gameObject.SetActive(false);
        buttonClickSFX.Play();
    }

    private void OnCollectibleStoreOpenPressed()
    {
        store.OpenStore();
        buttonClickSFX.Play();

        // Opening either store stops the insert-coin blink; only OnHomePressed restarts it.
        StopCoroutine(blinkCoroutine); 
    }

    private void OnGemStoreOpenPressed()
    {
        gemStore.OpenStore();
        buttonClickSFX.Play();

        StopCoroutine(blinkCoroutine);
    }

    private void OnLeaderBoardPressed()
    {
        leaderboardPanel.SetActive(true);
        leaderboardUI.OnLeaderBoardPressed();        
    }

    private void OnLeaderBoardClosePressed()
    {                 
        leaderboardPanel.SetActive(false);
        leaderboardUI.DeleteHighscores();
    }

    private void OnLeaderBoardFBLoginPressed()
    {   
        leaderboardUI.OnLeaderBoardFBLoginPressed();
    }

    private void OnBMRebornPressed()
    {
        // Opens a store page through the market: URI scheme, which is handled by an Android store
        // app.
        Application.OpenURL("market://details?id=com.dalsalix.bungeemummy");
    }

    private void OnBMChallengesPressed()
    {
        Application.OpenURL("market://details?id=com.dalsalix.bungeemummychallenges");
    }

    private void OnQuitGamePressed()
    {
        buttonClickSFX.Play();
        // Application.Quit has no effect in the Editor.
        Application.Quit();
    }

    private void OnQuitGameCancelPressed()
    {
        buttonClickSFX.Play();

        quitGamePopup.SetActive(false);
    }

    private void OnContinuePressed()
    {
        // Hides the game-over screen before the rewarded video; OnRewardedVideoDone decides what
        // follows.
        background.SetActive(false);
        menuButtons.SetActive(false);
        gameOverMenu.SetActive(false);
        btnPause.gameObject.SetActive(true);
        buttonClickSFX.Play();

        UnityAdvertsManager.ShowAd(UnityAdvertsManager.AdType.RewardedVideo, OnRewardedVideoDone);
    }

    private void OnRewardedVideoDone(bool done, UnityAdvertsManager.AdResult result)
    {
        // Finished grants the continue at once, and NotReady offers it through the popup. Every
        // other result shows the advert error and brings back the game-over screen, where Continue
        // is still offered.
        switch (result)
        {
            case UnityAdvertsManager.AdResult.Finished:
                inGameGemsPanel.SetActive(true);
                GetReward();
                break;

            case UnityAdvertsManager.AdResult.NotReady:
                // Closing the popup shown on NotReady also grants the continue; GetReward removes the
                // listener again.
                btnMoreGamesClose.onClick.AddListener(GetReward);
                moreGamesPopup.SetActive(true);
                break;

            case UnityAdvertsManager.AdResult.AnotherAdShowing:
            case UnityAdvertsManager.AdResult.Failed:
            case UnityAdvertsManager.AdResult.Skipped:
            default:
                Debug.Log("Show error");
                // Stopping and recreating the iterator restarts the two-second message when one is
                // already showing, rather than running two at once.
                StopCoroutine(advertErrorCoroutine);
                advertErrorCoroutine = ShowAdvertError();
                StartCoroutine(advertErrorCoroutine);
                break;
        }
    }

    private void GetReward()
    {
        // Removed first, so the more-games close button stops granting continues after this one.
        btnMoreGamesClose.onClick.RemoveListener(GetReward);
        // The countdown runs before OnContinueConfirm marks the continue as used and raises
        // OnContinue.
        timer.Show(OnContinueConfirm);
    }

    private void OnContinueConfirm()
    {
        hasContinued = true;

        if (OnContinue != null)
            OnContinue();
    }

    private IEnumerator ShowAdvertError()
    {
        // Restores the game-over screen that OnContinuePressed hid, so the player can choose
        // again.
        background.SetActive(true);
        menuButtons.SetActive(true);
        gameOverMenu.SetActive(true);
        inGameGemsPanel.SetActive(false);
        btnPause.gameObject.SetActive(false);

        txtAdvertError.SetActive(true);
        yield return new WaitForSeconds(2f);
        txtAdvertError.SetActive(false);
    }

    private IEnumerator Blink()
    {
        // Loops until stopped with StopCoroutine; each cycle hides and then shows the text, one
        // insertCoinBlinkFrequency apart.
        while (true)
        {
            yield return new WaitForSeconds(insertCoinBlinkFrequency);
            txtInsertCoin.SetActive(false);
            yield return new WaitForSeconds(insertCoinBlinkFrequency);
            txtInsertCoin.SetActive(true);
        }
    }
}
