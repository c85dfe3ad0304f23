// Base of the tests: each starts from an empty world, as Unity's static world is shared, and keeps
// progress in a folder of its own. Scene content is built with the stand-in's host calls and the
// example's scene builders.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        UnityHost.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    protected static GameProgress Progress { get { return SingletonMonoBehaviour<GameProgressManager>.Instance.progress; } }

    // Loads a level of the example as the loading scene would, and lets it start.
    protected static void LoadLevel(Level level)
    {
        Scenes.Register();
        UnityHost.LoadFirstScene(level == Level.GasStation ? Constants.GasStationLevelPath : Constants.AlternativeLevelPath);
        UnityHost.Frame();
    }

    // The alternate level (first room x < 0, second x > 0, the player at (-5, 0, 0)) with extra
    // content built into its scene, as the scene file would hold it.
    protected static void LoadLevelWith(Action extra)
    {
        Scenes.Register();
        UnityHost.RegisterScene(Constants.AlternativeLevelPath, () => { Scenes.BuildLevel(Level.AlternateReality); extra(); });
        UnityHost.LoadFirstScene(Constants.AlternativeLevelPath);
        UnityHost.Frame();
    }

    protected static Player ThePlayer { get { return UnityEngine.Object.FindObjectOfType<Player>(); } }

    // A left click where the world point shows on the main camera.
    protected static void ClickAt(Vector3 world)
    {
        UnityHost.Click(Camera.main.WorldToScreenPoint(world));
        UnityHost.Frame();
    }
}
