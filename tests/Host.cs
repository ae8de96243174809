using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TheSparky.Tests
{
    /// <summary>
    /// The game started once for the whole run, as the example starts it: the plugin is enabled
    /// once, since its hook events are static.
    /// </summary>
    public static class Host
    {
        public static readonly SlugcatStats.Name Sparky;
        public static readonly RainWorld RainWorld;

        static Host()
        {
            // The plugin assembly this test run references is the one the host loads.
            typeof(Plugin).Assembly.GetTypes();
            RainWorld = Program.Start(Program.ModFolder);
            Sparky = Program.Slugcat(Program.ModFolder);
        }

        /// <summary>A Sparky with the given food in a fresh room of a Sparky session.</summary>
        public static Player SparkyIn(out Scene scene, int food, string roomName = "SU_A01")
        {
            scene = new Scene(RainWorld, Sparky, roomName);
            return scene.AddPlayer(Sparky, food, new Vector2(200f, 100f));
        }
    }
}
