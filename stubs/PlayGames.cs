// Stand-in for the Google Play Games sign-in, leaderboard and achievement plugin: a plain stand-in
// that keeps scores and achievements in memory for one process and signs in a fixed local player.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP
    }

    public enum LeaderboardStart
    {
        TopScores
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }

    public enum LeaderboardTimeSpan
    {
        AllTime
    }

    /// <summary>
    /// Only the scores are carried here; the plugin's LeaderboardScoreData also reports the board
    /// id, a status, the player's own score, an approximate count and paging tokens.
    /// </summary>
    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData(IScore[] scores)
        {
            Scores = scores;
        }

        public IScore[] Scores { get; private set; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public const string LocalUserId = "local";
        public const string LocalUserName = "Player";

        private static PlayGamesPlatform instance;
        private static readonly Dictionary<string, string> userNames = new Dictionary<string, string>();
        private static readonly Dictionary<string, Dictionary<string, long>> bestScores = new Dictionary<string, Dictionary<string, long>>();
        private static readonly List<string> achievementIds = new List<string>();
        private static readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();

        private readonly LocalUser user = new LocalUser();

        private PlayGamesPlatform()
        {
        }

        public static bool DebugLogEnabled { get; set; }

        // Test switch: while true, Authenticate refuses to sign the local player in.
        public static bool RefuseSignIn { get; set; }

        public ILocalUser localUser { get { return user; } }

        public static void Activate()
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
            Social.Active = instance;
        }

        // Test helper: adds another player (or raises their best) on a board.
        public static void AddScore(string userId, string userName, string boardId, long score)
        {
            userNames[userId] = userName;
            KeepBest(boardId, userId, score);
        }

        // Test helper: forgets everything and makes Social.Active the not-signed-in platform again.
        public static void Reset()
        {
            instance = null;
            DebugLogEnabled = false;
            RefuseSignIn = false;
            userNames.Clear();
            bestScores.Clear();
            achievementIds.Clear();
            achievementProgress.Clear();
            Social.Active = null;
        }

        /// <summary>
        /// Has no effect here; in the plugin it sets the screen edge where Play Games popups
        /// appear.
        /// </summary>
        public void SetGravityForPopups(Gravity gravity)
        {
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            KeepBest(board, LocalUserId, score);
            callback?.Invoke(true);
        }

        /// <summary>
        /// Answers at once from memory and ignores start, collection and timeSpan, unlike the
        /// plugin, which asks the Play Games service; rows are best scores, highest first, ties by
        /// ordinal user id, at most rowCount of them.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            IScore[] scores = new IScore[0];
            if (bestScores.TryGetValue(leaderboardId, out Dictionary<string, long> board))
            {
                scores = board
                    .OrderByDescending(entry => entry.Value)
                    .ThenBy(entry => entry.Key, StringComparer.Ordinal)
                    .Take(rowCount)
                    .Select(entry => (IScore)new Score(entry.Key, entry.Value))
                    .ToArray();
            }
            callback?.Invoke(new LeaderboardScoreData(scores));
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            List<IUserProfile> profiles = new List<IUserProfile>();
            foreach (string id in userIDs)
            {
                if (id == LocalUserId)
                {
                    profiles.Add(user);
                }
                else if (id != null && userNames.TryGetValue(id, out string name))
                {
                    profiles.Add(new UserProfile(id, name));
                }
            }
            callback?.Invoke(profiles.ToArray());
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            if (!achievementProgress.TryGetValue(achievementID, out double old))
            {
                achievementIds.Add(achievementID);
                old = 0;
            }
            achievementProgress[achievementID] = Math.Max(old, progress);
            callback?.Invoke(true);
        }

        /// <summary>
        /// Lists only achievements reported since the last Reset, in order of first report; the
        /// plugin lists every achievement defined for the game.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] achievements = achievementIds
                .Select(id => (IAchievement)new Achievement(id, achievementProgress[id]))
                .ToArray();
            callback?.Invoke(achievements);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            IAchievementDescription[] descriptions = achievementIds
                .Select(id => (IAchievementDescription)new AchievementDescription(id))
                .ToArray();
            callback?.Invoke(descriptions);
        }

        /// <summary>
        /// Only logs; the plugin opens the native leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGamesPlatform: ShowLeaderboardUI");
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform: ShowAchievementsUI");
        }

        private static void KeepBest(string boardId, string userId, long score)
        {
            if (!bestScores.TryGetValue(boardId, out Dictionary<string, long> board))
            {
                board = new Dictionary<string, long>();
                bestScores[boardId] = board;
            }
            if (!board.TryGetValue(userId, out long best) || score > best)
            {
                board[userId] = score;
            }
        }

        private sealed class LocalUser : ILocalUser
        {
            public string userName { get { return LocalUserName; } }
            public string id { get { return LocalUserId; } }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                // Succeeds at once with no sign-in screen unless RefuseSignIn is set; the plugin
                // signs in through Google Play Games.
                authenticated = !RefuseSignIn;
                callback?.Invoke(authenticated);
            }
        }

        private sealed class UserProfile : IUserProfile
        {
            public UserProfile(string id, string userName)
            {
                this.id = id;
                this.userName = userName;
            }

            public string userName { get; private set; }
            public string id { get; private set; }
        }

        private sealed class Score : IScore
        {
            public Score(string userID, long value)
            {
                this.userID = userID;
                this.value = value;
            }

            public string userID { get; private set; }
            public long value { get; private set; }
        }

        private sealed class Achievement : IAchievement
        {
            public Achievement(string id, double percentCompleted)
            {
                this.id = id;
                this.percentCompleted = percentCompleted;
            }

            public string id { get; private set; }
            public double percentCompleted { get; private set; }
            public bool completed { get { return percentCompleted >= 100; } }
        }

        private sealed class AchievementDescription : IAchievementDescription
        {
            public AchievementDescription(string id)
            {
                this.id = id;
                image = new Texture2D(64, 64);
            }

            public string id { get; private set; }
            public string title { get { return id; } }
            public string achievedDescription { get { return "Unlocked " + id; } }
            public string unachievedDescription { get { return "Unlock " + id; } }
            public bool hidden { get { return false; } }
            public int points { get { return 0; } }
            public Texture2D image { get; private set; }
        }
    }
}
