/*
 * Drives the achievements screen in two steps. LoadAchievements shows a status text, clears the
 * old rows and asks SocialManager for data. CreateAchievements later builds one AchievementElement
 * per achievement under container. Instance finds the scene's AchievementUI on first use and
 * caches it. The status text stays visible with a message when the user is not signed in or no
 * achievements arrive.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AchievementUI : MonoBehaviour
{
    public Text loadingText;
    public Transform container;
    public AchievementElement elementPrefab;

    private static AchievementUI instance = null;
    /// <summary>
    /// Looks up the scene object only while the cached reference is null, so later calls reuse it.
    /// </summary>
    public static AchievementUI Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AchievementUI>();
            }
            return instance;
        }
    }

    public void LoadAchievements()
    {
        loadingText.gameObject.SetActive(true);

        if (!SocialManager.Instance.IsUserAuthenticated)
        {
            loadingText.text = "User Unauthenticated";
            return;
        }

        // Old rows are removed only after the sign-in check passes, so an unauthenticated call
        // leaves the previous list in place.
        RemovePreviousElements();

        loadingText.text = "Loading Achievements,\nPlease wait!";

        SocialManager.Instance.GetAchievementData();
    }

    public void CreateAchievements(IAchievement[] achievements, IAchievementDescription[] descriptions)
    {
        Debug.Log("CreateAchievements executed");
        if (achievements.Length == 0)
        {
            loadingText.text = "Achievements failed to load.";
            return;
        }

        Debug.Log("Loading UI info about achievements");

        loadingText.text = string.Empty;
        loadingText.gameObject.SetActive(false);

        // Achievements and descriptions are paired by index, so descriptions must have at least as
        // many entries as achievements.
        for (int i = 0; i < achievements.Length; ++i)
        {
            var achieve = achievements[i];
            var description = descriptions[i];

            var element = Instantiate(elementPrefab);
            element.gameObject.SetActive(true);

            element.name = "LBElement";
            element.SetParams(achieve, description);
            // SetParent keeps the world transform by default, which can leave an odd local scale
            // under the container; the next line resets it to one.
            element.transform.SetParent(container);
            element.transform.localScale = Vector3.one;
        }
    }

    private void RemovePreviousElements()
    {
        // GetComponentsInChildren finds the active AchievementElement rows under container by
        // default.
        var eles = container.GetComponentsInChildren<AchievementElement>();
        for (int i = 0; i < eles.Length; ++i)
        {
            Destroy(eles[i].gameObject);
        }
    }
}
