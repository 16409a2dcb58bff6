/*
 * A single GameManager handles Google Play Games sign-in and leaderboard posting through Unity's
 * Social API. Authenticate activates the platform and uses mAuthenticating to ignore overlapping
 * calls. Refresh posts the best values from Record and then opens the leaderboard UI. Posting and
 * the UI calls do nothing unless a user is signed in. The app-state listener callbacks only clear
 * the authenticating flag or return null.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameManager : OnStateLoadedListener
{
    /// <summary>
    /// The instance is created eagerly and the constructor is private, so Instance is the only way
    /// in.
    /// </summary>
    private static GameManager sInstance = new GameManager();

    public static GameManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    private GameManager()
    {
    }

    private bool mAuthenticating = false;

    private long mSentBest;
    private long mSentBestKill;
    private OnStateLoadedListener mAppStateListener;

    public void Refresh()
    {
        PostToLeaderboard();
        ShowLeaderboardUI();
    }
    public void Authenticate()
    {
        if (Authenticated || mAuthenticating)
        {
            Debug.LogWarning("Ignoring repeated call to Authenticate().");
            return;
        }
        // Activate makes PlayGamesPlatform the Social.Active platform. Authenticated and the cast
        // in SignOut depend on this having happened.
        PlayGamesPlatform.Activate();
        mAuthenticating = true;
        Social.localUser.Authenticate((bool success) =>
        {
            // The flag is cleared on both outcomes, so a failed sign-in can be retried by a later
            // Authenticate call.
            mAuthenticating = false;
            if (success)
            {
            }
            else
            {
                Debug.LogWarning("Failed to sign in with Google Play Games.");
            }
        });
    }

    public void OnStateLoaded(bool success, int slot, byte[] data)
    {
        mAuthenticating = false;
    }

    public byte[] OnStateConflict(int slot, byte[] local, byte[] server)
    {
        return null;
    }

    public void OnStateSaved(bool success, int slot)
    {
    }

    public bool Authenticating
    {
        get
        {
            return mAuthenticating;
        }
    }

    public bool Authenticated
    {
        get
        {
            // Reads the live sign-in state from the platform rather than caching the callback
            // result.
            return Social.Active.localUser.authenticated;
        }
    }
    public void SignOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }
    public void ShowLeaderboardUI()
    {
        if (Authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }
    public void ShowAchievementsUI()
    {
        if (Authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }
    /// <summary>
    /// Each board is sent a score only when it beats the value last sent this session.
    /// mSentBest and mSentBestKill start at 0, so the first authenticated call posts any positive
    /// best. The cached value updates right after ReportScore is called, not in its callback, so a
    /// value is not sent again until the best rises.
    /// </summary>
    public void PostToLeaderboard()
    {
        long currScore = Record.GetBest();
        if (Authenticated)
        {
            if ( currScore > mSentBest )
            {
                Social.ReportScore(currScore, "LEADERBOARD_BEST_SCORE_ID", (bool success) =>
                {  
                });
                mSentBest = currScore;
            }
        }

        // The kill board follows the same rule, using its own cached value.
        currScore = Record.GetBestKill();
        if (Authenticated)
        {
            if ( currScore > mSentBestKill )
            {
                Social.ReportScore(currScore, "LEADERBOARD_BEST_KILL_ID", (bool success) =>
                {
                });
                mSentBestKill = currScore;
            }
        }
    }
}
