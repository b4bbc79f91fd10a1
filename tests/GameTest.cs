using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine: no objects, a new save folder, a seeded Random and a new DataStore.
/// </summary>
public abstract class GameTest : IDisposable
{
    static bool registered;
    protected readonly List<string> Printed = new List<string>();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineLoop.WriteToConsole = false;
        Application.persistentDataPath = DataPath;
        DataStore.instance.UnInitialize();
        EngineLoop.Reset();
        StencilMaskGenerator.ResetStencilMasks();
        AudioListener.pause = false;
        UnityWebRequest.HostOverride = null;
        UnityEngine.Random.InitState(7);
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        EngineLoop.Printed += Printed.Add;
    }

    public virtual void Dispose()
    {
        EngineLoop.Printed -= Printed.Add;
        DataStore.instance.UnInitialize();
        EngineLoop.Reset();
    }

    /// <summary>Starts the game as the player does: Boot, then the home scene.</summary>
    protected void Boot()
    {
        EngineLoop.LoadSceneNow("Boot");
        Run(0.1f);
        Assert.Equal(Scenes.Home, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    protected static void Run(float seconds)
    {
        EngineLoop.Run(seconds);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
