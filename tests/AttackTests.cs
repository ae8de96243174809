/*
 * Checks how a Sparky changes hits: the stun its blunt hits add to a lizard, which depends on its
 * food, and which hits it takes itself. Each test calls Violence on a fresh scene from
 * Host.SparkyIn, and no room frames are run.
 */
using Example;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class AttackTests
    {
        /// <summary>
        /// The hit carries a stun bonus of 0, so any stun the lizard shows comes from the Sparky's
        /// food.
        /// </summary>
        static Lizard BluntHitOnALizard(int food)
        {
            Player sparky = Host.SparkyIn(out Scene scene, food);
            Lizard lizard = scene.Add(new Lizard(scene.Abstract(CreatureTemplate.Type.GreenLizard), new Vector2(230f, 100f)));
            lizard.Violence(sparky.mainBodyChunk, null, lizard.firstChunk, null, Creature.DamageType.Blunt, 0.5f, 0f);
            return lizard;
        }

        [Fact]
        public void ABluntHitFromASparkyWithSevenFoodStunsALizard()
        {
            Assert.Equal(120, BluntHitOnALizard(7).stun);
        }

        [Fact]
        public void BluntHitsAddNothingAtThreeFoodAndStunLongestAtEleven()
        {
            Assert.Equal(0, BluntHitOnALizard(3).stun);
            Assert.Equal(150, BluntHitOnALizard(11).stun);
        }

        [Fact]
        public void ASparkyShrugsOffElectricHitsOnly()
        {
            Player sparky = Host.SparkyIn(out Scene scene, 5);
            Player other = scene.AddPlayer(new SlugcatStats.Name("White"), 5, new Vector2(300f, 100f));
            sparky.Violence(null, null, sparky.firstChunk, null, Creature.DamageType.Electric, 1f, 100f);
            Assert.Equal(0, sparky.stun);
            Assert.Equal(1f, sparky.playerState.health);

            // The White player is the control: the same electric hit stuns it for the full 100. A
            // blunt hit still lands on the Sparky in full, taking half its health.
            other.Violence(null, null, other.firstChunk, null, Creature.DamageType.Electric, 1f, 100f);
            Assert.Equal(100, other.stun);
            sparky.Violence(null, null, sparky.firstChunk, null, Creature.DamageType.Blunt, 0.5f, 40f);
            Assert.Equal(40, sparky.stun);
            Assert.Equal(0.5f, sparky.playerState.health);
        }
    }
}
