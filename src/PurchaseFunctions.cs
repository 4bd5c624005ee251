/*
 * Applies a no-ads purchase by turning ads off in AdManager and PlayerInfo and hiding the purchase
 * button. It does not call PlayerInfo.Save itself.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseFunctions : MonoBehaviour
{
    public GameObject noAdsButton;

    public void Purchase_NoAds()
    {
        AdManager.Instance.AdsEnabled = false;
        PlayerInfo.ContainsAds = false;
        noAdsButton.SetActive(false);
    }
}
