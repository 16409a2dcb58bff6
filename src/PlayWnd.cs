/*
 * Top-level controller for the game screen. It builds a pool of enemies, runs a screen state
 * machine from title through play to result and ending, routes taps to the UI or the player, and
 * drives banner and interstitial ads. SetState does all the entry work for each state. Update
 * handles input and timed transitions, and FixedUpdate ends play when the player dies. Death
 * counts from Record decide when the rate prompt and the ending appear. An exit dialog opened by
 * the Android back key takes over input until it is answered.
 */
using UnityEngine;

public class PlayWnd : MonoBehaviour
{
    /// <summary>
    /// The first half of the pool faces left and spawns at x -5.2. The second half faces right and
    /// spawns at x 5.2.
    /// </summary>
    public const int MAX_ENEMY_CNT = 6;

    public enum eSTATE
    {
        INIT = 0,
        TITLE,
        START,
        PLAY,
        PAUSE,
        OVER,
        RESULT,
        ENDING,
    }
    public eSTATE mState;
    public static PlayWnd mInst;
    GameObject[] mEnemys;
    public GameObject blood;
    public Animator mBlood;
    CPlayer mPlayer;
    PlayerDie mPlayerDie;
    UI mUI;
    float mElapseTime;
    GameObject mEnding;
    bool mIsClickRate;
    int mPlayCnt;
    bool mBasicBannerReady;
    bool mFullBannerReady;
    bool mIsBackKeyPress;
    static bool sAutoAuthenticate = true;
    GameObject mExit;
    Transform mYesBTN;
    Transform mNoBTN;

    /// <summary>
    /// Tells SetState(PLAY) whether it is resuming a pause or starting a fresh round.
    /// </summary>
    public static bool isPause { get; set; }

    void Awake()
    {
        Application.targetFrameRate = 60;
        Screen.SetResolution(800, 480, true);
        mInst = this;
        // The clock's tick count is cast to int before seeding, so only its low 32 bits are used.
        Util.RandSeed((int) System.DateTime.Now.Ticks);
        GameObject prefab = (GameObject) Util.LoadRes("Prefab/enemy");
        mEnemys = new GameObject[MAX_ENEMY_CNT];
        for (int i = 0; i < MAX_ENEMY_CNT; i++)
        {
            mEnemys[i] = (GameObject) Instantiate(prefab);
            mEnemys[i].transform.parent = transform;
            // ResetEnemy reads mEnemys[i], so each enemy must be stored before its reset. Init
            // reaches the Enemy component through SendMessage.
            ResetEnemy(i);
        }

        mPlayer = transform.Find("player").GetComponent<CPlayer>();
        mPlayerDie = transform.Find("player_die").GetComponent<PlayerDie>();
        mUI = transform.Find("UI").GetComponent<UI>();
        mExit = transform.Find("exit").gameObject;
        mYesBTN = mExit.transform.Find("yes");
        mNoBTN = mExit.transform.Find("no");

        mExit.SetActive(false);
        mElapseTime = 0.0f;
        sAutoAuthenticate = true;
        mIsClickRate = false;
        mPlayCnt = 0;
        mIsBackKeyPress = false;
        Record.Init();

        mBasicBannerReady = false;
        AdMobAndroid.init(GetBannerID(0));
        AdMobAndroid.createBanner(AdMobAndroidAd.SMART_BANNER, AdMobAdPlacement.BOTTOM_CENTER);
        mFullBannerReady = false;
    }

    void Start()
    {
        if (sAutoAuthenticate)
        {
            GameManager.Instance.Authenticate();
            sAutoAuthenticate = false;
        }
        SetState(eSTATE.TITLE);
    }

