/*
 * Runs the leaderboard screen. The two public load methods pick friends or global scope.
 * LoadHighScoreLeaderboard then checks sign-in, clears the old rows and asks SocialManager for
 * LEADERBOARD_ID_0, passing CreateLeaderboard as the callback. CreateLeaderboard builds one
 * LeaderboardElement per profile, pairing profiles with scores by index and labelling positions
 * with English ordinals. An empty result leaves the status text up with an invitation to play.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LeaderboardUI : MonoBehaviour
{
    public Text loadingText;
    public Transform leaderboardContainer;
    public LeaderboardElement elementPrefab;

    public void LoadFriendsHighScoresLeaderboard()
    {
        LoadHighScoreLeaderboard(SocialManager.PlayerScope.Friends);
    }

    public void LoadGlobalHighScoresLeaderboard()
    {
        LoadHighScoreLeaderboard(SocialManager.PlayerScope.Global);
    }

    private void LoadHighScoreLeaderboard(SocialManager.PlayerScope scope)
    {
        loadingText.gameObject.SetActive(true);

        if (!SocialManager.Instance.IsUserAuthenticated)
        {
            loadingText.text = "User Unauthenticated";
            return;
        }

        RemovePreviousElements();

        loadingText.text = "Loading Scores";

        // The rows are built later, when SocialManager calls CreateLeaderboard with the results.
        SocialManager.Instance.GetLeaderboardData(SocialManager.LEADERBOARD_ID_0, scope, CreateLeaderboard);
    }

    private void CreateLeaderboard(IScore[] scores, IUserProfile[] profiles)
    {
        if (profiles.Length == 0)
        {
            loadingText.text = "Looks like there are no scores.\nPlay now and be the first!";
            return;
        }

        loadingText.text = string.Empty;
        loadingText.gameObject.SetActive(false);

        // Scores are read at the same index as profiles, so scores needs at least as many entries.
        for (int i = 0; i < profiles.Length; i++)
        {
            Debug.Log("Loading profile for: " + profiles[i].userName);

            var element = Instantiate(elementPrefab);
            element.gameObject.SetActive(true);

            element.name = "LBElement";
            // The loop index starts at 0, so i + 1 makes the first row "1st".
            element.SetText(
                GetPlacementText(i + 1),
                profiles[i].userName,
                scores[i].value.ToString());
            element.transform.SetParent(leaderboardContainer);
            element.transform.localScale = Vector3.one;
        }
    }
    private string GetPlacementText(int num)
    {
        // Zero and negative numbers are returned without a suffix.
        if (num <= 0) return num.ToString();

        // Numbers ending in 11, 12 or 13, such as 12 or 113, take "th" even though their last
        // digit is 1, 2 or 3.
        switch (num % 100)
        {
            case 11:
            case 12:
            case 13:
                return num + "th";
        }

        // Otherwise the last digit decides: 21 becomes "21st", 102 becomes "102nd", 23 becomes
        // "23rd" and 14 becomes "14th".
        switch (num % 10)
        {
            case 1:
                return num + "st";
            case 2:
                return num + "nd";
            case 3:
                return num + "rd";
            default:
                return num + "th";
        }
    }

    private void RemovePreviousElements()
    {
        var eles = leaderboardContainer.GetComponentsInChildren<LeaderboardElement>();
        for (int i = 0; i < eles.Length; ++i)
        {
            Destroy(eles[i].gameObject);
        }
    }
}
