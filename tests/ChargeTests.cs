/*
 * Exercises the Sparky's up-plus-grab spear charging: each test builds a scene through Host, holds
 * UpGrab for a set number of updates, then checks the spear's charge, the player's food and any
 * stun or stagger.
 */
using Example;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class ChargeTests
    {
        static readonly Player.InputPackage UpGrab = new Player.InputPackage { pckp = true, y = 1 };

        /// <summary>A standing Sparky holding an electric spear with the given charge.</summary>
        static Player HoldingSpear(out ElectricSpear spear, out Scene scene, int food, int charge)
        {
            Player player = Host.SparkyIn(out scene, food);
            // The charge is set on the abstract spear, which is also where every test reads it
            // back.
            spear = scene.Add(new ElectricSpear(new AbstractSpear(scene.world, true) { electricCharge = charge }, player.firstChunk.pos));
            player.Grab(spear, 0);
            return player;
        }

        [Fact]
        public void HoldingUpAndGrabRechargesAnEmptySpearForOneFood()
        {
            Player player = HoldingSpear(out ElectricSpear spear, out Scene scene, 3, 0);
            // The charge must still be 0 after 70 updates; the single extra update below brings
            // the total to 71, where charge must appear and food drop from 3 to 2.
            Host.Hold(scene, player, UpGrab, 70);
            Assert.Equal(0, spear.abstractSpear.electricCharge);
            Host.Hold(scene, player, UpGrab, 1);
            Assert.True(spear.abstractSpear.electricCharge > 0);
            Assert.Equal(2, player.FoodInStomach);
        }

        [Fact]
        public void AChargedSpearShortCircuitsAndWithoutFoodThePlayerStaggers()
        {
            Player player = HoldingSpear(out ElectricSpear charged, out Scene scene, 3, ElectricSpear.MaxCharge);
            // With a full charge, 71 updates must drain the spear to 0 and set stun to 100 while
            // the 3 food stay untouched.
            Host.Hold(scene, player, UpGrab, 71);
            Assert.Equal(0, charged.abstractSpear.electricCharge);
            Assert.Equal(100, player.stun);
            Assert.Equal(3, player.FoodInStomach);

            // Same input with no food and an empty spear: the charge stays 0 and the player
            // staggers for 100 instead.
            Player starving = HoldingSpear(out ElectricSpear empty, out Scene other, 0, 0);
            Host.Hold(other, starving, UpGrab, 71);
            Assert.Equal(0, empty.abstractSpear.electricCharge);
            Assert.Equal(100, starving.staggerTime);
        }
        [Fact]
        public void ASpearInAnotherPlayersHandIsNotChargedByTheSparky()
        {
            Player player = Host.SparkyIn(out Scene scene, 3);
            Player other = scene.AddPlayer(new SlugcatStats.Name("White"), 3, new Vector2(300f, 100f));
            ElectricSpear spear = scene.Add(new ElectricSpear(new AbstractSpear(scene.world, true), other.firstChunk.pos));
            other.Grab(spear, 0);
            // Only the other player holds the spear, so the Sparky's 71 updates must leave it
            // uncharged and its own 3 food unspent.
            Host.Hold(scene, player, UpGrab, 71);
            Assert.Equal(0, spear.abstractSpear.electricCharge);
            Assert.Equal(3, player.FoodInStomach);
        }
    }
}
