/*
 * Exercises the game's screens end to end through a scene returned by Game.Load: saved player
 * settings, option switches, localized labels, modal queueing, pane timing, sound, the arc mesh,
 * orbit motion and the object pool. Each test loads a fresh scene and drives it through its public
 * methods or the shared static PlayerInfo and UIPaneManager. It then checks component state such
 * as text, active flags and alpha. Time only moves when a test calls scene.Run, so delayed and
 * fading effects are measured by stepping the clock in chunks. Persistence is observed by loading
 * again from the same folder.
 */
using System.Collections.Generic;
using System.Linq;
using PrinoDex.Localization;
using PrinoDex.Panes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void SettingsAreSavedReadBackAndAppliedByTheNextSceneUntilCleared()
    {
        // A new folder keeps settings saved by other tests out of this one; the first Load only
        // prepares PlayerInfo so the values below can be saved there.
        string folder = Game.NewFolder();
        Game.Load(folder: folder);
        PlayerInfo.BestScore = 42;
        PlayerInfo.TotalPlays = 3;
        PlayerInfo.MusicEnabled = false;
        PlayerInfo.VibrationEnabled = false;
        PlayerInfo.TutorialReviewed = true;
        PlayerInfo.InvertControls = true;
        PlayerInfo.ContainsAds = false;
        PlayerInfo.Langauge = SystemLanguage.Spanish;
        PlayerInfo.TouchStyle = ControlManager.TouchControlStyle.Split;
        PlayerInfo.Save();

        // Loading again from the same folder must read the saved values back.
        GameScene next = Game.Load(folder: folder);
        // SfxEnabled is never assigned above, so its expected true is its untouched value; every
        // other entry mirrors an assignment in the same order as the properties listed below.
        Assert.Equal(new object[] { 42, 3, false, true, false, true, true, false, SystemLanguage.Spanish, ControlManager.TouchControlStyle.Split },
            new object[] { (int)PlayerInfo.BestScore, (int)PlayerInfo.TotalPlays, (bool)PlayerInfo.MusicEnabled, (bool)PlayerInfo.SfxEnabled,
                (bool)PlayerInfo.VibrationEnabled, (bool)PlayerInfo.TutorialReviewed, (bool)PlayerInfo.InvertControls, (bool)PlayerInfo.ContainsAds,
                PlayerInfo.Langauge, PlayerInfo.TouchStyle });
        // The reloaded scene applies the settings as well as storing them: music off mutes the
        // music source, and ContainsAds false turns ads off and hides the button that sells their
        // removal.
        Assert.True(next.sound.musicSource.mute);
        Assert.False(next.ads.AdsEnabled);
        Assert.False(next.noAdsButton.gameObject.activeSelf);

        // After clearing, a reload from the same folder falls back to defaults: a score of zero,
        // music on, ads on and English.
        PlayerInfo.ClearAllData();
        Game.Load(folder: folder);
        Assert.Equal(0, (int)PlayerInfo.BestScore);
        Assert.True(PlayerInfo.MusicEnabled && PlayerInfo.ContainsAds);
        Assert.Equal(SystemLanguage.English, PlayerInfo.Langauge);
    }

    [Fact]
    public void OptionSwitchesMuteVibrateOnceAndShowTheirState()
    {
        GameScene scene = Game.Load();
        UserInterfaceManager ui = scene.userInterface;
        ui.SetMusicEnableState(false);
        ui.SetSfxEnableState(false);
        Assert.True(scene.sound.musicSource.mute && scene.sound.effectSource.mute);
        // Game.Logs collects what is logged while the action runs; across turning vibration off
        // and back on, exactly one "Vibrate" entry appears.
        List<string> logs = Game.Logs(() =>
        {
            ui.SetVibrateEnableState(false);
            ui.SetVibrateEnableState(true);
        });
        Assert.Equal(new[] { "Vibrate" }, logs);

        ui.PlayAnimation("options", true);
        Assert.True(ui.GetComponent<Animator>().GetBool("options"));
        // UpdateState redraws the option toggles from the current settings: music is off, so only
        // its off button shows, while vibration, turned back on above, shows its on button.
        scene.options.UpdateState();
        Assert.False(scene.options.muteButtons.onButton.activeSelf);
        Assert.True(scene.options.muteButtons.offButton.activeSelf);
        Assert.True(scene.options.vibrateButtons.onButton.activeSelf);
        Assert.True(scene.options.ctrlTypeButtons.onButton.activeSelf);

        // SavePlayerInfo writes to Application.persistentDataPath, so reloading from that folder
        // shows the switched-off music was stored.
        ui.SavePlayerInfo();
        Game.Load(folder: Application.persistentDataPath);
        Assert.False(PlayerInfo.MusicEnabled);
    }

    [Fact]
    public void LabelsAndTheIconFollowTheChosenLanguage()
    {
        GameScene scene = Game.Load();
        Text label = scene.playButton.GetComponentInChildren<Text>();
        Image icon = Object.FindObjectOfType<LocalizedIcon>().GetComponent<Image>();
        Assert.Equal("Play", label.text);
        Assert.Equal("EnglishFlag", icon.sprite.name);

        // Switching to a language that has a pack updates both the label and the LocalizedIcon
        // sprite at once.
        scene.localization.SetLangauge("spanish");
        Assert.Equal("Jugar", label.text);
        Assert.Equal("SpanishFlag", icon.sprite.name);
        // "french" has no pack here, so the stored language stays Spanish and the label keeps its
        // Spanish text.
        scene.localization.SetLangauge("french");
        Assert.Equal(SystemLanguage.Spanish, PlayerInfo.Langauge);
        Assert.Equal("Jugar", label.text);
    }

    [Fact]
    public void TheDeviceLanguageIsTakenAtStartWhenItHasAPack()
    {
        // The device language is set before loading so startup picks it up; the finally block puts
        // English back so later tests start from the usual value.
        Application.systemLanguage = SystemLanguage.Spanish;
        try
        {
            GameScene scene = Game.Load();
            Assert.Equal("Jugar", scene.playButton.GetComponentInChildren<Text>().text);

            // With no pack for the device or the saved language, the selected one stays.
            Application.systemLanguage = SystemLanguage.French;
            PlayerInfo.Langauge = SystemLanguage.French;
            PlayerInfo.Save();
            // The device and saved languages are both French, which has no pack, so the selected
            // language, forced to Spanish through the load callback, is kept and lookups still
            // return Spanish text.
            Game.Load(s => GameScene.Set(s.localization, "selectedLanguage", SystemLanguage.Spanish), Application.persistentDataPath);
            Assert.Equal("Jugar", Localization.GetText("menu.play"));
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
        }
    }

    /// <summary>
    /// Each row traces one lookup: "score" has no prefix and is found by searching every subpack;
    /// "nope.play" names an unknown subpack; "menu.nope" names a known subpack but an unknown key;
    /// bare "nope" matches no subpack and reports both errors.
    /// </summary>
    [Theory]
    [InlineData("score", "Score")]
    [InlineData("nope.play", "[!SubKey Error]")]
    [InlineData("menu.nope", "[!Key Error]")]
    [InlineData("nope", "[!Key Error (!SubKey)]")]
    public void LocalizedTextSearchesEverySubpackForABareKeyAndShowsItsErrors(string key, string expected)
    {
        GameScene scene = Game.Load();
        LocalizedText label = scene.playButton.GetComponentInChildren<LocalizedText>();
        label.key = key;
        // OnLanguageChanged re-reads the key, so the new key takes effect without a language
        // switch.
        label.OnLanguageChanged();
        Assert.Equal(expected, label.GetComponent<Text>().text);
    }

    [Fact]
    public void AModalWaitsBehindTheOneShowingUntilItIsHidden()
    {
        GameScene scene = Game.Load();
        ModalUI modal = scene.modal;
        bool pressed = false;
        // The first modal has no exit button and one labelled button whose callback sets pressed.
        modal.Show("First", "one", false, new ModalUI.ModalButton("OK", () => pressed = true));
        // A Show made while another modal is visible waits instead of replacing it, so the first
        // modal's title, exit state and button stay on screen.
        modal.Show("Second", "two", true);
        Assert.Equal("First", modal.titleTxt.text);
        Assert.False(modal.exitButton.activeSelf);
        ModalButtonElement button = modal.buttonContainer.GetComponentInChildren<ModalButtonElement>();
        Assert.Equal("OK", button.label.text);
        GameScene.Click(button.button);
        Assert.True(pressed);

        // Hiding reveals the waiting modal with its own settings: its exit button is on, and the
        // button container is hidden because it was given no buttons. The second Hide has nothing
        // left to reveal and closes the pane.
        modal.Hide();
        Assert.Equal("Second", modal.titleTxt.text);
        Assert.True(modal.exitButton.activeSelf);
        Assert.False(modal.buttonContainer.gameObject.activeSelf);
        modal.Hide();
        Assert.False(modal.uiPane.IsShowing);
    }

    [Fact]
    public void PanesShowAfterTheirDelayAndFadeUnlessFast()
    {
        GameScene scene = Game.Load();
        CanvasGroup group = scene.pausePane.GetComponent<CanvasGroup>();
        // With a 0.5 s delay, the pane is not showing at 0.4 s but is at 0.6 s, with alpha partway
        // through its fade; by 0.9 s the fade has reached 1.
        UIPaneManager.Show("pause", 0.5f);
        scene.Run(0.4f);
        Assert.False(scene.pausePane.IsShowing);
        scene.Run(0.2f);
        Assert.True(scene.pausePane.IsShowing);
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        scene.Run(0.3f);
        Assert.Equal(1f, group.alpha);

        // Hide clears IsShowing at once while alpha fades to 0 over the next 0.3 s; ShowFast and
        // HideFast set alpha with no fade.
        UIPaneManager.Hide("pause");
        Assert.False(scene.pausePane.IsShowing);
        scene.Run(0.3f);
        Assert.Equal(0f, group.alpha);
        scene.pausePane.ShowFast();
        Assert.Equal(1f, group.alpha);
        scene.pausePane.HideFast();
        Assert.Equal(0f, group.alpha);

        // A later Hide cancels a delayed Show that has not happened yet.
        UIPaneManager.Show("pause", 0.5f);
        UIPaneManager.Hide("pause");
        scene.Run(0.6f);
        Assert.False(scene.pausePane.IsShowing);
    }

    [Fact]
    public void MusicChangesOnlyWithTheTrackAndEffectsPlayOnce()
    {
        GameScene scene = Game.Load();
        AudioSource music = scene.sound.musicSource;
        // The scene starts on track2, looping and playing. After Stop, asking for the track that
        // is already set does not restart it, whereas a different track swaps the clip and plays
        // it.
        Assert.Equal("track2", music.clip.name);
        Assert.True(music.loop && music.isPlaying);
        music.Stop();
        scene.sound.SetMusicTrack("track2");
        Assert.False(music.isPlaying);
        scene.sound.SetMusicTrack("track1");
        Assert.Equal("track1", music.clip.name);
        Assert.True(music.isPlaying);

        // PlayEffect plays the named clip once, as a one-shot on the effect source.
        scene.sound.PlayEffect("explode");
        Assert.Equal(new[] { "explode" }, scene.sound.effectSource.OneShots.Select(c => c.name));
    }

    [Fact]
    public void TheArcRingIsBuiltAtThePlayAreaRadius()
    {
        GameScene scene = Game.Load();
        Mesh mesh = scene.arc.GetComponent<MeshFilter>().mesh;
        Assert.NotEmpty(mesh.triangles);
        // Every vertex lies at playAreaSize from the mesh origin, compared to one decimal place.
        Assert.All(mesh.vertices, v => Assert.Equal(scene.level.playAreaSize, v.magnitude, 1));
    }

    [Fact]
    public void AnOrbitCirclesItsCentre()
    {
        GameScene scene = Game.Load();
        Vector3 before = scene.orbit.transform.position;
        // After one second, the object is still offset away from center (to three decimals). The z
        // angle between its start and end positions equals speed, so speed reads as degrees per
        // second.
        scene.Run(1f);
        Vector3 after = scene.orbit.transform.position;
        Assert.Equal(scene.orbit.offset, (after - scene.orbit.center).magnitude, 3);
        Assert.Equal(scene.orbit.speed, Quaternion.FromToRotation(before, after).eulerAngles.z, 1);
    }

    [Fact]
    public void AnObjectPoolHandsBackWhatWasReturnedBeforeMakingNewOnes()
    {
        GameScene scene = Game.Load();
        var pool = new ObjectPool { prefab = scene.circles.pivotIndicator };
        // Return deactivates the object and keeps it for reuse; Get hands it back reactivated, and
        // once the pool is empty the next Get makes a new instance from the prefab.
        GameObject first = pool.Get();
        pool.Return(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.Get());
        Assert.True(first.activeSelf);
        Assert.NotSame(first, pool.Get());
    }
}
