// Stand-in for the sign-in and leaderboard plug-in (GooglePlayGames): signing in always succeeds,
// each board keeps its highest score, and every call prints what it was asked.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform sInstance = new PlayGamesPlatform();
        Dictionary<string, long> mBoards = new Dictionary<string, long>();
        bool mSignedIn;

        /// <summary>Makes the plug-in the engine's Social.Active platform.</summary>
        public static void Activate()
        {
            Social.Active = sInstance;
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return mSignedIn; }
        }

        public void Authenticate(Action<bool> callback)
        {
            mSignedIn = true;
            Debug.Log("PlayGames: signed in");
            callback(true);
        }

        public void SignOut()
        {
            mSignedIn = false;
            Debug.Log("PlayGames: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            mBoards.TryGetValue(board, out long best);
            mBoards[board] = Math.Max(best, score);
            Debug.Log("PlayGames: ReportScore " + board + " " + score);
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGames: leaderboards " + string.Join(", ", mBoards.Select(b => b.Key + " " + b.Value)));
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGames: achievements");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);
        void OnStateSaved(bool success, int slot);
    }
}
