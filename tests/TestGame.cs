using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game server stand-in on a free port with a copy of the shipped Resources pointed at it, and a data folder.
/// The game's static set-up runs once per process, so one test boots it in-process; the others run the host program.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly GameServer.Server server;

    public TestGame(string serverData = null)
    {
        server = new GameServer.Server(serverData ?? GameServer.Server.DefaultDataDir, 0);
        server.Start();
        Copy(Path.Combine(AppContext.BaseDirectory, "Resources"), Resources, "127.0.0.1:8787", "127.0.0.1:" + server.Port);
        Directory.CreateDirectory(Data);
    }

    public string Resources { get { return Path.Combine(root, "Resources"); } }
    public string Data { get { return Path.Combine(root, "data"); } }

    public void Dispose()
    {
        server.Stop();
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    public static void Copy(string from, string to, string oldText, string newText)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllText(target, File.ReadAllText(file).Replace(oldText, newText));
        }
    }

    /// <summary>Runs frames of the in-process game (as the host's loop does) until done, on a fixed frame time.</summary>
    public static bool RunUntil(Func<bool> done, double seconds = 60, float frame = 0.02f)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            global::Host.Commands.BeforeFrame();
            EngineHost.Frame(frame);
            if (done()) return true;
            Thread.Sleep(1);
        }
        return false;
    }

    public static T Shown<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    public HostSession Host(string device, params string[] options) { return new HostSession(device, Data, Resources, options); }

    /// <summary>A team registered on the server for a device, as the first-time flow registers one (without an email).</summary>
    public void Register(string device, string teamName)
    {
        string reply = server.Api.Handle("register", "{\"did\":\"" + device + "\",\"teamName\":\"" + teamName
            + "\",\"teamLocation\":\"Riverside\",\"logoSku\":\"logo.anchors\",\"startingMLBPlayer\":\"mlb.1\"}");
        Assert.Contains("\"status\":\"ok\"", reply);
    }

    /// <summary>A server call made as the device's own session.</summary>
    public JObject Call(string device, string method, string args = "")
    {
        string uid = (string)JObject.Parse(server.Api.Handle("authenticateDevice", "{\"did\":\"" + device + "\"}"))["result"]["uid"];
        string sid = (string)JObject.Parse(server.Api.Handle("getSession", "{\"uid\":\"" + uid + "\",\"did\":\"" + device + "\"}"))["result"]["sid"];
        return JObject.Parse(server.Api.Handle(method, "{\"sid\":\"" + sid + "\"" + args + "}"));
    }
}

/// <summary>The host program driven as a player drives it: commands in, what it prints out.</summary>
public sealed class HostSession : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    int seen;

    public HostSession(string device, string data, string resources, params string[] options)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--device", device, "--data", data, "--resources", resources })
            start.ArgumentList.Add(arg);
        foreach (var option in options) start.ArgumentList.Add(option);
        process = Process.Start(start);
        process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
    }

    public string Output { get { lock (output) return output.ToString(); } }

    public void Send(string command) { process.StandardInput.WriteLine(command); }

    /// <summary>Sends the commands, then looks at the screen until what follows the last match shows the text; returns that part.</summary>
    public string Until(string text, params string[] commands)
    {
        foreach (var command in commands) Send(command);
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 60)
        {
            string all = Output;
            int at = all.IndexOf(text, seen, StringComparison.Ordinal);
            if (at >= 0)
            {
                string part = all.Substring(seen, at + text.Length - seen);
                seen = at + text.Length;
                return part;
            }
            Send("screen");
            Thread.Sleep(250);
        }
        throw new Xunit.Sdk.XunitException("never shown: " + text + "\n" + Output.Substring(seen));
    }

    /// <summary>What the screen shows now (the host's answer to an unknown command ends it).</summary>
    public string Screen()
    {
        int from = Output.Length;
        Send("screen");
        Send("?");
        var clock = Stopwatch.StartNew();
        int end;
        while ((end = Output.IndexOf("commands: ", from, StringComparison.Ordinal)) < 0 && clock.Elapsed.TotalSeconds < 30) Thread.Sleep(50);
        return Output.Substring(from, Math.Max(0, end - from));
    }

    /// <summary>The title's logo animation and fade-out end by animation events and inspector hooks: sent here.</summary>
    public void PassTitle()
    {
        Until("panel TitlePanel");
        Send("send TitlePanel OnFinishedLogoFlow");
        Send("send TitlePanel OnFinishedFadeOut");
    }

    /// <summary>From the title to the seeded team's menu with its buttons enabled, past the store hint.</summary>
    public void ToMenu()
    {
        PassTitle();
        Until("button storeFTE/fteStoreCloseButton");
        Send("click fteStoreCloseButton");
        Until("button settingsButton\n");
    }

    /// <summary>
    /// Clicks a button that shows before it listens (its panel's tweens run first) until what follows the click shows.
    /// </summary>
    public string ClickUntil(string name, string text)
    {
        int from = Output.Length;
        for (int i = 0; i < 40 && Output.IndexOf(text, from, StringComparison.Ordinal) < 0; i++)
        {
            Send("click " + name);
            Send("screen");
            Thread.Sleep(1000);
        }
        return Until(text);
    }

    public void Dispose()
    {
        if (!process.HasExited) Send("quit");
        if (!process.WaitForExit(10000)) process.Kill();
        process.Dispose();
    }
}
