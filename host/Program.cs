// Stand-in for the Unity player: sets up the boot scene, runs frames on real time and reads commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        static string scene = "Boot";

        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") EngineHost.persistentDataPath = args[i + 1];
                else if (args[i] == "--device") EngineHost.deviceUniqueIdentifier = args[i + 1];
                else if (args[i] == "--resources") EngineHost.resourcesPath = args[i + 1];
                else if (args[i] == "--deeplink") TORRIFENDeepLink.startDeepLink = args[i + 1];
                else if (args[i] == "--scene") scene = args[i + 1];
            }
            System.IO.Directory.CreateDirectory(EngineHost.persistentDataPath);
            if (scene == "OutcomeTest") OutcomeTestScene();
            else BootScene();

            var commands = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.Add("quit");
            }) { IsBackground = true };
            reader.Start();

            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!EngineHost.quitRequested)
            {
                string command;
                while (commands.TryTake(out command))
                {
                    if (command.Trim() == "quit") { EngineHost.Quit(); return 0; }
                    Console.WriteLine(Commands.Run(command));
                }
                Commands.BeforeFrame();
                double now = clock.Elapsed.TotalSeconds;
                EngineHost.Frame((float)(now - last));
                last = now;
                Thread.Sleep(15);
            }
            return 0;
        }

        /// <summary>
        /// The boot scene: a root "Globals" kept across loads with the scene-placed image loader and palette,
        /// the UI camera, the log console, and an object carrying Bootstrap.
        /// </summary>
        public static void BootScene()
        {
            SceneObjects();
            new GameObject("Bootstrap").AddComponent<Bootstrap>();
        }

        /// <summary>The outcome test's scene: the same scene objects, and an object carrying OutcomeTest on the build's environment.</summary>
        public static void OutcomeTestScene()
        {
            SceneObjects();
            new GameObject("OutcomeTest").AddComponent<OutcomeTest>().environment = EnvironmentConfig.Environment.Live;
        }

        static void SceneObjects()
        {
            var globals = new GameObject("Globals");
            UnityEngine.Object.DontDestroyOnLoad(globals);
            globals.AddComponent<ImageLoader>();
            globals.AddComponent<GameColors>();
            var uiCamera = new GameObject("UI Camera");
            UnityEngine.Object.DontDestroyOnLoad(uiCamera);
            uiCamera.AddComponent<Camera>();
            uiCamera.AddComponent<UICamera>();
            uiCamera.AddComponent<CameraHelper>();
            var logPanel = new GameObject("LogPanel");
            UnityEngine.Object.DontDestroyOnLoad(logPanel);
            logPanel.AddComponent<LogPanel>();
            logPanel.AddComponent<LogPanelGui>().enabled = false;
        }
    }
}
