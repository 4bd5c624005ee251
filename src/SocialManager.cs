/*
 * Wraps Google Play Games sign-in, leaderboards and achievements behind Unity's Social API.
 * LevelManager calls Initialize once at start. On success, the saved best score is reported and
 * the success event fires. Every public query or report returns without doing anything when no
 * user is signed in, so callers need not check first. Failed reports are shown to the player
 * through ModalUI.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour
{
    public const string LEADERBOARD_ID_0 = "YOUR_GPGS_ID";
    public const string ACHIEVEMENT_0 = "YOUR_GPGS_ID";

    #region Settings
    [SerializeField]
    private bool enableDebugLog = true;

    [SerializeField]
    private AchievementGoals[] achievementGoals;

    /// <summary>
    /// Screen edge where Play Games popups appear; applied after a successful sign-in.
    /// </summary>
    [SerializeField]
    private Gravity popupGravity = Gravity.TOP;
    #endregion

    #region Events
    private UnityEvent onSuccessfulAuthentication = new UnityEvent();

    private UnityEvent onFailedAuthentication = new UnityEvent();
    #endregion

    private static SocialManager instance = null;

    public static SocialManager Instance
    {
        get
        {
            if (instance == null) { instance = FindObjectOfType<SocialManager>(); }
            return instance;
        }
    }

    #region Account Properties
    public UnityEvent OnSuccessfulAuthentication { get { return onSuccessfulAuthentication; } }

    public UnityEvent OnFailedAuthentication { get { return onFailedAuthentication; } }

    /// <summary>
    /// Falls back to "User" when nobody is signed in.
    /// </summary>
    public string UserName { get { return IsUserAuthenticated ? Social.localUser.userName : "User"; } }

    /// <summary>
    /// The direct cast throws InvalidCastException if Social.Active is not a PlayGamesPlatform.
    /// Initialize activates that platform first.
    /// </summary>
    public PlayGamesPlatform Platform { get { return (PlayGamesPlatform)Social.Active; } }

    public bool IsUserAuthenticated { get { return Social.localUser.authenticated; } }
    #endregion

    #region Public Methods
    /// <summary>
    /// Skips setup when a user is already signed in. ProcessAuthentication receives the result
    /// asynchronously.
    /// </summary>
    public void Initialize()
    {
        if (!IsUserAuthenticated)
        {
            PlayGamesPlatform.DebugLogEnabled = enableDebugLog;
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(ProcessAuthentication);
        }
    }
    #endregion

    #region Authentication
    /// <summary>
    /// On success, the stored best score is sent right away, so scores saved while offline reach
    /// the leaderboard.
    /// </summary>
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Platform.SetGravityForPopups(popupGravity);
            ReportScore(LEADERBOARD_ID_0, PlayerInfo.BestScore);
            onSuccessfulAuthentication.Invoke();
        }
        else
        {
            onFailedAuthentication.Invoke();
        }
    }

    public void ResetAchievements()
    {
    }

    #endregion

    #region LEADERBOARD
    public void ShowLeaderboardUI()
    {
        if (!IsUserAuthenticated) { return; }
        Social.ShowLeaderboardUI();
    }
    #endregion

    #region ACHIEVEMENTS

    public void ShowAchievementsUI()
    {
        if (!IsUserAuthenticated) { return; }
        Social.ShowAchievementsUI();
    }
    #endregion

    #region StaticDataManagement

    /// <summary>
    /// Cast straight to LeaderboardCollection in GetLeaderboardData, so these numbers must match
    /// that enum's values.
    /// </summary>
    public enum PlayerScope
    {
        Global = 1,
        Friends = 2
    }

    [Serializable]
    public class AchievementGoals
    {
        public int pointsToSuccess;
        public int gamesToSuccess;
        public string name = string.Empty;
        public string id = ACHIEVEMENT_0;
    }

    #endregion StaticDataManagement

    #region LeaderBordData

    public void ReportScore(string boardID, int score)
    {
        if (!IsUserAuthenticated) { return; }

        // The callback reports only failure. Success is silent.
        Social.Active.ReportScore(score, boardID, (bool result) =>
        {
            if (!result)
            {
                ModalUI.Instance.Show("Error Reporting Score", string.Format("Board with ID of {0} was unable to be reported to. Please contact developers to report issue.", boardID), true);
            }
        });
    }

    public void GetLeaderboardData(string boardID, PlayerScope playerScope, Action<IScore[], IUserProfile[]> callback)
    {
        if (!IsUserAuthenticated) { return; }

        // Loads the top 10 all-time scores, then resolves their user profiles before calling back.
        // When not signed in, the callback is never invoked.
        Platform.LoadScores(boardID, LeaderboardStart.TopScores, 10, (LeaderboardCollection)playerScope, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData boardData) =>
        {
            IScore[] scores = boardData.Scores;
            GetProfilesFromIScoreArray(scores, (IUserProfile[] profiles) =>
            {
                callback.Invoke(scores, profiles);
            });
        });
    }

    private void GetProfilesFromIScoreArray(IScore[] scores, Action<IUserProfile[]> callback)
    {
        // The IDs keep score order, so profiles line up with scores by index.
        string[] userIDs = new string[scores.Length];
        for (int i = 0; i < scores.Length; ++i)
        {
            userIDs[i] = scores[i].userID;
        }

        Social.LoadUsers(userIDs, callback);
    }
    #endregion

    #region AchievementData
    public void CheckForAchievement(int pointsEarned, int levelsPlayed)
    {
        if (!IsUserAuthenticated) { return; }

        // Reports full progress for every goal met, on each call, so achievements already unlocked
        // are reported again. With a goal of 500 points and 10 games, a 600-point score on the
        // 10th play qualifies.
        for (int i = 0; i < achievementGoals.Length; ++i)
        {
            if (achievementGoals[i].pointsToSuccess <= pointsEarned && achievementGoals[i].gamesToSuccess <= levelsPlayed)
            {
                // Copied to a local because the for loop's i is shared by every closure. Reading
                // achievementGoals[i] inside the callback could see a later index or go out of
                // range.
                string achievementId = achievementGoals[i].id;
                Social.ReportProgress(achievementId, 100, (bool result) =>
                {
                    if (!result)
                    {
                        ModalUI.Instance.Show("Erorr Reporting Achievement", string.Format("Achievement with ID of {0} was unable to be reported to. Please check that this id exists!", achievementId), true);
                    }
                });
            }
        }
    }

    public void GetAchievementData()
    {
        Debug.Log("GetAchievmentData");
        if (!IsUserAuthenticated)
        {
            Debug.Log("Not Authenticated");
            return;
        }
        Debug.Log("Loading Achievements GetAchievementData");
        Social.LoadAchievements((IAchievement[] achievements) =>
        {
            Debug.Log("Checking if we have achievements");
            // With no loaded achievements, descriptions are not requested and AchievementUI is not
            // called.
            if (achievements.Length > 0)
            {
                Debug.Log(string.Format("Loading now loading info for : {0} achievements", achievements.Length));
                Social.LoadAchievementDescriptions((IAchievementDescription[] descriptions) =>
                {
                    AchievementUI.Instance.CreateAchievements(achievements, descriptions);
                });
            }
        });
    }

    private void GetAchievementDescriptions(IAchievement[] achievements, Action<IAchievementDescription[]> callback)
    {
        Social.LoadAchievementDescriptions(callback);
    }

    #endregion
}
