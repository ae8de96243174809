/*
 * Asks CanIPickThisUp about a spear placed beside a Sparky in each weapon mode. A White player is
 * the control for the game's own rule.
 */
using Example;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class PickupTests
    {
        static Spear SpearIn(Scene scene, Weapon.Mode mode)
        {
            Spear spear = scene.Add(new Spear(new AbstractSpear(scene.world, false), new Vector2(210f, 100f)));
            spear.mode = mode;
            return spear;
        }

        [Fact]
        public void ASparkyTakesAFreeSpearWhenOneFitsOnItsBack()
        {
            Player player = Host.SparkyIn(out Scene scene, 5);
            Assert.True(player.CanIPickThisUp(SpearIn(scene, Weapon.Mode.Free)));
        }

        [Fact]
        public void ASparkyRefusesSpearsOnItsBackAndThrownWeaponsWhileOthersKeepTheGamesRule()
        {
            Player sparky = Host.SparkyIn(out Scene scene, 5);
            Player other = scene.AddPlayer(new SlugcatStats.Name("White"), 5, new Vector2(300f, 100f));
            Assert.False(sparky.CanIPickThisUp(SpearIn(scene, Weapon.Mode.OnBack)));
            Assert.False(sparky.CanIPickThisUp(SpearIn(scene, Weapon.Mode.Thrown)));

            // A spear stuck in a wall is where the two differ: the Sparky may take it and the
            // White player may not.
            Spear inWall = SpearIn(scene, Weapon.Mode.StuckInWall);
            Assert.True(sparky.CanIPickThisUp(inWall));
            Assert.False(other.CanIPickThisUp(inWall));
        }
    }
}
