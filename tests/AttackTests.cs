using Example;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class AttackTests
    {
        static Creature BluntHit<T>(int food, System.Func<AbstractCreature, Vector2, T> make, CreatureTemplate.Type type) where T : Creature
        {
            Player sparky = Host.SparkyIn(out Scene scene, food);
            T creature = scene.Add(make(scene.Abstract(type), new Vector2(230f, 100f)));
            creature.Violence(sparky.mainBodyChunk, null, creature.firstChunk, null, Creature.DamageType.Blunt, 0.5f, 0f);
            return creature;
        }

        [Fact]
        public void ABluntHitFromASparkyWithSevenFoodStunsALizard()
        {
            Assert.Equal(120, BluntHit(7, (a, p) => new Lizard(a, p), CreatureTemplate.Type.GreenLizard).stun);
        }
    }
}
