using UnityEngine;

namespace TheSparky
{
    /// <summary>
    /// The Sparky's electric immunity: an Electric hit on a SparkyCat player does nothing, and
    /// every other hit goes to the original.
    /// </summary>
    public class UpdateElectric
    {
        public void Hook()
        {
            On.Creature.Violence += Sparky_ElectricImmunity;
        }

        private static void Sparky_ElectricImmunity(On.Creature.orig_Violence orig, Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, Creature.DamageType type, float damage, float stunBonus)
        {
            if (type == Creature.DamageType.Electric && self is Player player && player.slugcatStats.name.value == "SparkyCat")
            {
                return;
            }
            orig(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
        }
    }
}
