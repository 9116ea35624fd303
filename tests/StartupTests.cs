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
    GameServer.Server server;
    readonly string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public StartupTests()
    {
        EngineHost.Reset();
        EngineHost.resourcesPath = Path.Combine(root, "Resources");
        EngineHost.persistentDataPath = Path.Combine(root, "data");
        Directory.CreateDirectory(EngineHost.persistentDataPath);
    }

    /// <summary>Starts the server stand-in on a free port and points a copy of the shipped Resources at it.</summary>
    void StartServer(string dataDir)
    {
        server = new GameServer.Server(dataDir, 0);
        server.Start();
        CopyFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), EngineHost.resourcesPath, "127.0.0.1:8787", "127.0.0.1:" + server.Port);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (server != null) server.Stop();
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    static void CopyFiles(string from, string to, string oldText, string newText)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllText(target, File.ReadAllText(file).Replace(oldText, newText));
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
        var exceptions = new System.Collections.Generic.List<string>();
        Application.LogCallback collect = (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(condition); };
        Application.logMessageReceived += collect;
        StartServer(GameServer.Server.DefaultDataDir);
        Boot("device-0001");
        Assert.True(RunUntil(() => ApplicationSession.Instance != null && ApplicationSession.Instance.activeUser != null), "initial data arrives");
        Host.Commands.Run("send TitlePanel OnFinishedFadeOut");
        Assert.True(RunUntil(Shows<MenuPanel>), "the main menu shows");

        var user = ApplicationSession.Instance.activeUser;
        Assert.Equal("Harbor Hawks", user.team.name);
        Assert.Equal(25000, user.balance.basic);
        Assert.Equal(150, user.balance.premium);
        Assert.Equal("user-0001", PlayerPrefs.GetString("user.id"));
        Application.logMessageReceived -= collect;
        Assert.Empty(exceptions);
    }

    /// <summary>
    /// The game starts once per process (its static set-up runs once), so the other starts run the host program
    /// itself, driven through its commands the way the README's sample session is. Returns what it printed.
    /// </summary>
    string RunHost(string device, string until)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--device", device,
            "--data", EngineHost.persistentDataPath, "--resources", EngineHost.resourcesPath })
            start.ArgumentList.Add(arg);
        var output = new System.Text.StringBuilder();
        using (var host = Process.Start(start))
        {
            host.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            host.BeginOutputReadLine();
            Func<string, bool> shown = text => { lock (output) return output.ToString().Contains(text); };
            var clock = Stopwatch.StartNew();
            while (!shown(until) && clock.Elapsed.TotalSeconds < 60)
            {
                host.StandardInput.WriteLine(shown("panel TitlePanel") ? "send TitlePanel OnFinishedLogoFlow" : "screen");
                if (shown("sent OnFinishedLogoFlow")) host.StandardInput.WriteLine("send TitlePanel OnFinishedFadeOut");
                host.StandardInput.WriteLine("screen");
                Thread.Sleep(300);
            }
            host.StandardInput.WriteLine("quit");
            Assert.True(host.WaitForExit(10000));
        }
        return output.ToString();
    }

    [Fact]
    public void RefusedDeviceGoesToTheFirstTimeFlow()
    {
        StartServer(GameServer.Server.DefaultDataDir);
        var log = RunHost("device-unknown", "panel FTEBattingIntroPanel");
        Assert.Contains("panel FTEBattingIntroPanel", log);
        Assert.DoesNotContain("panel MenuPanel", log);
    }

    [Fact]
    public void AMandatoryUpdateHoldsTheStartAtTheUpdatePanel()
    {
        var media = Path.Combine(root, "server");
        CopyFiles(GameServer.Server.DefaultDataDir, media, "updateType=\"None\"", "updateType=\"Mandatory\"");
        StartServer(media);
        var log = RunHost("device-0001", "panel UpdateAppPanel");
        Assert.Contains("panel UpdateAppPanel", log);
        Assert.DoesNotContain("panel MenuPanel", log);
    }
}
