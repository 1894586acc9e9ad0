/*
 * Keeps a persistent singleton that activates Play Games and authenticates the local user. Its
 * static ReportTheScore posts a score and, on success, loads the player-centred row of the
 * leaderboard to read the player's rank. The static fields rank and rankLoaded are polled by the
 * game-over screen, and -1 means no rank was obtained.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using UnityEngine.SocialPlatforms;

public class GooglePlayScript : MonoBehaviour
{
    public static GooglePlayScript instance;
    public static bool isAuthenticated;

    public static int rank;
    public static bool rankLoaded;

    static Action<bool> OnAuthenticate;
    static Action<bool> OnReportScore;
    static Action<LeaderboardScoreData> OnCurrentUserRank;
    static string leaderboardID = GPGSIds.leaderboard_high_scores;


    void Awake()
    {
        // The first instance survives scene loads; any later copy destroys its own game object.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;


        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

    }


    void Start()
    {
        // check if user is logged in with google play services

        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) =>
        {
            isAuthenticated = success;

        });
    }

    //save the score
    public static void ReportTheScore(int score)
    {
        // Cleared first, so the game-over screen waits for this report's answer and not an earlier
        // rank. On failure the rank is settled as -1, so the game-over screen still completes.
        rankLoaded = false;
        Social.ReportScore(score, leaderboardID, (bool scoreSuccess) =>
        {
            if (scoreSuccess)
            {
                getCurrentUserRank();
            }
            else
            {
                rank = -1;
                rankLoaded = true;
                Debug.Log("The score was not reported " + rankLoaded);
            }
        });

    }

    static void getCurrentUserRank()
    {
        // Starts at -1 so that a lookup that finds no entry reads as no rank.
        rank = -1;
        rankLoaded = false;
        // Asks for one row centred on the player from the public all-time board, so the first
        // entry is expected to be the player's own.
        PlayGamesPlatform.Instance.LoadScores(
            leaderboardID,
            LeaderboardStart.PlayerCentered,
            1,
            LeaderboardCollection.Public,
            LeaderboardTimeSpan.AllTime, (data) =>
            {
                try
                {
                    // An empty Scores array throws IndexOutOfRangeException, which is caught as
                    // -1. rankLoaded is set afterwards in either case, so the waiting screen
                    // always finishes.
                    rank = data.Scores[0].rank;
                }
                catch (IndexOutOfRangeException)
                {
                    rank = -1;
                }
                rankLoaded = true;
            });
    }

}
