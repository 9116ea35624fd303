using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The program's start, from the boot scene through the frame call, against the server stand-in.</summary>
public class StartupTests : IDisposable
{
    readonly GameServer.Server server;
    readonly string root;

    public StartupTests()
    {
        server = new GameServer.Server(GameServer.Server.DefaultDataDir, 0);
        server.Start();
        root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        CopyResources(Path.Combine(AppContext.BaseDirectory, "Resources"), Path.Combine(root, "Resources"));
        EngineHost.Reset();
        EngineHost.resourcesPath = Path.Combine(root, "Resources");
        EngineHost.persistentDataPath = Path.Combine(root, "data");
        Directory.CreateDirectory(EngineHost.persistentDataPath);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        server.Stop();
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    /// <summary>The shipped Resources, with the environment config pointed at this test's server port.</summary>
    void CopyResources(string from, string to)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllText(target, File.ReadAllText(file).Replace("127.0.0.1:8787", "127.0.0.1:" + server.Port));
        }
    }

    static bool RunUntil(Func<bool> done, double seconds = 30)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            EngineHost.Frame(0.05f);
            if (done()) return true;
            Thread.Sleep(2);
        }
        return false;
    }

    static bool Shows<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType(typeof(T)) != null;
    }

    static void Boot(string device)
    {
        EngineHost.deviceUniqueIdentifier = device;
        Host.Program.BootScene();
        Assert.True(RunUntil(Shows<TitlePanel>), "the title panel shows");
        Host.Commands.Run("send TitlePanel OnFinishedLogoFlow");
    }

    [Fact]
    public void SeededDeviceReachesTheMainMenu()
    {
        Boot("device-0001");
        Assert.True(RunUntil(() => ApplicationSession.Instance != null && ApplicationSession.Instance.activeUser != null), "initial data arrives");
        Host.Commands.Run("send TitlePanel OnFinishedFadeOut");
        Assert.True(RunUntil(Shows<MenuPanel>), "the main menu shows");

        var user = ApplicationSession.Instance.activeUser;
        Assert.Equal("Harbor Hawks", user.team.name);
        Assert.Equal(25000, user.balance.basic);
        Assert.Equal(150, user.balance.premium);
        Assert.Equal("user-0001", PlayerPrefs.GetString("user.id"));
    }

    [Fact]
    public void RefusedDeviceGoesToTheFirstTimeFlow()
    {
        Boot("device-unknown");
        Assert.True(RunUntil(Shows<GameIntroCommand>), "the first-time flow starts");
        Assert.False(PlayerPrefs.HasKey("user.id"));
        Assert.False(Shows<MenuPanel>());
    }
}
