using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads the game's scene, presses Play, taps through the tutorial, then turns the pivot
/// with a finger drag until the game is over or ten simulated minutes pass.
/// </summary>
public static class Program
{
    private const float TimeLimit = 600f;

    public static int Main(string[] args)
    {
        // --data names the settings folder, so a second run reads what the first one saved.
        string dataFolder = Path.GetFullPath(args.Length > 1 && args[0] == "--data" ? args[1] : "save");
        GameScene scene = GameScene.Load(dataFolder);
        scene.Run(1f);

        GameScene.Click(scene.playButton);
        bool tutorialShown = scene.tutorial.panes[1].IsShowing;
        scene.TapThroughTutorial();

        var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        float angle = 0f;
        Input.SetTouches(new Touch { position = center + new Vector2(400f, 0f), phase = TouchPhase.Began });
        for (float time = 0f; time < TimeLimit && !scene.gameOverPane.IsShowing; time += GameScene.FrameTime)
        {
            if (scene.popupModalPane.IsShowing)
            {
                GameScene.Click(scene.avoidButton);
            }

            // Sweeps the finger round the centre of the screen, changing direction every three seconds.
            angle += (time % 6f < 3f ? 2f : -2f) * Mathf.PI / 180f;
            Input.SetTouches(new Touch { position = center + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 400f, phase = TouchPhase.Moved });
            Engine.Step(GameScene.FrameTime);
        }
        Input.SetTouches();

        Console.WriteLine();
        Console.WriteLine("Tutorial shown: " + (tutorialShown ? "yes" : "no"));
        Console.WriteLine("Game over: " + (scene.gameOverPane.IsShowing ? "yes" : "no (time limit)"));
        Console.WriteLine("Score: " + scene.userInterface.gameOverScore_uiText.text);
        Console.WriteLine("Best score: " + scene.userInterface.socre_landing_uiText.text);
        Console.WriteLine("Balls released: " + PlayerInfo.BallsReleased);
        Console.WriteLine("Plays: " + PlayerInfo.TotalPlays);
        Console.WriteLine("Settings: " + dataFolder);

        Application.Quit();
        Engine.Step(GameScene.FrameTime);
        return 0;
    }
}