    void Update()
    {
        Vector3 wpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // While the exit dialog is open, the method returns early. Taps reach only Yes and No, and
        // no timers or state updates run.
        if (mIsBackKeyPress == true)
        {
            if (Input.GetMouseButtonDown(0) == true)
            {
                BoxCollider2D box = mYesBTN.GetComponent<BoxCollider2D>();

                // Each button's rectangle is its position minus half the size of the Yes button's
                // collider. The No check uses the same size.
                if (Util.IsInRect(wpos.x, wpos.y, mYesBTN.position.x - box.size.x * 0.5f, mYesBTN.position.y - box.size.y * 0.5f, 
                                  box.size.x, box.size.y) == true)
                {
                    mIsBackKeyPress = false;
                    mExit.SetActive(false);
                    Application.Quit();
                }
                else if (Util.IsInRect(wpos.x, wpos.y, mNoBTN.position.x - box.size.x * 0.5f, mNoBTN.position.y - box.size.y * 0.5f, 
                                       box.size.x, box.size.y) == true)
                {
                    mIsBackKeyPress = false;
                    mExit.SetActive(false);
                }
            }
            return;
        }

        if (Input.GetMouseButtonDown(0) == true)
        {
            // The meaning of the key code returned by UI.UpdateKey depends on the state. In TITLE,
            // 2 starts and 3 opens the leaderboard. In PLAY and PAUSE, 1 toggles pause. Any other
            // tap during PLAY goes to the player.
            int key = mUI.UpdateKey(wpos);
            if (mState == eSTATE.TITLE)
            {
                if (key == 2)
                {
                    Sound.Play(Sound.eSND.BUTTON);
                    // Before the countdown, a centered banner is created and hidden at once.
                    AdMobAndroid.init(GetBannerID(2));
                    AdMobAndroid.createBanner(AdMobAndroidAd.BANNER, AdMobAdPlacement.CENTERED);
                    AdMobAndroid.hideBanner(true);
                    SetState(eSTATE.START);
                }
                else if (key == 3)
                {
                    Sound.Play(Sound.eSND.BUTTON);
                    // When not signed in, the tap starts sign-in. Otherwise it posts the best
                    // values and opens the leaderboard.
                    if (GameManager.Instance.Authenticated == false)
                    {
                        GameManager.Instance.Authenticate();
                    }
                    else
                    {
                        GameManager.Instance.Refresh();
                    }
                }
            }
            else if (mState == eSTATE.PLAY)
            {
                if (key == 1)
                {
                    AdMobAndroid.hideBanner(false);
                    SetState(eSTATE.PAUSE);
                }
                else
                {
                    mPlayer.UpdateKey(wpos);
                }
            }
            else if (mState == eSTATE.PAUSE)
            {
                if (key == 1)
                {
                    AdMobAndroid.hideBanner(true);
                    SetState(eSTATE.PLAY);
                }
            }
            else if (mState == eSTATE.RESULT)
            {
                if (key == 2)
                {
                    // Key 2 on the result screen is checked in order. First comes the rate prompt,
                    // once per result screen. Next comes the ending when the death count is a
                    // multiple of 300. Last is the return to the title. OVER has already added
                    // this death, so reaching 300 deaths opens the ending.
                    if (Record.IsRateKey() == true && mIsClickRate == false)
                    {
                        Sound.Play(Sound.eSND.BUTTON);
                        Util.OpenURL("market://details?id=net.selretix.nimdie300");
                        mIsClickRate = true;
                        mUI.SetVisibleRateKey(false);
                    }
                    else if ((Record.GetDie() % 300) == 0)
                    {
                        Sound.Play(Sound.eSND.BUTTON);
                        SetState(eSTATE.ENDING);
                    }
                    else if (mElapseTime > 0.2f)
                    {
                        Sound.Play(Sound.eSND.BUTTON);
                        SetState(eSTATE.TITLE);
                    }
                }
                else if (key == 3)
                {
                    Sound.Play(Sound.eSND.BUTTON);
                    if (GameManager.Instance.Authenticated == false)
                    {
                        GameManager.Instance.Authenticate();
                    }
                    else
                    {
                        GameManager.Instance.Refresh();
                    }
                }
            }
        }

        if (mState == eSTATE.TITLE)
        {
        }
        if (mState == eSTATE.START)
        {
            // The 1-second countdown begins only once UpdateFight returns true.
            if (mUI.UpdateFight() == true)
            {
                mElapseTime += Time.deltaTime;
                if (mElapseTime > 1.0f)
                {
                    mElapseTime = 0.0f;
                    SetState(eSTATE.PLAY);
                }
            }
        }
        else if (mState == eSTATE.OVER)
        {
            // The game-over screen holds for 0.5 seconds before the result appears.
            mElapseTime += Time.deltaTime;
            if (mElapseTime > 0.5f)
            {
                mElapseTime = 0.0f;
                SetState(eSTATE.RESULT);
            }
        }
        else if (mState == eSTATE.RESULT)
        {
            if (mUI.UpdateResult() == true)
            {
                mElapseTime += Time.deltaTime;
            }
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape) == true)
            {
                // On Android, the back key opens the exit dialog only on the title or result
                // screen.
                if (mState == eSTATE.TITLE || mState == eSTATE.RESULT)
                {
                    mIsBackKeyPress = true;
                    mExit.SetActive(true);
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (mState == eSTATE.PLAY)
        {
            if (mPlayer.CheckDie() == true)
            {
                SetState(eSTATE.OVER);
            }
        }
    }

    public void SetState( eSTATE _e )
    {
        // The state is stored before the entry work, so anything called from here already sees the
        // new state.
        mState = _e;

        if (_e == eSTATE.TITLE)
        {
            // Returning to the title clears the score and pause, and re-places the player and
            // every enemy. Enemies go back to INIT with staggered delays.
            Record.SetScore(0);
            Time.timeScale = 1.0f;
            isPause = false;
            mElapseTime = 0.0f;
            mUI.AllClear();
            mUI.SetVisibleTitle(true);
            ResetPlayer();
            mUI.InitScore();
            for ( int i = 0; i < MAX_ENEMY_CNT; i++)
            {
                ResetEnemy(i);
            }

            // An interstitial is tried after every seventh finished game, such as the 7th or 14th,
            // and only if one was requested. In every other case the banner is shown instead.
            if (mPlayCnt > 0 && (mPlayCnt % 7) == 0 && mFullBannerReady == true)
            {
                if (AdMobAndroid.isInterstitalReady() == true)
                {
                    mFullBannerReady = false;
                    AdMobAndroid.displayInterstital();
                }
                else
                {
                    AdMobAndroid.hideBanner(false);
                }
            }
            else
            {
                AdMobAndroid.hideBanner(false);
            }
        }
        else if (_e == eSTATE.START)
        {
            AdMobAndroid.hideBanner(true);
            mElapseTime = 0.0f;
            mUI.AllClear();
            mUI.SetVisibleFight(true);
        }
        else if (_e == eSTATE.PLAY)
        {
            Time.timeScale = 1.0f;
            // A fresh round releases each enemy to READY so its Init delay starts counting. A
            // resume only makes the enemies and the player visible again.
            if (isPause == false)
            {
                for (int i = 0; i < MAX_ENEMY_CNT; i++)
                {
                    mEnemys[i].GetComponent<Enemy>().estate = Enemy.eSTATE.READY;
                }
                mUI.AllClear();
            }
            else
            {
                for (int i = 0; i < MAX_ENEMY_CNT; i++)
                {
                    mEnemys[i].GetComponent<Enemy>().SetVisible(true);
                }
                mPlayer.SetLive(true);
            }

            mUI.SetVisiblePause(false);
            isPause = false;
            AdMobAndroid.hideBanner(true);
        }
        else if (_e == eSTATE.PAUSE)
        {
            // A time scale of 0 stops Time.deltaTime and physics, so enemy delays and movement
            // freeze while paused.
            Time.timeScale = 0.0f;
            isPause = true;
            for (int i = 0; i < MAX_ENEMY_CNT; i++)
            {
                mEnemys[i].GetComponent<Enemy>().SetVisible(false);
            }
            mPlayer.SetLive(false);
            mUI.SetVisiblePause(true);
            AdMobAndroid.hideBanner(false);
        }
        else if (_e == eSTATE.OVER)
        {
            // The death is counted and saved before the result screen, so the rate and ending
            // checks see the new count.
            Record.AddDie(1);
            Record.Save();
            mElapseTime = 0.0f;
            mPlayer.SetLive(false);
            mPlayerDie.PlayAni();
            mUI.AllClear();
            mUI.SetVisibleBlood(true);
            Sound.Play(Sound.eSND.HERO_DIE2);
            Sound.Play(Sound.eSND.HERO_DIE1);

            mBasicBannerReady = true;
            AdMobAndroid.refreshAd();
            // The bottom banner is recreated here but kept hidden.
            AdMobAndroid.init(GetBannerID(0));
            AdMobAndroid.createBanner(AdMobAndroidAd.SMART_BANNER, AdMobAdPlacement.BOTTOM_CENTER);
            AdMobAndroid.hideBanner(true);
        }
        else if (_e == eSTATE.RESULT)
        {
            mElapseTime = 0.0f;
            mUI.SetVisibleResult(true);
            if (Record.IsRateKey() == true)
            {
                mUI.SetVisibleRateKey(true);
                mIsClickRate = false;
            }

            // Counts finished games for the interstitial cadence at the title.
            ++mPlayCnt;

            // Only one interstitial request is outstanding at a time. The flag is cleared when the
            // ad is shown at the title.
            if (mFullBannerReady == false)
            {
                mFullBannerReady = true;
                AdMobAndroid.requestInterstital(GetBannerID(1));
            }
        }
        else if (_e == eSTATE.ENDING)
        {
            Time.timeScale = 0.0f;
            isPause = true;

            // The current kill total moves into the best kill if it is larger. It is then zeroed
            // and saved, and passed to the new ending window by SendMessage.
            long kill = Record.GetKill();
            Record.SetKill(0);
            Record.SetBestKill(kill);
            Record.Save();
            mEnding = (GameObject)Instantiate(Util.LoadRes("Prefab/EndingWnd"), new Vector3(0.0f, 0.0f, -5.0f), Quaternion.identity);
            mEnding.SendMessage("SetKill", kill);
        }
    }

    private void ResetPlayer()
    {
        mPlayer.Init();
        mPlayerDie.Init();
    }

    private void ResetEnemy(int _idx)
    {
        // With 6 enemies, half is 3. Indices 0 to 2 face -1 and get delays 0, 2, 4. Indices 3 to 5
        // face +1 and get delays 1, 3, 5. Starts therefore alternate sides every second.
        int half = MAX_ENEMY_CNT / 2;
        if (_idx < half)
        {
            mEnemys[_idx].transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            mEnemys[_idx].SendMessage("Init", _idx * 2);
        }
        else
        {
            mEnemys[_idx].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            mEnemys[_idx].SendMessage("Init", ((_idx % half) * 2) + 1);
        }
    }

    private string GetBannerID(int _type)
    {
        // Type 1 is used for the interstitial request and type 2 for the centered banner. Any
        // other type returns the id used for the bottom banner.
        if (_type == 1)
        {
            return "ADMOB_AD_UNIT_ID_1";
        }
        else if (_type == 2)
        {
            return "ADMOB_AD_UNIT_ID_2";
        }

        return "ADMOB_AD_UNIT_ID_DEFAULT";
    }
}
