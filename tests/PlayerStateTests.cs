/*
 * Checks that Sparky-only state and helpers belong to a Sparky and not to a White player in the
 * same scene. These are the SparkyShock and SparkyCharge tables, and IsSparky on both Player and
 * PlayerGraphics.
 */
using Example;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class PlayerStateTests
    {
        [Fact]
        public void OnlyASparkyGetsShockAndChargeState()
        {
            Player sparky = Host.SparkyIn(out Scene scene, 5);
            Player other = scene.AddPlayer(new SlugcatStats.Name("White"), 5, new Vector2(300f, 100f));
            Assert.True(Plugin.SparkyShock.TryGetValue(sparky, out _));
            Assert.True(Plugin.SparkyCharge.TryGetValue(sparky, out _));
            Assert.False(Plugin.SparkyShock.TryGetValue(other, out _));
            Assert.False(Plugin.SparkyCharge.TryGetValue(other, out _));
        }

        [Fact]
        public void TheSparkyHelpersKnowASparkyByItsPlayerOrGraphics()
        {
            Player sparky = Host.SparkyIn(out Scene scene, 5);
            Player other = scene.AddPlayer(new SlugcatStats.Name("White"), 5, new Vector2(300f, 100f));
            Assert.True(((PlayerGraphics)sparky.graphicsModule).IsSparky(out SparkySlugcatClass.SparkyClass cat));
            Assert.Same(sparky, cat.player);
            // When IsSparky fails, it still gives an out value, whose player is null.
            Assert.False(other.IsSparky(out SparkySlugcatClass.SparkyClass otherCat));
            Assert.Null(otherCat.player);
        }
    }
}
