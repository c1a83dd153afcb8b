using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

// The start as ./start runs it: the server's stand-in and the Player, each a process, on a free
// loopback port (a copy of the game's Resources names it), the Player's saved data in a temp folder.
public class StartTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("start").FullName;
    private readonly string _root;
    private readonly string _resources;
    private Process _server;

    public StartTests()
    {
        _root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), "..", ".."));
        _resources = Path.Combine(_dir, "Resources");
        CopyDirectory(Path.Combine(_root, "src", "Resources"), _resources);
        string url = "http://127.0.0.1:" + FreePort();
        File.WriteAllText(Path.Combine(_resources, "ServerSetting.json"),
            "{ \"serverType\": \"Dev\", \"statusServerUrl\": \"" + url + "\", \"gameServerUrl\": \"" + url + "\" }");

        StartServer();
    }

    /// <summary>Ends the server's stand-in and starts it again on the player it saved, changed first by
    /// <paramref name="change"/>, as the next ./start does.</summary>
    internal void RestartServer(Action<JObject> change)
    {
        _server.Kill();
        _server.WaitForExit();
        _server.Dispose();
        string file = Path.Combine(_dir, "server.json");
        JObject state = JObject.Parse(File.ReadAllText(file));
        change(state);
        File.WriteAllText(file, state.ToString());
        StartServer();
    }

    private void StartServer()
    {
        _server = Start(typeof(GameServer.Program), _resources, Path.Combine(_dir, "server.json"));
        AwaitListening(_server, 30000);
    }

    /// <summary>Waits for the server stand-in's own line that it listens (its standard error redirected).</summary>
    internal static void AwaitListening(Process server, int milliseconds)
    {
        var listening = new ManualResetEventSlim();
        server.ErrorDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("stand-in on")) listening.Set(); };
        server.BeginErrorReadLine();
        Assert.True(listening.Wait(milliseconds));
    }

    /// <summary>
    /// Makes the account of the title chain one of the given level, as a player who has fished long enough: the
    /// server's stand-in is stopped, its saved player raised, and it starts again on the same port.
    /// </summary>
    private void ReachLevel(int level)
    {
        RunPlayer();
        RestartServer(state => state["player"]["level"] = level);
    }

    [Fact]
    public void TheTitleChainReachesTheLobbyAndTheSavedGuestLogsInAgain()
    {
        string first = RunPlayer().Replace("\r", "");
        Assert.Contains("Title: \"개인정보취급방침\"\n    Content\n      Explain: \"수집하는 개인정보", first);
        Assert.Contains("AgreePerson/Confirm\n> click Title/_titleViewController/agreeInfoObj/AgreeUse/Confirm\nFacebook: Title Title_Enter", first);
        Assert.Contains("Player_NickName_Create Success", first);
        Assert.Contains("(the game starts again)", first);
        Assert.Matches("textCoin: \"[0-9,]+\"", first);
        Assert.Contains("NickNameText: \"tempName1\"", first);

        string second = RunPlayer();
        Assert.DoesNotContain("Player_NickName_Create", second);
        Assert.DoesNotContain("(the game starts again)", second);
        Assert.Contains("NickNameText: \"tempName1\"", second);
    }

    private static string Here([CallerFilePath] string path = "") => path;

    /// <summary>
    /// The Player's output for a job's command file (Jobs/<paramref name="jobFile"/>) on a new account, from the
    /// first command that starts with <paramref name="from"/> on (all of it without); no exception may show.
    /// </summary>
    internal static string Play(string jobFile, string from = null, int level = 1)
    {
        string output;
        using (var start = new StartTests())
        {
            if (level > 1)
                start.ReachLevel(level);
            output = start.RunPlayer(Job(jobFile)).Replace("\r", "");
        }
        Assert.DoesNotContain("Exception", output);
        return from == null ? output : output.Substring(output.IndexOf("> " + from));
    }

    internal static string Job(string jobFile) => Path.Combine(Path.GetDirectoryName(Here()), "Jobs", jobFile);

    /// <summary>The Player's output for the title chain's commands, then those of a job (a file's lines) when given.</summary>
    internal string RunPlayer(string jobCommands = null)
    {
        string commands = Path.Combine(_root, "stubs", "Player", "title-to-lobby.txt");
        if (jobCommands != null)
        {
            string both = Path.Combine(_dir, "commands.txt");
            File.WriteAllText(both, File.ReadAllText(commands) + "\n" + File.ReadAllText(jobCommands));
            commands = both;
        }
        Process player = Start(typeof(UnityPlayer.Program), commands,
            "--data", Path.Combine(_dir, "data"), "--resources", _resources);
        var output = player.StandardOutput.ReadToEndAsync();
        Assert.True(output.Wait(120000));
        player.WaitForExit();
        return output.Result;
    }

    /// <summary>The output of the n-th command that starts with the text (0 is the first).</summary>
    internal static string After(string output, string command, int n = 0)
    {
        int at = -1;
        for (int i = 0; i <= n; i++)
            at = output.IndexOf("> " + command, at + 1);
        Assert.True(at >= 0, command);
        int end = output.IndexOf("\n> ", at + 1);
        return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
    }

    private Process Start(Type program, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = program == typeof(GameServer.Program), WorkingDirectory = _root };
        start.ArgumentList.Add(program.Assembly.Location);
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        return Process.Start(start);
    }

    private static readonly HashSet<int> _ports = new HashSet<int>();

    /// <summary>A free loopback port that no other server of this run has had.</summary>
    internal static int FreePort()
    {
        while (true)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            if (_ports.Add(port))
                return port;
        }
    }

    internal static void CopyDirectory(string from, string to)
    {
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dir.Replace(from, to));
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(file, file.Replace(from, to));
    }

    public void Dispose()
    {
        if (!_server.HasExited)
            _server.Kill();
        _server.Dispose();
        Directory.Delete(_dir, true);
    }
}
