/*
 * Calls Player.Collide directly on a Sparky set up mid-roll, mid-fall or mid-belly-slide. Each
 * test reads the damage, stun and stun bonus the other creature records, and the Sparky's rebound
 * velocity. Rolling, Slam and LizardBeside build each case in a fresh scene, with the creature at
 * x 220 beside the Sparky at x 200.
 */
using Example;
using MoreSlugcats;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class CollideTests
    {
        static Lizard LizardBeside(Scene scene) => scene.Add(new Lizard(scene.Abstract(CreatureTemplate.Type.GreenLizard), new Vector2(220f, 100f)));

        static Player Rolling(out Scene scene, int food)
        {
            Player player = Host.SparkyIn(out scene, food);
            player.animation = Player.AnimationIndex.Roll;
            player.mainBodyChunk.vel = new Vector2(10f, 0f);
            return player;
        }

        /// <summary>A Sparky with 5 food falls onto a lizard from the given height at the given speed.</summary>
        static Lizard Slam(float height, float speed, out Player player)
        {
            player = Host.SparkyIn(out Scene scene, 5);
            Lizard lizard = LizardBeside(scene);
            // Setting lastGroundY this far above the body gives the height fallen; speed is the
            // downward velocity at impact.
            player.lastGroundY = player.firstChunk.pos.y + height;
            player.mainBodyChunk.vel = new Vector2(0f, -speed);
            player.Collide(lizard, 0, 0);
            return lizard;
        }

        [Fact]
        public void ARollingSparkyShocksTheCreatureAndBouncesBack()
        {
            Player player = Rolling(out Scene scene, 4);
            Lizard lizard = LizardBeside(scene);
            player.Collide(lizard, 0, 0);
            Assert.Equal(120, lizard.stun);
            Assert.Equal(Creature.DamageType.Electric, lizard.lastDamageType);
            Assert.Equal(1f, lizard.lastDamage);
            // The rebound turns back half of the roll's 10 units: 10 becomes -5.
            Assert.Equal(-5f, player.mainBodyChunk.vel.x);
            Assert.Equal(20, player.gourmandAttackNegateTime);
        }

        [Fact]
        public void ARollShocksNothingUnderFourFoodOrWithinTheCooldown()
        {
            Player hungry = Rolling(out Scene scene, 3);
            Lizard untouched = LizardBeside(scene);
            hungry.Collide(untouched, 0, 0);
            Assert.Equal(0, untouched.stun);

            Player player = Rolling(out Scene other, 5);
            player.Collide(LizardBeside(other), 0, 0);
            // The animation is set back to Roll so that only the cooldown started by the first hit
            // can leave the second lizard unhit.
            player.animation = Player.AnimationIndex.Roll;
            Lizard second = LizardBeside(other);
            player.Collide(second, 0, 0);
            Assert.Null(second.lastDamageType);
        }

        [Fact]
        public void ASlamDamagesByFallHeightAndStunsBySpeed()
        {
            // A 250 fall at speed 14 gives 8 damage and a 240 stun bonus, and the Sparky bounces
            // up at 7, half its landing speed.
            Lizard lizard = Slam(250f, 14f, out Player player);
            Assert.Equal(8f, lizard.lastDamage);
            Assert.Equal(240f, lizard.lastStunBonus);
            Assert.Equal(7f, player.mainBodyChunk.vel.y);
        }

        [Fact]
        public void SlamDamageRunsFromTwoToTwentyAndTheStunIsCapped()
        {
            // Damage follows height, from 2 at a 50 fall up to 20 at a 650 fall. The stun bonus is
            // 120 at speed 11 and stays at 240 even at speed 30.
            Lizard lowHit = Slam(50f, 11f, out _);
            Assert.Equal(2f, lowHit.lastDamage);
            Assert.Equal(120f, lowHit.lastStunBonus);

            Lizard highHit = Slam(650f, 30f, out _);
            Assert.Equal(20f, highHit.lastDamage);
            Assert.Equal(240f, highHit.lastStunBonus);
        }

        [Fact]
        public void ABellySlideSlamIsFlatAndKillsABigJellyfish()
        {
            // A belly slide gives a flat 0.25 damage and a 50 stun bonus rather than values based
            // on height, yet the jellyfish still dies. The Sparky keeps 9 of its 30 speed, three
            // tenths.
            Player player = Host.SparkyIn(out Scene scene, 5);
            BigJellyFish jelly = scene.Add(new BigJellyFish(scene.Abstract(MoreSlugcatsEnums.CreatureTemplateType.BigJelly), new Vector2(220f, 100f)));
            player.animation = Player.AnimationIndex.BellySlide;
            player.mainBodyChunk.vel = new Vector2(30f, 0f);
            player.Collide(jelly, 0, 0);
            Assert.Equal(0.25f, jelly.lastDamage);
            Assert.Equal(50f, jelly.lastStunBonus);
            Assert.True(jelly.dead);
            Assert.Equal(9f, player.mainBodyChunk.vel.x, 3);
        }

        [Fact]
        public void ASparkyIsJudgedByTheGourmandSlamRulesAndKeepsItsClass()
        {
            Player sparky = Host.SparkyIn(out Scene scene, 5);
            Player other = scene.AddPlayer(new SlugcatStats.Name("White"), 5, new Vector2(300f, 100f));
            Lizard lizard = LizardBeside(scene);
            // Both players are put in a belly slide so that only their class differs. The
            // SlugCatClass assert shows the slam check leaves the Sparky's class as it was.
            sparky.animation = other.animation = Player.AnimationIndex.BellySlide;
            Assert.True(sparky.SlugSlamConditions(lizard));
            Assert.Equal(Host.Sparky, sparky.SlugCatClass);
            Assert.False(other.SlugSlamConditions(lizard));
        }
    }
}
