using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The scripts keep static state, so one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scene as example/ builds it, each time with a settings folder of its own, and plays
/// it as a player would.
/// </summary>
static class Game
{
    public static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "scene-tests", Guid.NewGuid().ToString("N"));
    }

    public static GameScene Load(Action<GameScene> beforeActivate = null, string folder = null)
    {
        GameScene scene = GameScene.Load(folder ?? NewFolder(), 1, beforeActivate);
        scene.Run(0.1f);
        return scene;
    }

    /// <summary>
    /// Presses Play and taps through the tutorial; the spawners are stopped, so only the circles a
    /// test releases take part.
    /// </summary>
    public static GameScene Round(Action<GameScene> beforeActivate = null)
    {
        GameScene scene = Load(beforeActivate);
        GameScene.Click(scene.playButton);
        scene.TapThroughTutorial();
        SpawnerManager.Instance.EndAll();
        return scene;
    }

    /// <summary>
    /// Releases a circle of that colour at (x, y), as a spawner does.
    /// </summary>
    public static Circle Spawn(Circle.CircleColor color, float x, float y)
    {
        Circle circle = CircleManager.Instance.SpawnCircle((int)color);
        CircleManager.CirclesInScene.Add(circle);
        circle.transform.position = new Vector3(x, y, 0f);
        return circle;
    }

    /// <summary>
    /// Releases a circle and steps until it settles or the game pauses.
    /// </summary>
    public static Circle Release(Circle.CircleColor color, float x, float y)
    {
        Circle circle = Spawn(color, x, y);
        for (int i = 0; i < 400 && circle != null && circle.IsDynamic && !PlayerInfo.IsPaused; i++)
        {
            Engine.Step(GameScene.FrameTime);
        }
        return circle;
    }

    public static List<string> Logs(Action action)
    {
        var logs = new List<string>();
        Application.LogCallback callback = (message, trace, type) => logs.Add(message);
        Application.logMessageReceived += callback;
        try { action(); }
        finally { Application.logMessageReceived -= callback; }
        return logs;
    }

    /// <summary>
    /// The z angle in degrees, from -180 to 180.
    /// </summary>
    public static float Angle(Transform transform)
    {
        float z = transform.rotation.eulerAngles.z;
        return z > 180f ? z - 360f : z;
    }
}
