// What every test starts from: a clean prefs folder, then a scene built by the host's table.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game
{
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    static Game()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Dir);
        // A scene opened straight from a test holds what the main menu leaves to every later scene.
        Engine.SceneBuilder = name =>
        {
            if (name != "mainMenu" && !UnityEngine.Object.FindObjectOfType<MusicController>())
            {
                UnityEngine.Object.Instantiate(Scenes.CameraPrefab());
                UnityEngine.Object.Instantiate(Scenes.Prefab("AD_MANAGER", typeof(AdManager)));
            }
            Scenes.Build(name);
        };
    }

    protected Host host;

    // Fresh prefs and saves; prefs is set before the scene starts, as a player's earlier runs would have left it.
    protected Host Start(string scene, params (string key, int value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
        foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
        UnityEngine.Random.InitState(0);
        host = new Host(scene);
        return host;
    }

    // Carries out a player's commands; a refused press or an error fails the test.
    protected void Do(params string[] lines) { foreach (var l in lines) Assert.DoesNotMatch("error|exception|hidden|greyed|no control", host.Do(l)); }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
