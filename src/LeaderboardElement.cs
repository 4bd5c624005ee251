/*
 * Shows one leaderboard row. SetText writes the placement, player name and score strings into the
 * three serialized Text fields, which must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardElement : MonoBehaviour
{
    [SerializeField]
    private Text playerNameText;

    [SerializeField]
    private Text playerScoreText;

    [SerializeField]
    private Text placementText;

    public void SetText(string placement, string playerName, string playerScore)
    {
        placementText.text = placement;
        playerNameText.text = playerName;
        playerScoreText.text = playerScore;
    }
}
