/*
 * Checks the plugin's load-time wiring: every On hook event carries a plugin handler, init calls
 * can be repeated, sprite defaults are added once, and enum registration can be undone.
 */
using System;
using System.Linq;
using System.Reflection;
using DressMySlugcat;
using Xunit;

namespace TheSparky.Tests
{
    public class ModLoadTests
    {
        [Fact]
        public void EveryHookedMethodHasThePluginsHookAndModInitRunsTwice()
        {
            RainWorld rainWorld = Host.RainWorld;
            // Every event in a namespace starting with On in the game assembly must be hooked, not
            // a chosen few.
            var events = typeof(RainWorld).Assembly.GetTypes().Where(t => t.Namespace != null && t.Namespace.StartsWith("On")).SelectMany(t => t.GetEvents());
            foreach (EventInfo hookEvent in events)
            {
                // The invocation list comes from the non-public static field named like the event;
                // the assertion message names any unhooked event.
                var hooks = (Delegate)hookEvent.DeclaringType.GetField(hookEvent.Name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Assert.True(hooks != null && hooks.GetInvocationList().Any(h => h.Method.DeclaringType.Assembly == typeof(Plugin).Assembly), hookEvent.DeclaringType + "." + hookEvent.Name);
            }
            rainWorld.OnModsInit();
            rainWorld.PostModsInit();
        }

        [Fact]
        public void WithTheModActivePostModsInitAddsFourSpriteDefaultsOnce()
        {
            Host.RainWorld.PostModsInit();
            // Exactly four entries, players 0 to 3 in order, each for SparkyCat with nine sprites
            // from the Dalraria.TheSparky sheet.
            Assert.Equal(new[] { 0, 1, 2, 3 }, SpriteDefinitions.SlugcatDefaults.Select(d => d.PlayerNumber));
            Assert.All(SpriteDefinitions.SlugcatDefaults, d => Assert.Equal("SparkyCat", d.Slugcat));
            Assert.All(SpriteDefinitions.SlugcatDefaults, d => Assert.Equal(9, d.CustomSprites.Count(s => s.SpriteSheetID == "Dalraria.TheSparky")));
        }
        [Fact]
        public void RegisteredIdsAreUnregisteredAfterRepeatedRegistering()
        {
            SparkyEnums.RegisterValues();
            SparkyEnums.RegisterValues();
            // Two registrations then one unregistration must clear both the enum field and the
            // Moon_Sparky_Talk action value.
            SparkyEnums.UnregisterValues();
            Assert.Null(SparkyEnums.Pebbles_Sparky_FirstMeet);
            Assert.DoesNotContain("Moon_Sparky_Talk", SSOracleBehavior.Action.values);
        }
    }
}
