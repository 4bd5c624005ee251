/*
 * A scene-wide UI hub reached through a cached Instance. Its public methods forward button actions
 * to PlayerInfo, SoundManager, the UniShare component, the Animator and the system URL opener.
 * Awake needs an object named "_UniShare" with a UniShare component, and an Animator on this
 * object. UpdateScoreUI copies the current score to the in-game and game-over labels and the best
 * score to the landing label.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class UserInterfaceManager : MonoBehaviour
{
    private static UserInterfaceManager instance = null;
    public static UserInterfaceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UserInterfaceManager>();
            }
            return instance;
        }
    }

    [Header("Menu Score")]
    public Text score_uiText;
    public Text socre_landing_uiText;
    public Text gameOverScore_uiText;

    private Animator _animator;
    private UniShare _uniShare;

    void Awake()
    {
        // GameObject.Find returns null when no active object has that name, so a missing object
        // makes Awake throw here.
        _uniShare = GameObject.Find("_UniShare").GetComponent<UniShare>();
        _animator = GetComponent<Animator>();
    }

    public void ShareSelected()
    {
        _uniShare.TakeScreenshotAndShare();
    }
    public void SetMusicEnableState(bool enabled)
    {
        // The choice is stored in PlayerInfo first and then applied to the sound system.
        PlayerInfo.MusicEnabled = enabled;

        SoundManager.Instance.SetMusicEnableState(enabled);
    }
    public void SetSfxEnableState(bool enabled)
    {
        PlayerInfo.SfxEnabled = enabled;

        SoundManager.Instance.SetSfxEnableState(enabled);
    }
    public void SetVibrateEnableState(bool enabled)
    {
        PlayerInfo.VibrationEnabled = enabled;

        // A single vibration plays only when vibration is being turned on.
        if (enabled)
            Handheld.Vibrate();
    }
    public void RateSelected()
    {
        Application.OpenURL(SettingManager.ANDROID_STORE_URL);
    }
    public void UpdateScoreUI()
    {
        var currentScore = string.Format("{0}", PlayerInfo.CurrentScore);

        score_uiText.text = gameOverScore_uiText.text = currentScore;
        socre_landing_uiText.text = string.Format("{0}", PlayerInfo.BestScore);
        gameOverScore_uiText.text = currentScore;
    }

    public void PlayAnimation(string name, bool state)
    {
        // Sets the named bool parameter on the Animator, which must exist in its controller.
        _animator.SetBool(name, state);
    }

    public void OpenTwitterPage(string handle)
    {
        // The handle is inserted as the path of the Twitter URL.
        Application.OpenURL(string.Format("https://www.twitter.com/{0}", handle));
    }

    public void SavePlayerInfo()
    {
        PlayerInfo.Save();
    }
}
