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
            // The game as the mod is played on it, with the More Slugcats expansion.
            ModManager.MSC = true;
            RainWorld = Program.Start(Program.ModFolder);
            Sparky = Program.Slugcat(Program.ModFolder);
        }

        /// <summary>Runs the room until the condition holds, at most the given frames.</summary>
        public static bool RunUntil(Scene scene, System.Func<bool> condition, int frames = 10000)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                scene.room.Update();
            }
            return condition();
        }

        /// <summary>Holds the input for the given frames of room updates.</summary>
        public static void Hold(Scene scene, Player player, Player.InputPackage input, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                player.input[0] = input;
                scene.room.Update();
            }
        }

        /// <summary>A Sparky with the given food in a fresh room of a Sparky session.</summary>
        public static Player SparkyIn(out Scene scene, int food, string roomName = "SU_A01")
        {
            scene = new Scene(RainWorld, Sparky, roomName);
            return scene.AddPlayer(Sparky, food, new Vector2(200f, 100f));
        }
    }
}
