// Stand-in for the Unity engine: namespace UnityEngine (filled by the engine stand-in's files).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { System.Console.Error.WriteLine(message); }
    }
}
