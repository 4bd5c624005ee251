/*
 * Drives the powerup progress display from the shared score. Update runs each frame: when the
 * score reaches the current threshold, the window moves up, the threshold doubles and 50 powerup
 * points are granted. The texts and slider are then refreshed. ResetLevel returns the window to
 * 0–50.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class PowerupManager : MonoBehaviour
{
    public Text powerupPointsText;
    public Text powerupLevelText;
    public Slider powerupSlider;

    private static PowerupManager instance = null;

    /// <summary>
    /// The score window the slider spans. currentMin is always the previous threshold, and
    /// currentMax is 50 doubled once for each threshold reached.
    /// </summary>
    private int currentMin;
    private int currentMax = 50;

    public static PowerupManager Instance
    {
        get
        {
            if (instance == null) { instance = FindObjectOfType<PowerupManager>(); }
            return instance;
        }
    }

    public void UpdateUI()
    {
        powerupLevelText.text = string.Format("{0} / {1}", PlayerInfo.CurrentScore.ToString("0"), currentMax);
        powerupPointsText.text = string.Format("{0}", PlayerInfo.PowerupPoints);
        // InverseLerp clamps to 0–1. A score of 75 in the 50–100 window gives 0.5.
        powerupSlider.value = Mathf.InverseLerp(currentMin, currentMax, PlayerInfo.CurrentScore);
    }

    public void ResetLevel()
    {
        currentMin = 0;
        currentMax = 50;
        UpdateUI();
    }

    private void Update()
    {
        // Only one threshold is crossed per frame. A jump from 40 to 120 gives 50–100 plus 50
        // points on one frame, then 100–200 plus another 50 on the next.
        if (PlayerInfo.CurrentScore >= currentMax)
        {
            currentMin = currentMax;
            currentMax = currentMax * 2;
            PlayerInfo.PowerupPoints += 50;
        }

        UpdateUI();
    }
}
