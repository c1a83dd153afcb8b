using System;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in keeps its objects, scene and time in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The draws of the engine's and the server's stand-ins take this seed, here and in the processes the tests
// start, so that a run repeats.
static class Seed
{
    [ModuleInitializer]
    internal static void Set() => Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "1");
}
