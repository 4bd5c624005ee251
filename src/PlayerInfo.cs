/*
 * Holds the player's state as static properties. Session values include score, pause state and
 * game state. Persistent settings are read by Load from ObscuredPrefs, the anti-cheat toolkit's
 * encrypted replacement for PlayerPrefs, and written back by Save. Until Load runs, the settings
 * keep their default values. ClearAllData deletes the stored preferences but leaves the values in
 * memory as they are, so a later Save writes them back.
 */
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class PlayerInfo {
    /// <summary>
    /// Storage keys; renaming one leaves the old stored value behind, and Load then falls back to
    /// its default.
    /// </summary>
    const string KEY_BESTSCORE = "FUSEBALLS_BESTSCORE";
    const string KEY_LANGUAGE = "FUSEBALLS_LANGUAGE";
    const string KEY_TOTALPLAYS = "FUSEBALLS_TOTALROUNDS";
    const string KEY_MUSICSTATE = "FUSEBALLS_MUSICSTATE";
    const string KEY_SFXSTATE = "FUSEBALLS_SFXSTATE";
    const string KEY_VIBRATIONSTATE = "FUSEBALLS_VIBRATIONSTATE";
    const string KEY_INVERTED_CONTROL = "FUSEBALLS_INVERTEDCONTROL";
    const string KEY_TOUCH_STYLE = "FUSEBALLS_TOUCHSTYLE";
    const string KEY_TUTORIAL_REVIEWED = "FUSEBALLS_TUTORIALREVIEWED";
    const string KEY_NOADS = "FUSEBALLS_NOADS";

    /// <summary>
    /// The session values below are not written by Save or read by Load.
    /// </summary>
    public static ObscuredBool HasCompletedSecondChance { get; set; }
    public static ObscuredInt BallsReleased { get; set; }
    public static ObscuredInt CurrentScore { get; set; }
    public static ObscuredInt PowerupPoints { get; set; }
    public static ObscuredBool IsPaused { get; set; }
    public static GameState GameState { get; set; }

    public static ObscuredInt BestScore { get; set; }
    public static ObscuredInt TotalPlays { get; set; }
    public static ObscuredBool MusicEnabled { get; set; }
    public static ObscuredBool SfxEnabled { get; set; }
    public static ObscuredBool VibrationEnabled { get; set; }
    public static ObscuredBool InvertControls { get; set; }
    public static ObscuredBool TutorialReviewed { get; set; }
    public static ObscuredBool ContainsAds { get; set; }
    public static ControlManager.TouchControlStyle TouchStyle {get; set; }
    public static SystemLanguage Langauge {get; set; }


    public static void Load()
    {
        BestScore = ObscuredPrefs.GetInt(KEY_BESTSCORE, 0);
        TotalPlays = ObscuredPrefs.GetInt(KEY_TOTALPLAYS, 0);
        MusicEnabled = ObscuredPrefs.GetBool(KEY_MUSICSTATE, true);
        SfxEnabled = ObscuredPrefs.GetBool(KEY_SFXSTATE, true);
        VibrationEnabled = ObscuredPrefs.GetBool(KEY_VIBRATIONSTATE, true);
        TutorialReviewed = ObscuredPrefs.GetBool(KEY_TUTORIAL_REVIEWED, false);
        InvertControls = ObscuredPrefs.GetBool(KEY_INVERTED_CONTROL, false);
        // ContainsAds is stored under the no-ads key and defaults to true, so ads stay on until
        // false has been saved.
        ContainsAds = ObscuredPrefs.GetBool(KEY_NOADS, true);
        // Enums are stored as their integer values and cast back here.
        Langauge = (SystemLanguage)ObscuredPrefs.GetInt(KEY_LANGUAGE, (int)SystemLanguage.English);

        TouchStyle = (ControlManager.TouchControlStyle)ObscuredPrefs.GetInt(KEY_TOUCH_STYLE, (int)ControlManager.TouchControlStyle.Default);
        
        Debug.Log("Loaded Settings");
    } 

    public static void Save()
    {
        ObscuredPrefs.SetInt(KEY_BESTSCORE, BestScore);
        ObscuredPrefs.SetInt(KEY_TOTALPLAYS, TotalPlays);
        ObscuredPrefs.SetBool(KEY_MUSICSTATE, MusicEnabled);
        ObscuredPrefs.SetBool(KEY_SFXSTATE, SfxEnabled);
        ObscuredPrefs.SetBool(KEY_VIBRATIONSTATE, VibrationEnabled);
        ObscuredPrefs.SetBool(KEY_TUTORIAL_REVIEWED, TutorialReviewed);
        ObscuredPrefs.SetBool(KEY_INVERTED_CONTROL, InvertControls);
        ObscuredPrefs.SetBool(KEY_NOADS, ContainsAds);
        ObscuredPrefs.SetInt(KEY_LANGUAGE, (int)Langauge);

        ObscuredPrefs.SetInt(KEY_TOUCH_STYLE, (int)TouchStyle);
        // Flushes the written values to storage.
        ObscuredPrefs.Save();
        
        Debug.Log("Saved Settings");
    }

    public static void ClearAllData()
    {
        ObscuredPrefs.DeleteAll();
        ObscuredPrefs.Save();
    }

}
