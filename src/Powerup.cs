/*
 * Base for the powerup buttons. Each frame, Update turns PlayerInfo.PowerupPoints into a 0 to 1
 * fraction of powerupCost, eases the progress fill toward it and enables the button only at full.
 * OnClicked spends the cost.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class Powerup : MonoBehaviour
{
    public Image progressImage;
    public Button button;
    public Text costText;

    private float powerupPercentage;
    public int powerupCost = 50;

    private void Start()
    {
        powerupPercentage = 0f;
        progressImage.fillAmount = 0f;
        button.interactable = false;

        costText.text = powerupCost.ToString();
    }

    protected virtual void Update()
    {
        // Example: 25 points with a cost of 50 gives 0.5, and anything at or above the cost clamps
        // to 1.
        powerupPercentage = Mathf.Clamp01((float)PlayerInfo.PowerupPoints / powerupCost);
        // Each frame the fill moves about 5 * deltaTime of the remaining gap, so it eases toward
        // the target instead of jumping.
        progressImage.fillAmount = Mathf.Lerp(progressImage.fillAmount, powerupPercentage, Time.deltaTime * 5f);

        this.button.interactable = (powerupPercentage >= 1f);
    }

    public virtual void OnClicked()
    {
        PlayerInfo.PowerupPoints -= powerupCost;
    }
}
