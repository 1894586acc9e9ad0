// Stand-in for the Google Play Games plug-in: sign-in always succeeds; the leaderboard lives in
// memory, keeps each player's best score per board and computes the player's rank from it. As from
// the real service, each answer comes later, at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { PlayerCentered }

    public enum LeaderboardCollection { Public }

    public enum LeaderboardTimeSpan { AllTime }

    public class LeaderboardScoreData
    {
        public IScore[] Scores { get; internal set; }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    // The namespace GooglePlayScript imports; nothing calls it.
    public interface ISavedGameClient
    {
    }
}

namespace GooglePlayGames
{
    // The platform is its own local user.
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        const string PlayerId = "local player";
        readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        bool signedIn;

        public static PlayGamesPlatform Instance { get; internal set; } = new PlayGamesPlatform();

        public static void Activate() => Social.Active = Instance;

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Host.Later(() => callback(true));
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!signedIn)
            {
                Host.Later(() => callback(false));
                return;
            }
            if (!boards.TryGetValue(board, out var best))
                boards[board] = best = new Dictionary<string, long>();
            if (!best.TryGetValue(PlayerId, out long old) || score > old)
                best[PlayerId] = score;
            Host.Later(() => callback(true));
        }

        // Player-centred: the player's own entry, or none when the player has no score.
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            var scores = new List<IScore>();
            if (boards.TryGetValue(leaderboardId, out var best) && best.TryGetValue(PlayerId, out long mine))
                scores.Add(new PlayGamesScore { rank = 1 + best.Values.Count(v => v > mine) });
            var data = new LeaderboardScoreData { Scores = scores.ToArray() };
            Host.Later(() => callback(data));
        }

        class PlayGamesScore : IScore
        {
            public int rank { get; set; }
        }
    }
}
