/*
 * Wraps Unity Ads behind a scene singleton. Callers check IsAdReady and SufficiantTimeHasPassed,
 * then call ShowDefaultAd or ShowRewardedAd. Both go through ShowAd, which routes the show result
 * to one of three optional callbacks and moves the next allowed time forward by
 * minimumSecondsBetweenVideos. ShowAd only reports the cooldown and does not enforce it.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {

    public static AdManager Instance
    {
        get
        {
            // The lazy lookup covers access before Awake has run, and Awake then overwrites it
            // with this.
            if (instance == null)
            {
                instance = FindObjectOfType<AdManager>();
            }

            return instance;
        }
    }

    public bool AdsEnabled { get; set; }
    public bool IncludeAdsInBuild { get; set; }

    public bool SufficiantTimeHasPassed
    {
        // Awake sets nextVideoTime to 300 by default, so this stays false until Time.time reaches
        // 300.
        get { return Time.time >= nextVideoTime; }
    }

    public bool IsAdReady
    {
        get
        {
            // AdsEnabled starts false and this class never sets it, so no ad is ready until a
            // caller enables it.
            if (!AdsEnabled || !IncludeAdsInBuild)
                return false;
            
            return Advertisement.IsReady();
        }
    }



	[SerializeField] float minimumSecondsBetweenVideos = 300f;
	[SerializeField] string[] rewardVideoIds;

    private static AdManager instance = null;

    private float nextVideoTime;

    void Awake ()
	{
		instance = this;
		nextVideoTime = minimumSecondsBetweenVideos;
        IncludeAdsInBuild = true;
	}

	void Start ()
	{
        if (!IncludeAdsInBuild)
            return;


        if (!Advertisement.isInitialized)
		    ModalUI.Instance.Show("Ads Error", "Ads Not Initialized!", true);
	}

    public void ShowDefaultAd(Action OnCompleted, Action OnSkipped, Action OnFailed)
    {
        ShowAd(null, OnCompleted, OnSkipped, OnFailed);
    }

    //Show Ad to give reward to the player
    public void ShowRewardedAd(Action OnCompleted, Action OnSkipped, Action OnFailed)
    {
        // An empty id list falls back to the default ad, which has no placement id.
        if (rewardVideoIds.Length == 0)
        {
            ShowDefaultAd(OnCompleted, OnSkipped, OnFailed);
            return;
        }
        ShowAd(rewardVideoIds[UnityEngine.Random.Range(0, rewardVideoIds.Length)], OnCompleted, OnSkipped, OnFailed);
    }

    private void ShowAd(string id, Action OnCompleted, Action OnSkipped, Action OnFailed)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (result) =>
        {
            if (result == ShowResult.Finished)
            {
                if (OnCompleted != null) OnCompleted();
            }
            else if (result == ShowResult.Skipped)
            {
                if (OnSkipped != null) OnSkipped();
            }
            else if (result == ShowResult.Failed)
            {
                if (OnFailed != null) OnFailed();
            }
        };

        // A null or empty id uses the Show overload without a placement.
        if (string.IsNullOrEmpty(id))
        {
            Advertisement.Show(options);
        }
        else
        {
            Advertisement.Show(id, options);
        }
        // For example, a show started at Time.time 120 makes SufficiantTimeHasPassed false until
        // 420.
        nextVideoTime = Time.time + minimumSecondsBetweenVideos;
    }
}
