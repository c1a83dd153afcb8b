// The host's part, standing in for the Unity player: loads the first scene (Title), runs the player loop
// and takes commands, one a line, from the file named as the first argument or from standard input;
// after each it runs frames until the game is idle (at most IdleSeconds of simulated time).
// The persistent data folder (PlayerPrefs): --data DIR, else the environment variable PLAYER_DATA.
// The game's Resources folder: --resources DIR, else src/Resources beside the build or above the
// working directory.
// The game's log lines (Debug.Log*) go to standard output, in order with the Player's own.
// When the game quits after starting its activity again (the first play's restart), the Player starts a
// new process of itself, as the device would, hands it the commands not yet run and ends when it ends.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityPlayer
{
    public static class Program
    {
        public const float IdleSeconds = 5f;
        static bool _quit;

        public static int Main(string[] args)
        {
            string file = null, data = Environment.GetEnvironmentVariable("PLAYER_DATA");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--resources" && i + 1 < args.Length) Resources.RootPath = Path.GetFullPath(args[++i]);
                else file = args[i];
            }
            Console.SetError(Console.Out);
            // Not disposed: a relaunch's reader may still wait on it (Console.In's Dispose would wait for that line).
            TextReader input = file != null ? new StreamReader(file) : Console.In;
            Run(input, data);
            return Application.relaunchRequested ? Relaunch(input) : 0;
        }

        static int Relaunch(TextReader input)
        {
            Console.WriteLine("(the game starts again)");
            var start = new ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = false, RedirectStandardInput = true };
            if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet") start.ArgumentList.Add(typeof(Program).Assembly.Location);
            foreach (var arg in new[] { "--data", Application.persistentDataPath, "--resources", Resources.RootPath }) start.ArgumentList.Add(arg);
            using (var player = Process.Start(start))
            {
                // The relaunched game may end (quit) before the input does: this one ends with it.
                System.Threading.Tasks.Task.Run(() =>
                {
                    string line;
                    while ((line = input.ReadLine()) != null) player.StandardInput.WriteLine(line);
                    player.StandardInput.Close();
                });
                player.WaitForExit();
                return player.ExitCode;
            }
        }

        /// <summary>Starts the game and runs the commands of input until its end or quit; then the app quits (PlayerPrefs are saved).</summary>
        static void Run(TextReader input, string dataPath)
        {
            if (!string.IsNullOrEmpty(dataPath)) Application.persistentDataPath = Path.GetFullPath(dataPath);
            FindResources();
            Application.quitting += () => _quit = true;
            SceneManager.SceneBuilder = SceneTable.Build;
            SceneManager.LoadScene("Title");
            PlayerLoop.RunUntilIdle(IdleSeconds);

            string line;
            while (!_quit && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                bool more;
                try { more = Commands.Run(line); }
                catch (Exception ex) { Console.WriteLine("error: " + ex.Message); more = true; }
                if (!more) break;
                PlayerLoop.RunUntilIdle(IdleSeconds);
            }
            Application.Quit();
        }

        public static void Wait(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end && !_quit) PlayerLoop.RunFrame();
        }

        /// <summary>src/Resources of the tree the Player runs in, when not found beside its build.</summary>
        static void FindResources()
        {
            if (Directory.Exists(Resources.RootPath)) return;
            for (var dir = new DirectoryInfo(Environment.CurrentDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", "Resources");
                if (Directory.Exists(candidate)) { Resources.RootPath = candidate; return; }
            }
        }
    }
}
