/*
 * Plays the game scene end to end through the Game helpers. Each test loads a fresh scene with its
 * own settings folder, presses buttons with GameScene.Click, feeds touches, keys and taps through
 * Input, and advances time with scene.Run or single Engine.Step frames. Most tests start from
 * Game.Round, where the spawners are stopped so that only the circles a test spawns or releases
 * move, and Release steps until that circle settles. Assertions read the static PlayerInfo,
 * CircleManager and Circle state, and the private pointMultiplier field is read and written by
 * reflection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PrinoDex.Panes;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Circle.CircleColor;

public class PlayTests
{
    /// <summary>
    /// GetField gives null if the field is renamed, so this then throws instead of returning a
    /// multiplier.
    /// </summary>
    private static int Multiplier(Circle circle)
    {
        return (int)typeof(Circle).GetField("pointMultiplier", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(circle);
    }

    [Fact]
    public void ARoundFromPlayEndsInGameOverAndTheNextSceneKeepsTheBestScore()
    {
        string folder = Game.NewFolder();
        // With --data, Main plays a whole round into this folder; loading a new scene on the same
        // folder then shows that the best score and the tutorial flag were saved and read back.
        Program.Main(new[] { "--data", folder });
        int score = PlayerInfo.CurrentScore;
        Assert.True(score > 0);
        Assert.Equal(score, (int)PlayerInfo.BestScore);

        GameScene next = Game.Load(folder: folder);
        Assert.Equal(score, (int)PlayerInfo.BestScore);
        Assert.Equal(score.ToString(), next.userInterface.socre_landing_uiText.text);
        Assert.True(PlayerInfo.TutorialReviewed);
    }

    [Fact]
    public void PlayShowsTheTutorialAndTheLastTapStartsTheRound()
    {
        GameScene scene = Game.Load();
        GameScene.Click(scene.playButton);
        Assert.True(scene.tutorial.panes[1].IsShowing);
        // A tap this soon after the page appears leaves the page showing.
        Input.PressMouseButton(0);
        scene.Run(0.1f);
        Assert.True(scene.tutorial.panes[1].IsShowing);

        // Every page waits its second, not only the first.
        scene.Run(1f);
        Input.PressMouseButton(0);
        scene.Run(0.1f);
        Input.PressMouseButton(0);
        scene.Run(0.1f);
        Assert.True(scene.tutorial.panes[2].IsShowing);

        scene.TapThroughTutorial();
        Assert.Equal(GameState.Playing, PlayerInfo.GameState);
        Assert.True(PlayerInfo.TutorialReviewed);
        Assert.False(scene.tutorial.panes[0].IsShowing);
        Assert.Equal(Vector3.zero, Circle.Pivot.transform.position);
        Assert.Equal("track1", scene.sound.musicSource.clip.name);
        Assert.Empty(Advertisement.ShownPlacements);
    }

    [Fact]
    public void OnceTheAdCooldownHasPassedPlayShowsAnAdAndForceLaunchShowsTheTutorialAgain()
    {
        // The cooldown is zeroed before the scene activates, so an ad can already show on the
        // first Play.
        GameScene scene = Game.Load(s => GameScene.Set(s.ads, "minimumSecondsBetweenVideos", 0f));
        GameScene.Click(scene.playButton);
        scene.TapThroughTutorial();
        Assert.Equal(GameState.Playing, PlayerInfo.GameState);

        scene.level.ForceLaunchTutorial();
        // Two ads are recorded, one from Play and one from the forced tutorial, both with no
        // placement name; with the default cooldown none is shown.
        Assert.Equal(new string[] { null, null }, Advertisement.ShownPlacements);
        Input.PressMouseButton(0);
        scene.Run(0.1f);
        Assert.True(scene.tutorial.panes[1].IsShowing);
        Assert.False(PlayerInfo.TutorialReviewed);
    }

    [Fact]
    public void SimpleSpawnersReleaseACircleEverySpawnDelay()
    {
        GameScene scene = Game.Load();
        GameScene.Click(scene.playButton);
        scene.TapThroughTutorial();
        // After 2.3 s of play one circle is out; 0.3 s more brings five in all.
        scene.Run(2.3f);
        Assert.Single(CircleManager.CirclesInScene);
        scene.Run(0.3f);
        Assert.Equal(5, CircleManager.CirclesInScene.Count);
    }

    [Fact]
    public void ACreepSpawnerInItsWindowShowsAFadedPreviewThenReleasesIt()
    {
        GameScene scene = Game.Round();
        CreepSpawner creep = Object.FindObjectsOfType<CreepSpawner>()[0];
        creep.Begin();
        // For the first 4 s the creep spawner shows no preview; the loop then steps one frame at a
        // time, up to 200 frames, until the preview child appears.
        scene.Run(4f);
        Assert.Null(creep.GetComponentInChildren<Circle>());

        Circle preview = null;
        for (int i = 0; i < 200 && preview == null; i++)
        {
            scene.Run(GameScene.FrameTime);
            preview = creep.GetComponentInChildren<Circle>();
        }
        // The preview is kept out of the physics, drawn at queueAlpha and not yet counted among
        // the scene's circles.
        Assert.False(preview.Body.simulated);
        Assert.Equal(creep.queueAlpha, preview.GetComponentInChildren<SpriteRenderer>().color.a);
        Assert.DoesNotContain(preview, CircleManager.CirclesInScene);

        // After yieldAtQueueMax seconds it is released: counted, simulated, thrown rightward at
        // more than 1 unit per second, and fully opaque.
        scene.Run(creep.yieldAtQueueMax);
        Assert.Contains(preview, CircleManager.CirclesInScene);
        Assert.True(preview.Body.simulated);
        Assert.True(preview.Body.velocity.x > 1f);
        Assert.Equal(1f, preview.GetComponentInChildren<SpriteRenderer>().color.a);
    }

    [Fact]
    public void AReleasedCircleIsPulledInSticksShrinksAndTurnsWithThePivot()
    {
        GameScene scene = Game.Round();
        // Released at (0, 4) above the pivot at the origin, it falls in and settles as a static
        // child of the pivot, which earns one powerup point.
        Circle circle = Game.Release(Blue, 0f, 4f);
        Assert.False(circle.IsDynamic);
        Assert.Contains(circle, Circle.Pivot.Children);
        Assert.Equal(1, (int)PlayerInfo.PowerupPoints);
        Assert.Equal("collide", scene.sound.effectSource.OneShots.Last().name);
        scene.Run(0.1f);
        Assert.True(circle.transform.localScale.x < 1f);

        Vector3 before = circle.transform.position;
        // A 90 degree turn about z maps (x, y) to (-y, x), so a circle resting at (0, r) ends at
        // (-r, 0); both are checked to three decimals.
        Circle.Pivot.transform.Rotate(0f, 0f, 90f);
        Assert.Equal(-before.y, circle.transform.position.x, 3);
        Assert.Equal(before.x, circle.transform.position.y, 3);
    }

    [Fact]
    public void ASettledCircleLeftWithNoNeighbourFloatsAgain()
    {
        Game.Round();
        Circle inner = Game.Release(Blue, 0f, 4f);
        // Each release at (0, 4) lands on top of the last one, so the green rests on the blue, and
        // the green's Children are expected to list only the blue.
        Circle outer = Game.Release(Green, 0f, 4f);
        Assert.Equal(new[] { inner }, outer.Children);

        inner.Destroy();
        // With its only neighbour gone, one frame is enough for the outer circle to be unparented
        // and made dynamic again.
        Engine.Step(GameScene.FrameTime);
        Assert.True(outer.IsDynamic);
        Assert.Null(outer.transform.parent);
    }

    [Fact]
    public void AStrandClearsScoresAndFreesTheCirclesCutOffFromThePivot()
    {
        GameScene scene = Game.Round();
        var strands = new List<string>();
        Circle.OnStrandCreated += (count, color) => strands.Add(count + " " + color);
        // Two reds and then a green stack on the pivot, so the green is joined to the pivot only
        // through the reds.
        Game.Release(Red, 0f, 4f);
        Circle middle = Game.Release(Red, 0f, 4f);
        Circle cutOff = Game.Release(Green, 0f, 4f);
        Vector3 cameraCenter = scene.mainCamera.transform.position;

        // From the side, so that it lands on the middle red; the yellow comes after it in the
        // scene and is still in the air when the blast hits it.
        Circle formsStrand = Game.Spawn(Red, 4f * Mathf.Sin(0.49f), 4f * Mathf.Cos(0.49f));
        Circle late = Game.Spawn(Yellow, 0f, -7f);
        // A collider that is not a circle, such as a wall, inside the blast.
        new GameObject("Wall").AddComponent<CircleCollider2D>().transform.position = new Vector3(-2f, 2f, 0f);
        // Steps until the side red settles; it starts 4 units from the origin at 0.49 rad from
        // vertical, which is about (1.88, 3.53).
        for (int i = 0; i < 400 && formsStrand.IsDynamic; i++) Engine.Step(GameScene.FrameTime);
        // Three touching reds form one strand, reported once as "3 Red"; the score rises by 3, and
        // both the freed green and the yellow caught in flight get a multiplier of 2.
        Assert.Equal(new[] { "3 Red" }, strands);
        Assert.Equal(2, Multiplier(late));
        Assert.Equal(3, (int)PlayerInfo.CurrentScore);
        Assert.Equal("explode", scene.sound.effectSource.OneShots.Last().name);
        Assert.NotNull(GameObject.Find("ExplosionRed(Clone)"));
        Assert.True(cutOff.IsDynamic);
        Assert.Equal(2, Multiplier(cutOff));
        Assert.True(cutOff.Body.velocity.magnitude > 1f);

        // Within 0.1 s the cleared reds are destroyed and the camera has shaken off its centre; it
        // is back in place 0.5 s later.
        scene.Run(0.1f);
        Assert.True(middle == null);
        Assert.NotEqual(cameraCenter, scene.mainCamera.transform.position);
        scene.Run(0.5f);
        Assert.Equal(cameraCenter, scene.mainCamera.transform.position);
    }

    [Fact]
    public void TwoOfAColourStayAndTheBlastMultiplierIsCapped()
    {
        Game.Round();
        Game.Release(Red, 0f, 4f);
        Game.Release(Red, 0f, 4f);
        // Two reds on the pivot are not enough for a strand: the score stays 0 and three circles
        // are counted, the pivot included.
        Assert.Equal(0, (int)PlayerInfo.CurrentScore);
        Assert.Equal(3, CircleManager.CircleCount);

        Circle last = Game.Spawn(Red, 0f, 4f);
        // The red spawned here starts at the cap; the expected score, three points at the capped
        // multiplier, and the pivot's multiplier show that it is not raised past the cap.
        typeof(Circle).GetField("pointMultiplier", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, SettingManager.MAX_COMBO_MULTIPLIER);
        Game.Release(Red, 0f, 4f);
        Engine.Step(GameScene.FrameTime);
        Assert.Equal(3 * SettingManager.MAX_COMBO_MULTIPLIER, (int)PlayerInfo.CurrentScore);
        Assert.Equal(SettingManager.MAX_COMBO_MULTIPLIER, Multiplier(Circle.Pivot));
    }

    [Fact]
    public void ClustersGatherTheSettledCirclesJoinedToTheOrigin()
    {
        Game.Round();
        Circle inner = Game.Release(Blue, 0f, 4f);
        Circle outer = Game.Release(Green, 0f, 4f);
        Game.Spawn(Yellow, 0f, -6f);

        // The yellow is still falling, so it belongs to no cluster; the single cluster holds the
        // pivot and the two settled circles.
        List<Cluster> clusters = Cluster.GetAllClusters();
        Assert.Single(clusters);
        Assert.True(clusters[0].isPivotCluster);
        // Sorting by name and then by hash code compares the members whatever order the cluster
        // lists them in.
        var expected = new[] { Circle.Pivot, inner, outer }.OrderBy(c => c.name).ThenBy(c => c.GetHashCode());
        Assert.Equal(expected, clusters[0].items.OrderBy(c => c.name).ThenBy(c => c.GetHashCode()));
        // Building a cluster from the outer circle reaches the same set as the pivot's cluster.
        Assert.Equal(expected, Cluster.CreateClusterFromOrigin(outer).items.OrderBy(c => c.name).ThenBy(c => c.GetHashCode()));
    }

    [Fact]
    public void PointsRaiseTheScoreAndEachPowerupLevelGivesFifty()
    {
        GameScene scene = Game.Round();
        PowerupManager powerups = PowerupManager.Instance;
        // Each point added gives half a powerup point, so 30 points give 15.
        scene.level.AddPoints(30);
        Assert.Equal(15, (int)PlayerInfo.PowerupPoints);
        Assert.Equal("30", scene.userInterface.score_uiText.text);

        scene.level.AddPoints(20);
        scene.Run(0.1f);
        // At a score of 50 the first level is reached: 10 more for the 20 points plus a 50 bonus
        // gives 75, and the level text shows 50 of the next 100.
        Assert.Equal(15 + 10 + 50, (int)PlayerInfo.PowerupPoints);
        Assert.Equal("50 / 100", powerups.powerupLevelText.text);
        Assert.Equal("75", powerups.powerupPointsText.text);

        scene.level.AddPoints(50);
        scene.Run(0.1f);
        // At a score of 100 the second level adds 25 plus another 50, 150 in all; the slider
        // starts the new level at 0.
        Assert.Equal(75 + 25 + 50, (int)PlayerInfo.PowerupPoints);
        Assert.Equal("100 / 200", powerups.powerupLevelText.text);
        Assert.Equal(0f, powerups.powerupSlider.value);
    }

    [Fact]
    public void AnArmedBombClearsEveryCircleOfTheNextStrandsColour()
    {
        GameScene scene = Game.Round();
        Circle.CircleColor color = Circle.Pivot.Color == Red ? Blue : Red;
        Circle other = Game.Release(color, 0f, -4f);
        // Before any points are added, the bomb can't be pressed and its overlay is hidden.
        Assert.False(scene.bomb.button.interactable);
        Assert.False(scene.bomb.isActiveOverlayImage.gameObject.activeSelf);

        scene.level.AddPoints(100);
        scene.Run(0.1f);
        int points = PlayerInfo.PowerupPoints;
        GameScene.Click(scene.bomb.button);
        // Arming the bomb costs powerupCost points and shows the overlay.
        Assert.Equal(points - scene.bomb.powerupCost, (int)PlayerInfo.PowerupPoints);
        Assert.True(scene.bomb.isActiveOverlayImage.gameObject.activeSelf);

        // Three of that colour landing on top form a strand, which fires the bomb and pauses play;
        // 1.5 s later the lone circle below is gone, the score is 104 and play has resumed.
        for (int i = 0; i < 3; i++) Game.Release(color, 0f, 4f);
        Assert.True(PlayerInfo.IsPaused);
        scene.Run(1.5f);
        Assert.True(other == null);
        Assert.Equal(100 + 3 + 1, (int)PlayerInfo.CurrentScore);
        Assert.False(scene.bomb.isActiveOverlayImage.gameObject.activeSelf);
        Assert.False(PlayerInfo.IsPaused);
    }

    [Fact]
    public void ShuffleWithPointsThrowsTheCirclesInsideThePlayAreaOutToItsRim()
    {
        GameScene scene = Game.Round();
        Circle[] circles = { Game.Release(Blue, 0f, 4f), Game.Release(Green, 0f, -4f) };
        Circle beyond = Game.Release(Yellow, 0f, 4f);
        // With no points to spend, the shuffle click leaves the settled blue in place.
        GameScene.Click(scene.shuffle.button);
        Assert.False(circles[0].IsDynamic);

        scene.level.AddPoints(100);
        scene.Run(0.1f);
        // The yellow on the blue is left beyond a smaller play area, and floats once the blue is thrown.
        scene.level.playAreaSize = 0.8f;
        // With points, each circle inside the smaller play area is thrown out as a dynamic body
        // and lands between the area's rim and 2 units beyond it.
        GameScene.Click(scene.shuffle.button);
        foreach (Circle circle in circles)
        {
            Assert.True(circle.IsDynamic);
            Assert.InRange(circle.transform.position.magnitude, scene.level.playAreaSize, scene.level.playAreaSize + 2f);
        }
        // One frame later the yellow, with no blue under it, floats, and the shuffle has not left
        // play paused.
        Engine.Step(GameScene.FrameTime);
        Assert.True(beyond.IsDynamic);
        Assert.False(PlayerInfo.IsPaused);
    }

    [Fact]
    public void AFingerDragTurnsThePivotAndItsIndicator()
    {
        GameScene scene = Game.Round();
        var start = new Vector2(Screen.width / 2f + 300f, Screen.height / 2f);
        // A touch 300 px right of centre is dragged up 10 px a frame for 30 frames, 300 px in all;
        // calling SetTouches with no touches lifts the finger.
        Input.SetTouches(new Touch { position = start, phase = TouchPhase.Began });
        for (int i = 1; i <= 30; i++)
        {
            Engine.Step(GameScene.FrameTime);
            Input.SetTouches(new Touch { position = start + new Vector2(0f, 10f * i), phase = TouchPhase.Moved });
        }
        Input.SetTouches();
        float angle = Game.Angle(Circle.Pivot.transform);
        // The pivot ends up turned more than 5 degrees counterclockwise, and the indicator shows
        // the same angle to three decimals.
        Assert.True(angle > 5f);
        Assert.Equal(angle, Game.Angle(CircleManager.Instance.pivotIndicator.transform), 3);
    }

    [Theory]
    [InlineData(0, -1f)]
    [InlineData(1, 1f)]
    public void ASplitScreenTouchTurnsTowardItsHalfUnlessInverted(int inverted, float sign)
    {
        GameScene scene = Game.Round();
        // The touch at three quarters of the width is on the right half: it turns the pivot
        // clockwise, or counterclockwise when the controls are inverted.
        scene.controls.SetControlType(1);
        scene.controls.SetInvertedControl(inverted);
        Input.SetTouches(new Touch { position = new Vector2(Screen.width * 0.75f, 100f), phase = TouchPhase.Stationary });
        scene.Run(0.5f);
        Assert.True(sign * Game.Angle(Circle.Pivot.transform) > 5f);
    }

    [Fact]
    public void ArrowKeysTurnThePivotWithASpeedThatEasesInAndOut()
    {
        GameScene scene = Game.Round();
        Input.SetKey(KeyCode.LeftArrow, true);
        scene.Run(0.1f);
        float eased = Game.Angle(Circle.Pivot.transform);
        scene.Run(0.1f);
        // The turn in the second 0.1 s is larger than in the first, which shows the speed easing
        // in; after the key is released the pivot keeps turning as it eases out.
        float faster = Game.Angle(Circle.Pivot.transform) - eased;
        Assert.True(eased > 0f && faster > eased);

        Input.SetKey(KeyCode.LeftArrow, false);
        float released = Game.Angle(Circle.Pivot.transform);
        scene.Run(0.1f);
        Assert.True(Game.Angle(Circle.Pivot.transform) > released);
    }

    [Fact]
    public void TheCameraFollowsThePivotAndZoomsToTheClusterWidth()
    {
        GameScene scene = Game.Round();
        var cameraManager = scene.mainCamera.GetComponent<CameraManager>();
        cameraManager.minSize = 1f;
        // The camera starts off centre at (2, 2), and the low minSize lets its size follow the
        // cluster width.
        scene.mainCamera.transform.position = new Vector3(2f, 2f, -10f);
        Game.Release(Blue, 4f, 0f);
        scene.Run(4f);
        // After 4 s the camera is back within 0.1 of the pivot in x, and its size equals the
        // cluster width plus the margin to two decimals.
        Assert.InRange(scene.mainCamera.transform.position.x, 0f, 0.1f);
        Assert.Equal(CircleManager.Bounds.width + cameraManager.margin, scene.mainCamera.orthographicSize, 2);
    }

    [Fact]
    public void EachSettledCircleHasAnEdgeParticleOnThePlayAreaRing()
    {
        GameScene scene = Game.Round();
        Game.Release(Blue, 0f, 4f);
        Game.Release(Green, 0f, 4f);
        scene.Run(0.1f);
        var particles = new ParticleSystem.Particle[3];
        // After two releases there are three particles; the second sits at (0, -5) with the play
        // area size in z, and the third is larger and more opaque than the second.
        Assert.Equal(3, scene.circles.edgeParticleSystem.GetParticles(particles));
        Assert.Equal(0f, particles[1].position.x, 3);
        Assert.Equal(-5f, particles[1].position.y);
        Assert.Equal(scene.level.playAreaSize, particles[1].position.z, 3);
        Assert.True(particles[2].startSize > particles[1].startSize);
        Assert.True(particles[2].startColor.a > particles[1].startColor.a);
    }

    [Fact]
    public void ACircleSettlingOutsideThePlayAreaEndsTheRound()
    {
        GameScene scene = Game.Round();
        // A play area of 0.5 puts even the first circle resting on the pivot outside it, which
        // ends the round.
        scene.level.playAreaSize = 0.5f;
        scene.level.AddPoints(7);
        // Game over logs a vibration, saves a best score of 7 and one play, switches to track2,
        // writes the prefs file, unlocks the first-points achievement and reports 7 to the
        // leaderboard.
        List<string> logs = Game.Logs(() => Game.Release(Blue, 0f, 4f));
        Assert.True(PlayerInfo.IsPaused);
        Assert.Equal(GameState.Menu, PlayerInfo.GameState);
        Assert.Contains("Vibrate", logs);
        Assert.Equal(7, (int)PlayerInfo.BestScore);
        Assert.Equal(1, (int)PlayerInfo.TotalPlays);
        Assert.Equal("track2", scene.sound.musicSource.clip.name);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ObscuredPrefs.txt")));
        Social.LoadAchievements(achievements => Assert.Equal("achievement_first_points", achievements.Single().id));
        long reported = 0;
        SocialManager.Instance.GetLeaderboardData(SocialManager.LEADERBOARD_ID_0, SocialManager.PlayerScope.Global, (scores, profiles) => reported = scores[0].value);
        Assert.Equal(7, reported);

        // The panes follow in time: gameplay hides at once, the new game pane shows after 0.6 s,
        // and the game over pane 0.5 s after that.
        Assert.False(scene.gameplayPane.IsShowing);
        scene.Run(0.6f);
        Assert.True(scene.newGamePane.IsShowing);
        Assert.False(scene.gameOverPane.IsShowing);
        scene.Run(0.5f);
        Assert.True(scene.gameOverPane.IsShowing);
        Assert.Equal("7", scene.userInterface.gameOverScore_uiText.text);
    }

    [Fact]
    public void ASecondChanceWithAnAdRemovesTheLastCirclesAndResumesOnlyOnce()
    {
        // This is set before activation, so a second chance is offered after a single released
        // circle.
        GameScene scene = Game.Round(s => s.level.ballsReleasedForSecondChance = 1);
        scene.level.playAreaSize = 0.5f;
        Circle first = Game.Release(Blue, 0f, 4f);
        scene.Run(1.1f);
        Assert.True(scene.popupModalPane.IsShowing);

        // The avoid button plays the rewarded video, removes the last circle and resumes play.
        GameScene.Click(scene.avoidButton);
        Assert.Equal("rewardedVideo", Advertisement.ShownPlacements.Last());
        Assert.Equal(GameState.Playing, PlayerInfo.GameState);
        Assert.False(PlayerInfo.IsPaused);
        Assert.DoesNotContain(first, CircleManager.CirclesInScene);

        // A second loss in the same round skips the offer and goes straight to the results, still
        // counted as one play.
        Game.Release(Green, 0f, 4f);
        scene.Run(1.1f);
        Assert.False(scene.popupModalPane.IsShowing);
        Assert.True(scene.gameOverPane.IsShowing);
        Assert.Equal(1, (int)PlayerInfo.TotalPlays);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DecliningTheSecondChanceOrSkippingItsAdShowsTheResults(bool withAds)
    {
        GameScene scene = Game.Round(s => s.level.ballsReleasedForSecondChance = 1);
        scene.level.playAreaSize = 0.5f;
        if (withAds)
        {
            // A skipped rewarded video counts as declining the second chance.
            Advertisement.Result = ShowResult.Skipped;
            Game.Release(Blue, 0f, 4f);
            scene.Run(1.1f);
            GameScene.Click(scene.avoidButton);
        }
        else
        {
            // With ads bought off, the offer comes as a Yes/No modal instead, and pressing No
            // closes it.
            scene.purchases.Purchase_NoAds();
            Game.Release(Blue, 0f, 4f);
            Assert.Equal("Second Chance", scene.modal.titleTxt.text);
            ModalButtonElement[] buttons = scene.modal.buttonContainer.GetComponentsInChildren<ModalButtonElement>();
            Assert.Equal(new[] { "Yes", "No" }, buttons.Select(b => b.label.text));
            GameScene.Click(buttons[1].button);
            Assert.False(scene.modal.uiPane.IsShowing);
        }
        scene.Run(1.1f);
        Assert.True(scene.gameOverPane.IsShowing);
        Assert.Equal(1, (int)PlayerInfo.TotalPlays);
    }

    [Fact]
    public void PauseFreezesTheCirclesAndLosingFocusOnlyPausesPlay()
    {
        GameScene scene = Game.Load();
        // Losing focus in the menu shows no pause pane.
        Engine.SendMessage("OnApplicationFocus", false);
        Assert.False(scene.pausePane.IsShowing);

        GameScene.Click(scene.playButton);
        scene.TapThroughTutorial();
        SpawnerManager.Instance.EndAll();
        Circle circle = Game.Spawn(Blue, 0f, 4f);
        // While paused the circle's body is not simulated, so it stays at y = 4 through 0.5 s;
        // after resuming it moves down.
        scene.level.TogglePause();
        scene.Run(0.5f);
        Assert.False(circle.Body.simulated);
        Assert.Equal(4f, circle.transform.position.y);

        scene.level.TogglePause();
        scene.Run(0.5f);
        Assert.True(circle.transform.position.y < 4f);
        // Losing focus during play pauses the game and shows the pause pane.
        Engine.SendMessage("OnApplicationFocus", false);
        Assert.True(PlayerInfo.IsPaused);
        Assert.True(scene.pausePane.IsShowing);
    }

    [Fact]
    public void ResetClearsTheCirclesScoreCountersAndSpawners()
    {
        GameScene scene = Game.Load();
        GameScene.Click(scene.playButton);
        scene.TapThroughTutorial();
        scene.level.AddPoints(60);
        // 60 points and 2.6 s of spawning leave circles and counters for the reset to clear.
        scene.Run(2.6f);
        Circle circle = CircleManager.CirclesInScene.Last();

        scene.level.ResetLevel();
        Assert.Empty(CircleManager.CirclesInScene);
        Assert.Equal(0, PlayerInfo.CurrentScore + PlayerInfo.PowerupPoints + PlayerInfo.BallsReleased);
        Assert.Equal("0 / 50", PowerupManager.Instance.powerupLevelText.text);
        // Three more seconds show the old circle destroyed and no new circles released.
        scene.Run(3f);
        Assert.True(circle == null);
        Assert.Empty(CircleManager.CirclesInScene);
    }

    [Fact]
    public void QuitEndsTheRunAndSavesTheSettings()
    {
        GameScene scene = Game.Load();
        scene.level.QuitApplication();
        Assert.True(Engine.QuitRequested);
        // The settings are saved on the frame after the quit, as the log shows.
        List<string> logs = Game.Logs(() => scene.Run(GameScene.FrameTime));
        Assert.Contains("Saved Settings", logs);
    }
}
