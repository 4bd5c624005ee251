/*
 * Checks the game's links to outside services through scene components: video ads, in-app
 * purchases, Play Games sign-in with leaderboards and achievements, and the share, rate and follow
 * links. Advertisement, UnityPurchasing and PlayGamesPlatform expose switches such as Result,
 * PayNextPurchase and RefuseSignIn that fix each outcome in advance. The load callback sets these
 * switches, or private fields, before the scene's own code reacts to them. Results are read back
 * from modal titles, PlayerInfo, UI text and recorded calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
    [Theory]
    [InlineData(ShowResult.Finished, "completed")]
    [InlineData(ShowResult.Skipped, "skipped")]
    [InlineData(ShowResult.Failed, "failed")]
    public void AnAdRunsTheCallbackOfItsOutcomeAndRestartsTheCooldown(ShowResult result, string expected)
    {
        // A zero minimum gap means the cooldown has already passed at load; raising it to 300 s
        // afterwards means it cannot read as passed again right after a show.
        GameScene scene = Game.Load(s => GameScene.Set(s.ads, "minimumSecondsBetweenVideos", 0f));
        Assert.True(scene.ads.SufficiantTimeHasPassed);
        GameScene.Set(scene.ads, "minimumSecondsBetweenVideos", 300f);
        Advertisement.Result = result;
        var outcomes = new List<string>();
        // Only the callback matching Advertisement.Result runs, once, and every outcome, failure
        // included, restarts the cooldown, so SufficiantTimeHasPassed becomes false.
        scene.ads.ShowDefaultAd(() => outcomes.Add("completed"), () => outcomes.Add("skipped"), () => outcomes.Add("failed"));
        Assert.Equal(new[] { expected }, outcomes);
        Assert.False(scene.ads.SufficiantTimeHasPassed);
    }

    [Fact]
    public void ARewardedAdUsesItsIdsElseTheDefaultAd()
    {
        GameScene scene = Game.Load();
        // The first show uses the configured rewarded id; with rewardVideoIds emptied, the second
        // falls back to the default ad, which is recorded as a null placement.
        scene.ads.ShowRewardedAd(null, null, null);
        GameScene.Set(scene.ads, "rewardVideoIds", new string[0]);
        scene.ads.ShowRewardedAd(null, null, null);
        Assert.Equal(new[] { "rewardedVideo", null }, Advertisement.ShownPlacements);
    }

    [Fact]
    public void AdsThatAreNotInitializedShowAnErrorModal()
    {
        // The callback marks ads as not initialized before startup runs, so the scene opens the
        // "Ads Error" modal by itself.
        GameScene scene = Game.Load(s => Advertisement.isInitialized = false);
        Assert.Equal("Ads Error", scene.modal.titleTxt.text);
        Assert.True(scene.modal.uiPane.IsShowing);
    }

    [Fact]
    public void ADeclinedPaymentShowsAModalAndAPaidOneRemovesTheAds()
    {
        GameScene scene = Game.Load();
        Assert.True(scene.store.IsInitialized);
        // Without PayNextPurchase the purchase is declined: a modal reports it and ads stay on.
        GameScene.Click(scene.noAdsButton);
        Assert.Equal("Payment Declined", scene.modal.titleTxt.text);
        Assert.True(scene.ads.AdsEnabled);

        // A paid purchase turns ads off, clears ContainsAds, hides the button and leaves no ad
        // ready.
        UnityPurchasing.PayNextPurchase();
        GameScene.Click(scene.noAdsButton);
        Assert.False(scene.ads.AdsEnabled);
        Assert.False(PlayerInfo.ContainsAds);
        Assert.False(scene.noAdsButton.gameObject.activeSelf);
        Assert.False(scene.ads.IsAdReady);
    }

    /// <summary>
    /// A null reason selects the branch that buys with an empty friendly id, giving the
    /// "BuyProductID: FAIL" title; the other rows feed a failure straight into OnPurchaseFailed. A
    /// cancelled purchase leaves the title empty, while invalid signatures and unknown errors show
    /// "Purchase Failed".
    /// </summary>
    [Theory]
    [InlineData(null, "BuyProductID: FAIL")]
    [InlineData(PurchaseFailureReason.SignatureInvalid, "Purchase Failed")]
    [InlineData(PurchaseFailureReason.UserCancelled, "")]
    [InlineData(PurchaseFailureReason.Unknown, "Purchase Failed")]
    public void AnEmptyIdAndEachPurchaseFailureGiveTheirModal(PurchaseFailureReason? reason, string title)
    {
        GameScene scene = Game.Load();
        if (reason == null)
        {
            scene.store.BuyProductWithFriendlyID("");
        }
        else
        {
            scene.store.OnPurchaseFailed(StoreManager.StoreController.products.WithID("noads"), reason.Value);
        }
        Assert.Equal(title, scene.modal.titleTxt.text);
        // Restoring after any of these failures leaves ContainsAds true, since none of them paid.
        scene.store.RestorePurchases();
        Assert.True(PlayerInfo.ContainsAds);
    }

    [Fact]
    public void SignInReportsTheBestScoreWelcomesThePlayerAndTheBoardShowsPlacings()
    {
        // A best score of 120 is saved in a fresh folder before the signed-in load, so sign-in has
        // a score to report.
        string folder = Game.NewFolder();
        Game.Load(folder: folder);
        PlayerInfo.BestScore = 120;
        PlayerInfo.Save();
        GameScene scene = Game.Load(s =>
        {
            // Two other players are placed on LEADERBOARD_ID_0 before the scene starts, one above
            // and one below the player's 120.
            PlayGamesPlatform.AddScore("p2", "Ana", SocialManager.LEADERBOARD_ID_0, 300);
            PlayGamesPlatform.AddScore("p3", "Ben", SocialManager.LEADERBOARD_ID_0, 50);
        }, folder);
        Assert.True(Social.localUser.authenticated);
        Assert.Equal("Welcome, Player", scene.socialTag.welcomeText.text);
        Assert.True(scene.socialTag.socialTagPane.IsShowing);

        scene.leaderboard.LoadFriendsHighScoresLeaderboard();
        scene.leaderboard.LoadGlobalHighScoresLeaderboard();
        // One frame lets the boards fill in their rows. Each row joins its Text children with
        // spaces, and the rows come out ordered by score, with the player's 120 in second place.
        scene.Run(GameScene.FrameTime);
        var rows = scene.leaderboard.leaderboardContainer.GetComponentsInChildren<LeaderboardElement>()
            .Select(e => string.Join(" ", e.GetComponentsInChildren<Text>().Select(t => t.text)));
        Assert.Equal(new[] { "1st Ana 300", "2nd Player 120", "3rd Ben 50" }, rows);
        Assert.False(scene.leaderboard.loadingText.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(1, "1st")]
    [InlineData(2, "2nd")]
    [InlineData(3, "3rd")]
    [InlineData(4, "4th")]
    [InlineData(11, "11th")]
    [InlineData(12, "12th")]
    [InlineData(13, "13th")]
    [InlineData(21, "21st")]
    [InlineData(22, "22nd")]
    [InlineData(113, "113th")]
    [InlineData(0, "0")]
    public void PlacingsTakeTheirEnglishOrdinal(int placing, string expected)
    {
        // GetPlacementText is private, so it is reached by reflection on a bare component. The
        // suffix follows the last digit except for 11 to 13, which take "th" even inside 113, and
        // 0 gets no suffix at all.
        MethodInfo placement = typeof(LeaderboardUI).GetMethod("GetPlacementText", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(expected, placement.Invoke(new GameObject().AddComponent<LeaderboardUI>(), new object[] { placing }));
    }

    [Fact]
    public void WithoutSignInTheTagHidesAndTheBoardsSayTheUserIsUnauthenticated()
    {
        GameScene scene = Game.Load(s =>
        {
            // Sign-in is refused and the tag pane is forced to showing beforehand, so finding it
            // hidden proves the failed sign-in hides it.
            PlayGamesPlatform.RefuseSignIn = true;
            GameScene.Set(s.socialTag.socialTagPane, "isShowing", true);
        });
        Assert.False(Social.localUser.authenticated);
        Assert.False(scene.socialTag.socialTagPane.IsShowing);
        scene.leaderboard.LoadGlobalHighScoresLeaderboard();
        scene.achievements.LoadAchievements();
        Assert.Equal("User Unauthenticated", scene.leaderboard.loadingText.text);
        Assert.Equal("User Unauthenticated", scene.achievements.loadingText.text);
    }

    [Fact]
    public void TheGoalsMetAreReportedAndListedWithTheirDetails()
    {
        GameScene scene = Game.Load();
        // Two goals are met. The list shows them in the order they were reported, each with
        // "Unlocked" plus its title, zero points, a badge and no locked overlay.
        SocialManager.Instance.CheckForAchievement(1, 1);
        SocialManager.Instance.CheckForAchievement(0, 5);
        scene.achievements.LoadAchievements();
        scene.Run(GameScene.FrameTime);

        AchievementElement[] elements = scene.achievements.container.GetComponentsInChildren<AchievementElement>();
        Assert.Equal(new[] { "achievement_first_points", "achievement_five_games" }, elements.Select(e => e.titleText.text));
        Assert.All(elements, e =>
        {
            Assert.Equal("Unlocked " + e.titleText.text, e.descriptionText.text);
            Assert.Equal("0", e.pointText.text);
            Assert.NotNull(e.badgeImage.sprite);
            Assert.False(e.lockedOverlay.activeSelf);
        });
    }

    /// <summary>
    /// Fixed data serving as both achievement and description: hidden, not completed, 1500 points
    /// and no image, which is the case where an element must conceal its details.
    /// </summary>
    private class Goal : IAchievement, IAchievementDescription
    {
        public string id { get { return "goal"; } }
        public double percentCompleted { get { return 0; } }
        public bool completed { get { return false; } }
        public string title { get { return "Goal"; } }
        public string achievedDescription { get { return "Done"; } }
        public string unachievedDescription { get { return "Do it"; } }
        public bool hidden { get { return true; } }
        public int points { get { return 1500; } }
        public Texture2D image { get { return null; } }
    }

    [Fact]
    public void AHiddenLockedAchievementShowsNoDetails()
    {
        GameScene scene = Game.Load();
        AchievementElement element = UnityEngine.Object.Instantiate(scene.achievements.elementPrefab);
        // A hidden, uncompleted achievement shows "Details Hidden" instead of its unachieved text.
        // Its points use the "n0" format, so 1500 appears with the current culture's group
        // separator, and the locked overlay is on.
        element.SetParams(new Goal(), new Goal());
        Assert.Equal("Details Hidden", element.descriptionText.text);
        Assert.Equal((1500).ToString("n0"), element.pointText.text);
        Assert.True(element.lockedOverlay.activeSelf);
    }

    [Fact]
    public void ShareRateAndFollowReachTheDevice()
    {
        GameScene scene = Game.Load();
        // Each action is checked through the log line it leaves: a share request, the store URL
        // from SettingManager, and a Twitter URL built from the handle "studio".
        List<string> logs = Game.Logs(() =>
        {
            scene.userInterface.ShareSelected();
            scene.userInterface.RateSelected();
            scene.userInterface.OpenTwitterPage("studio");
        });
        Assert.Equal(new[] { "UniShare: screenshot and share requested", "OpenURL: " + SettingManager.ANDROID_STORE_URL, "OpenURL: https://www.twitter.com/studio" }, logs);
    }
}
