/*
 * Runs the game's session flow as a scene singleton. Awake loads saved player data, Start applies
 * saved settings and ad state, and the public methods then move the shared PlayerInfo state
 * between menu, play, pause and game over. StartGame resets the level, places a fixed pivot circle
 * at the origin and starts the spawners. TriggerGameOver either offers one second chance, through
 * a rewarded ad or a free modal, or calls ResumeGameOver to record scores and show the end panes.
 * SetPauseState keeps the paused flag, GameState and circle motion in step, and PlayerInfo is
 * saved on game over, pause and quit.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using PrinoDex.Meshing;
using PrinoDex.Panes;
using UnityEngine;
using UnityEngine.Events;

public class LevelManager : MonoBehaviour
{
    private static LevelManager instance = null;

    /// <summary>
    /// Minimum PlayerInfo.BallsReleased before TriggerGameOver offers a second chance. With the
    /// default of 100, a game ending at 120 balls qualifies and one ending at 99 does not.
    /// </summary>
    public int ballsReleasedForSecondChance = 100;
    /// <summary>
    /// Radius of the play area around the world origin. Start passes it to the Arc, and the editor
    /// gizmo draws the same radius, so both always match.
    /// </summary>
    public float playAreaSize = 3f;
    public bool adsEnabled = true;

    /// <summary>
    /// Lazily finds the scene instance on first access, so other objects can call this before Awake
    /// has run. Awake then overwrites the field with this object.
    /// </summary>
    public static LevelManager Instance
    {
        get
        {
            if (instance == null) { instance = FindObjectOfType<LevelManager>(); }
            return instance;
        }
    }

    #region Gizmo

    /// <summary>
    /// Editor-only preview of the play-area radius, drawn as a blue wire sphere at the origin.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(Vector3.zero, playAreaSize);
    }

    #endregion Gizmo

    #region BASE_FUNCTIONS

    /// <summary>
    /// Loading here, before any Start runs, lets InitializeGameSettings and other objects' Start
    /// methods read saved values.
    /// </summary>
    private void Awake()
    {
        instance = this;
        PlayerInfo.Load();
    }

    /// <summary>
    /// The Arc must already be in the scene; FindObjectOfType returns null otherwise, and SetRadius
    /// would throw.
    /// </summary>
    private void Start()
    {
        InitializeGameSettings();
        Arc arc = FindObjectOfType<Arc>();
        arc.SetRadius(playAreaSize);
        SoundManager.Instance.SetMusicTrack("track2");
        SocialManager.Instance.Initialize();
    }

    /// <summary>
    /// Resolves the ad state first. When ads are off, either from a saved purchase or because the
    /// build excludes them, Purchase_NoAds is called on any PurchaseFunctions in the scene to apply
    /// the no-ads state. After that, saved language, sound and music settings are applied.
    /// </summary>
    private void InitializeGameSettings()
    {
        Debug.Log("=========== INITIALIZTING GAME ===============");

        if (AdManager.Instance.IncludeAdsInBuild)
        {
            AdManager.Instance.AdsEnabled = PlayerInfo.ContainsAds;

            if (!AdManager.Instance.AdsEnabled)
            {
                PurchaseFunctions pf = FindObjectOfType<PurchaseFunctions>();
                if (pf != null)
                {
                    pf.Purchase_NoAds();
                }
            }
        }
        else
        {
            AdManager.Instance.AdsEnabled = false;
            PurchaseFunctions pf = FindObjectOfType<PurchaseFunctions>();
            if (pf != null)
            {
                pf.Purchase_NoAds();
            }
        }

        PrinoDex.Localization.Localization.SetLanguage(PlayerInfo.Langauge, true);
        SoundManager.Instance.SetSfxEnableState(PlayerInfo.SfxEnabled);
        SoundManager.Instance.SetMusicEnableState(PlayerInfo.MusicEnabled);
        UserInterfaceManager.Instance.UpdateScoreUI();

        // Clears per-game counters and starts in the menu state, so a saved session never resumes
        // mid-game.
        PlayerInfo.IsPaused = false;
        PlayerInfo.HasCompletedSecondChance = false;
        PlayerInfo.GameState = GameState.Menu;
        PlayerInfo.BallsReleased = 0;
        PlayerInfo.PowerupPoints = 0;
        PlayerInfo.CurrentScore = 0;

        Debug.Log("=========== INITIALIZTING DONE ===============");
    }

    private void OnApplicationQuit()
    {
        PlayerInfo.Save();
    }

    /// <summary>
    /// Saves on both pausing and resuming, because the pause flag is ignored.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        PlayerInfo.Save();
    }

    /// <summary>
    /// Losing focus only pauses an active game; in the menu nothing changes.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus && PlayerInfo.GameState == GameState.Playing)
        {
            SetPauseState(true);
            UIPaneManager.Show("pause");
        }
    }

    #endregion BASE_FUNCTIONS

    #region ANDRIOD_NAV
    private void SetAndriodNavVisible(bool isVisible)
    {
    }
    #endregion ANDRIOD_NAV

    #region MENU_FLOW

    /// <summary>
    /// Ends a game for good. A new best score is stored and sent to the leaderboard, the play count
    /// grows, and achievements are checked against this game's score and the total play count. The
    /// gameplay pane is then swapped for the new-game and game-over panes, shown after 0.5 s and 1
    /// s.
    /// </summary>
    public void ResumeGameOver()
    {
        if (PlayerInfo.CurrentScore > PlayerInfo.BestScore)
        {
            PlayerInfo.BestScore = PlayerInfo.CurrentScore;
            SocialManager.Instance.ReportScore(SocialManager.LEADERBOARD_ID_0, PlayerInfo.BestScore);
        }

        ++PlayerInfo.TotalPlays;
        SocialManager.Instance.CheckForAchievement(PlayerInfo.CurrentScore, PlayerInfo.TotalPlays);
        UIPaneManager.Hide("gameplay");
        UIPaneManager.Show("newgame", 0.5f);
        UIPaneManager.Show("gameover", 1f);
        SoundManager.Instance.SetMusicTrack("track2");
        UserInterfaceManager.Instance.UpdateScoreUI();
        PlayerInfo.Save();
    }

    /// <summary>
    /// Used when a second chance is accepted in the ads branch. A completed rewarded ad continues
    /// the game, while either of the other two outcomes ends it. Without a ready ad, the game ends
    /// at once.
    /// </summary>
    public void AvoidGameOver()
    {
        if (AdManager.Instance.IsAdReady)
        {
            AdManager.Instance.ShowRewardedAd(() =>
            {
                CompleteAvoidGameOver();
            }, () =>
            {
                ResumeGameOver();
            }, () =>
            {
                ResumeGameOver();
            });
        }
        else
        {
            ResumeGameOver();
        }

        SetAndriodNavVisible(false);
    }

    /// <summary>
    /// Setting HasCompletedSecondChance first stops TriggerGameOver from offering another chance in
    /// the same game. The last circle is removed, and unpausing sets GameState back to Playing.
    /// </summary>
    private void CompleteAvoidGameOver()
    {
        PlayerInfo.HasCompletedSecondChance = true;

        ShufflePowerup shufflePowerup = FindObjectOfType<ShufflePowerup>();
        if (shufflePowerup != null)
        {
            shufflePowerup.Shuffle();
        }

        UIPaneManager.Show("gameplay", 0.1f);
        CircleManager.Instance.RemoveLast();
        SetPauseState(false);
    }

    /// <summary>
    /// Pauses play, vibrates if allowed, then picks one of three outcomes.
    /// </summary>
    public void TriggerGameOver()
    {
        PlayerInfo.GameState = GameState.Menu;
        SetPauseState(true);

        if (PlayerInfo.VibrationEnabled)
        {
            Handheld.Vibrate();
        }

        if (PlayerInfo.ContainsAds)
        {
            // With ads, a second chance needs a ready ad as well as enough balls and an unused
            // chance. The popupModal pane then takes over, and AvoidGameOver can be reached from
            // there.
            if (AdManager.Instance.IsAdReady && PlayerInfo.BallsReleased >= ballsReleasedForSecondChance && PlayerInfo.HasCompletedSecondChance == false)
            {
                UIPaneManager.Show("popupModal", 1f);
            }
            else
            {
                ResumeGameOver();
            }
        }
        else if (PlayerInfo.BallsReleased >= ballsReleasedForSecondChance && PlayerInfo.HasCompletedSecondChance == false)
        {
            // Without ads, the same ball threshold and unused chance earn a free second chance.
            // The player picks Yes or No in a modal.
            ModalUI.Instance.Show("Second Chance", "You've earned a second chance! Would you like to use it to continue your game?", false, new ModalUI.ModalButton("Yes", () =>
            {
                CompleteAvoidGameOver();
                ModalUI.Instance.Hide();
            }), new ModalUI.ModalButton("No", () =>
            {
                ResumeGameOver();
                ModalUI.Instance.Hide();
            }));
        }
        else
        {
            ResumeGameOver();
        }

        SetAndriodNavVisible(true);
    }

    /// <summary>
    /// Pausing always sets GameState to Menu and unpausing always sets it to Playing, whatever the
    /// state was before.
    /// </summary>
    public void SetPauseState(bool state)
    {
        PlayerInfo.IsPaused = state;
        CircleManager.Instance.PauseCircles(state);
        PlayerInfo.GameState = state ? GameState.Menu : GameState.Playing;
        SetAndriodNavVisible(state);
    }

    public void TogglePause()
    {
        SetPauseState(!PlayerInfo.IsPaused);
    }

    /// <summary>
    /// Clears score and counters, removes circles, resets the powerup thresholds and stops every
    /// spawner. It does not change GameState or the pause flag.
    /// </summary>
    public void ResetLevel()
    {
        PlayerInfo.HasCompletedSecondChance = false;
        PlayerInfo.BallsReleased = 0;
        PlayerInfo.CurrentScore = 0;
        PlayerInfo.PowerupPoints = 0;
        CircleManager.Instance.ClearCircles();
        UserInterfaceManager.Instance.UpdateScoreUI();
        PowerupManager.Instance.ResetLevel();
        SpawnerManager.Instance.EndAll();
        SetAndriodNavVisible(false);
    }

    /// <summary>
    /// An interstitial ad is shown only when enough time has passed and one is ready. Every ad
    /// outcome, and the no-ad path, continues through the tutorial check into StartGame.
    /// </summary>
    public void LaunchTutorial()
    {
        if (AdManager.Instance.SufficiantTimeHasPassed && AdManager.Instance.IsAdReady)
        {
            AdManager.Instance.ShowDefaultAd(() =>
            {
                TutorialManager.Instance.CheckTutorialState(() =>
                {
                    StartGame();
                });
            }, () =>
            {
                TutorialManager.Instance.CheckTutorialState(() =>
                {
                    StartGame();
                });
            }, () =>
            {
                TutorialManager.Instance.CheckTutorialState(() =>
                {
                    StartGame();
                });
            });
        }
        else
        {
            TutorialManager.Instance.CheckTutorialState(() =>
            {
                StartGame();
            });
        }
    }

    /// <summary>
    /// Resets the tutorial state first, so the tutorial check runs from its default state.
    /// </summary>
    public void ForceLaunchTutorial()
    {
        TutorialManager.Instance.ResetToDefault();
        LaunchTutorial();
    }

    public void QuitApplication()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the activity is sent to the background rather than ended, so the app
            // keeps running.
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = up.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<bool>("moveTaskToBack", true);
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// ResetLevel runs first, so the new pivot is the only circle left in the scene.
    /// </summary>
    public void StartGame()
    {
        ResetLevel();
        SetPauseState(false);
        // The pivot is added to CirclesInScene here, then made static at the origin and marked as
        // the pivot before the spawners begin.
        Circle pivot = CircleManager.Instance.SpawnCircle(-1);
        CircleManager.CirclesInScene.Add(pivot);
        pivot.SetDynamicState(false);
        pivot.transform.position = Vector3.zero;
        pivot.SetAsPivot();
        SpawnerManager.Instance.BeginAll();
        SoundManager.Instance.SetMusicTrack("track1");
        PlayerInfo.GameState = GameState.Playing;
        SetAndriodNavVisible(false);
    }

    public void AddPoints(int points)
    {
        PlayerInfo.CurrentScore += points;
        // Powerup points get half the score points, using integer division: 5 points add 5 to the
        // score and 2 to powerup points, and 1 point adds none.
        PlayerInfo.PowerupPoints += points / 2;
        UserInterfaceManager.Instance.UpdateScoreUI();
    }

    #endregion MENU_FLOW
}
