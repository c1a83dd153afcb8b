// Stand-in for the Unity engine: Application, SystemInfo and Input, answering as an Android phone would.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class Application
    {
        static string _persistentDataPath;

        /// <summary>Where PlayerPrefs and the game's files are kept; settable by the host. Default: a folder under the user's home (or temp).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    if (string.IsNullOrEmpty(home)) home = Path.GetTempPath();
                    _persistentDataPath = Path.Combine(home, ".game-player", "files");
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set => _persistentDataPath = value;
        }
        public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "game-player-cache");
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.standin.game";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "";
        public static string unityVersion => "2018.4.0f1";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }

        /// <summary>Links a phone would open in the browser; the host may read them.</summary>
        public static event Action<string> urlOpened;
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            urlOpened?.Invoke(url);
        }

        /// <summary>Set when the game started its own activity again before quitting; the host then relaunches it.</summary>
        public static bool relaunchRequested { get; internal set; }

        static bool _quit;
        /// <summary>Raised once when the game quits (the host ends the run).</summary>
        public static event Action quitting;
        public static void Quit()
        {
            if (_quit) return;
            _quit = true;
            PlayerLoop.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "00000000-0000-4000-8000-standin00001";
        public static string deviceModel => "Android Phone";
        public static string deviceName => "Phone";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => "Android OS 9 / API-28";
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static int processorCount => 8;
        public static string graphicsDeviceName => "Mobile GPU";
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public static class Input
    {
        /// <summary>The simulated pointer; the host moves it and presses button 0.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        static bool _down, _wasDown;
        static int _changedFrame = -1;

        public static void SetMouseButton(bool down)
        {
            _wasDown = _down;
            _down = down;
            _changedFrame = Time.frameCount + 1;
        }
        public static bool GetMouseButton(int button) => button == 0 && _down;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down && !_wasDown && Time.frameCount == _changedFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && !_down && _wasDown && Time.frameCount == _changedFrame;
    }

    public static class Random
    {
        // Seeded from GAME_RANDOM_SEED when it is set (the tests set it, so that a run repeats), else at random.
        static readonly System.Random Rng = int.TryParse(System.Environment.GetEnvironmentVariable("GAME_RANDOM_SEED"), out int seed) ? new System.Random(seed) : new System.Random();
        public static int Range(int min, int max) => max <= min ? min : Rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)Rng.NextDouble() * (max - min);
    }
}
