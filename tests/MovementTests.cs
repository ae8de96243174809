/*
 * Calls MovementUpdate and Jump directly on a Sparky to read its slide speed, its jump animation
 * and boost, and its run speed at each food level.
 */
using Example;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class MovementTests
    {
        [Fact]
        public void AWellFedSparkySlidesFasterAndJumpsWithAFlip()
        {
            Player player = Host.SparkyIn(out Scene scene, 4);
            player.animation = Player.AnimationIndex.BellySlide;
            player.mainBodyChunk.vel = new Vector2(10f, 0f);
            player.MovementUpdate(false);
            Assert.Equal(12.35f, player.mainBodyChunk.vel.x, 3);

            player.animation = Player.AnimationIndex.None;
            // Jump and grab held together turn the jump into a flip, with a boost of 6 raised by
            // 1.1 twice.
            player.input[0] = new Player.InputPackage { jmp = true, pckp = true };
            player.Jump();
            Assert.Equal(Player.AnimationIndex.Flip, player.animation);
            Assert.Equal(6f * 1.1f * 1.1f, player.jumpBoost, 3);
        }

        [Fact]
        public void RunSpeedRisesWithEachFoodTier()
        {
            Player player = Host.SparkyIn(out Scene scene, 0);
            float[] speeds = new float[4];
            int[] food = { 3, 4, 7, 11 };
            for (int i = 0; i < food.Length; i++)
            {
                // The same player is reused: its food is set straight on playerState before each
                // update, and runspeedFac is read back. At 3 food it stays at 1, and each higher
                // tier raises it.
                player.playerState.foodInStomach = food[i];
                player.MovementUpdate(false);
                speeds[i] = player.slugcatStats.runspeedFac;
            }
            Assert.Equal(new[] { 1f, 1.1f, 1.2f, 1.325f }, speeds);
        }
    }
}
