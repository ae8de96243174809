/*
 * Drives the burst that a crawling Sparky fires while grab and down are held. Each test runs room
 * frames through Host.Hold, then reads food, stun and the last damage each creature took. On land,
 * 31 held frames of GrabDown give one burst. The tests cover reach, co-op, water, backfire and how
 * the count starts over.
 */
using Example;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class BurstTests
    {
        static readonly Player.InputPackage GrabDown = new Player.InputPackage { pckp = true, y = -1 };

        static Player CrawlingSparky(out Scene scene, int food)
        {
            Player player = Host.SparkyIn(out scene, food);
            player.bodyMode = Player.BodyModeIndex.Crawl;
            return player;
        }

        static Lizard LizardAt(Scene scene, float x, float y) => scene.Add(new Lizard(scene.Abstract(CreatureTemplate.Type.GreenLizard), new Vector2(x, y)));

        [Fact]
        public void TheScenesBurstSpendsTwoFoodAndStunsThePlayerAndTheCreature()
        {
            Player player = CrawlingSparky(out Scene scene, 5);
            Creature creature = LizardAt(scene, 250f, 100f);
            Host.Hold(scene, player, GrabDown, 31);
            Assert.Equal(3, player.FoodInStomach);
            Assert.True(player.stun > 0);
            Assert.True(creature.stun > 0);
            Assert.Equal(Creature.DamageType.Electric, creature.lastDamageType);
        }

        [Fact]
        public void TheBurstReachesCreaturesByDistanceAndSightAndHitsCentipedesLighter()
        {
            Player player = CrawlingSparky(out Scene scene, 5);
            // The lizards at x 50 and x 350 are both 150 units from the Sparky at x 200, so the
            // wall tile is what keeps the one at x 350 unhit. The one at (200, 350) is 250 units
            // straight above and out of reach.
            scene.room.walls.Add(new WorldCoordinate(14, 5));
            Lizard behindWall = LizardAt(scene, 350f, 100f);
            Lizard inSight = LizardAt(scene, 50f, 100f);
            Lizard tooFar = LizardAt(scene, 200f, 350f);
            Centipede centipede = scene.Add(new Centipede(scene.Abstract(CreatureTemplate.Type.Centipede), new Vector2(230f, 100f)));
            Host.Hold(scene, player, GrabDown, 31);
            Assert.Null(behindWall.lastDamageType);
            Assert.Null(tooFar.lastDamageType);
            Assert.Equal(15f, inSight.lastDamage);
            Assert.Equal(7f, centipede.lastDamage);
        }

        [Fact]
        public void WithCoopAndNoFriendlyFireTheBurstSparesOtherPlayers()
        {
            Player player = CrawlingSparky(out Scene scene, 5);
            Player other = scene.AddPlayer(new SlugcatStats.Name("White"), 5, new Vector2(250f, 100f));
            // CoopAvailable is static, so the finally restores it even if Hold throws; otherwise
            // later tests would run with co-op on.
            ModManager.CoopAvailable = true;
            try
            {
                Host.Hold(scene, player, GrabDown, 31);
            }
            finally
            {
                ModManager.CoopAvailable = false;
            }
            Assert.Equal(3, player.FoodInStomach);
            Assert.Null(other.lastDamageType);
        }

        [Fact]
        public void UnderWaterASecondBurstSpendsTwoMoreWithoutBackfire()
        {
            Player player = CrawlingSparky(out Scene scene, 6);
            // The water line at 500 is above the Sparky at y 100. In the same 31 frames, 6 food
            // falls to 2, and a lizard 350 units away is stunned, past the 250 that failed on
            // land.
            scene.room.waterLevel = 500f;
            Lizard far = LizardAt(scene, 200f, 450f);
            Host.Hold(scene, player, GrabDown, 31);
            Assert.Equal(2, player.FoodInStomach);
            Assert.True(far.stun > 0);
            Assert.DoesNotContain(SoundID.Fire_Spear_Explode, scene.room.playedSounds);
        }

        [Fact]
        public void BelowTwoFoodLeftTheBurstBackfires()
        {
            // With 3 food, the burst costs 2 and leaves 1, which backfires for a 150 stun. With 1
            // food, nothing is spent and no creature is hit, yet the Sparky is still stunned for
            // 150.
            Player three = CrawlingSparky(out Scene scene, 3);
            Host.Hold(scene, three, GrabDown, 31);
            Assert.Equal(1, three.FoodInStomach);
            Assert.Equal(150, three.stun);

            Player one = CrawlingSparky(out Scene starving, 1);
            Lizard lizard = LizardAt(starving, 250f, 100f);
            Host.Hold(starving, one, GrabDown, 31);
            Assert.Equal(1, one.FoodInStomach);
            Assert.Equal(150, one.stun);
            Assert.Null(lizard.lastDamageType);
        }

        [Fact]
        public void TheCountRestartsWhenTheKeysAreLetGoOrThePostureChanges()
        {
            Player player = CrawlingSparky(out Scene scene, 5);
            // The runs of 20 held frames are broken by a frame with no keys and by a frame
            // standing. No run reaches 31, so all 5 food is kept.
            Host.Hold(scene, player, GrabDown, 20);
            Host.Hold(scene, player, new Player.InputPackage(), 1);
            Host.Hold(scene, player, GrabDown, 20);
            player.bodyMode = Player.BodyModeIndex.Stand;
            Host.Hold(scene, player, GrabDown, 1);
            player.bodyMode = Player.BodyModeIndex.Crawl;
            Host.Hold(scene, player, GrabDown, 20);
            Assert.Equal(5, player.FoodInStomach);
        }
    }
}
