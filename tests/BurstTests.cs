using Example;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class BurstTests
    {
        [Fact]
        public void TheScenesBurstSpendsTwoFoodAndStunsThePlayerAndTheCreature()
        {
            Player player = Host.SparkyIn(out Scene scene, 5);
            Creature creature = scene.Add(new Lizard(scene.Abstract(CreatureTemplate.Type.GreenLizard), new Vector2(250f, 100f)));
            player.bodyMode = Player.BodyModeIndex.Crawl;
            for (int frame = 0; frame < 31; frame++)
            {
                player.input[0] = new Player.InputPackage { pckp = true, y = -1 };
                scene.room.Update();
            }
            Assert.Equal(3, player.FoodInStomach);
            Assert.True(player.stun > 0);
            Assert.True(creature.stun > 0);
            Assert.Equal(Creature.DamageType.Electric, creature.lastDamageType);
        }
    }
}
