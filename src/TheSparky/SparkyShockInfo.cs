/*
 * Gives one slugcat a charged electric burst and marks which players count as Sparky.
 * SparkyShockInfo holds a weak reference to a single Player. ChargeUpdate is meant to be called
 * repeatedly: it counts consecutive calls where pick-up and down are held in a low body mode,
 * plays charging effects, and on the 31st call runs ShockCommand. ShockCommand spends food and
 * chooses among a land burst, an underwater burst and a food-starved fizzle by checking food and
 * submersion in turn. SparkySlugcatClass attaches one SparkyClass to each Player through a weak
 * table and reports whether that player's slugcat name is the Sparky one.
 */
using System;
using HUD;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Color = UnityEngine.Color;
using Mathf = UnityEngine.Mathf;
using Object = UnityEngine.Object;
using On;
using RWCustom;
using IEnumerator = System.Collections.IEnumerator;

namespace TheSparky;

public class SparkyShockInfo
{
    /// <summary>
    /// Weak, so this object never keeps a Player alive; both methods do nothing once the target has
    /// been collected.
    /// </summary>
    public WeakReference<Player> playerRef;
    public int ChargeTimer;
    /// <summary>
    /// Number of consecutive qualifying ChargeUpdate calls; any call that breaks the input or
    /// body-mode conditions sets it back to 0, so the charge cannot be built up in pieces.
    /// </summary>
    int pressedTime;

    public SparkyShockInfo(Player player)
    {
        playerRef = new WeakReference<Player>(player);
    }
    /// <summary>
    /// One step of the charge: reset, advance with effects, or fire, depending on the current
    /// input, regurgitation counter and body mode.
    /// </summary>
    public void ChargeUpdate()
    {
        if (playerRef.TryGetTarget(out Player player))
        {
            // The charge drops as soon as pick-up is released, down is not held, or the
            // swallow/regurgitate counter passes 90, even while the other conditions still hold.
            if (!(player.input[0].pckp && player.input[0].y < 0) || player.swallowAndRegurgitateCounter > 90)
            {
                pressedTime = 0;
            }
            else if ((player.bodyMode == Player.BodyModeIndex.Crawl || player.bodyMode == Player.BodyModeIndex.CorridorClimb || player.bodyMode == Player.BodyModeIndex.Swimming) || player.bodyMode == Player.BodyModeIndex.ZeroG)
            {
                // Reached only while crawling, corridor climbing, swimming or in zero gravity;
                // every such call blinks the player, jitters the head and plays the shock sound,
                // so the effects repeat on each step of the charge.
                player.Blink(4);
                pressedTime++;

                #region VFX
                    // A random unit direction, and a point 35% of the way from the head chunk's
                    // current position back toward its last one; the smoke and sparks below are
                    // placed from these two.
                    Vector2 onCircleNormal = Custom.DegToVec(360f * UnityEngine.Random.value);
                    Vector2 onCircle = Vector2.Lerp(player.firstChunk.pos, player.firstChunk.lastPos, 0.35f);
                    Vector2 onBody = player.firstChunk.pos;
                    (player.graphicsModule as PlayerGraphics).head.vel += Custom.RNV() * 4f;
                    player.room.PlaySound(SoundID.Centipede_Shock, onBody, 0.45f, 1f);

                    // On about 15% of charging steps, a grey flashing smoke and a puff of
                    // explosion smoke are added.
                    if (UnityEngine.Random.value < 0.15f)
                    {
                        player.room.AddObject(new Explosion.FlashingSmoke(onCircle + onCircleNormal * 1f * UnityEngine.Random.value, onCircleNormal * Mathf.Lerp(0.5f, 1f, Mathf.Pow(UnityEngine.Random.value, 1f)), 1f + 0.05f * UnityEngine.Random.value, new Color(0.71f, 0.71f, 0.71f), new Color(0.71f, 0.71f, 0.71f), UnityEngine.Random.Range(1, 3)));
                        player.room.AddObject(new Explosion.ExplosionSmoke(player.mainBodyChunk.pos, Custom.RNV() * 1.5f * UnityEngine.Random.value, 1f));
                    }

                    // On about half of the steps, four sparks fly outward along the same random
                    // direction, starting up to 15 or 20 units from the head chunk.
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        player.room.AddObject(new Spark(player.firstChunk.pos + onCircleNormal * UnityEngine.Random.value * 20f, onCircleNormal * Mathf.Lerp(4f, 18f, UnityEngine.Random.value), new Color(1f, 1f, 0.7f), null, 4, 18));
                        player.room.AddObject(new Spark(player.firstChunk.pos + onCircleNormal * UnityEngine.Random.value * 15f, onCircleNormal * Mathf.Lerp(8f, 18f, UnityEngine.Random.value), Color.white, null, 4, 18));
                        player.room.AddObject(new Spark(player.firstChunk.pos + onCircleNormal * UnityEngine.Random.value * 20f, onCircleNormal * Mathf.Lerp(4f, 18f, UnityEngine.Random.value), Color.white, null, 4, 18));
                        player.room.AddObject(new Spark(player.firstChunk.pos + onCircleNormal * UnityEngine.Random.value * 20f, onCircleNormal * Mathf.Lerp(4f, 18f, UnityEngine.Random.value), new Color(0.1f, 0.1f, 0.1f), null, 4, 18));
                    }
                #endregion VFX

                // Fires on the 31st qualifying call, because the counter must exceed 30; it then
                // restarts from 0, so holding the input keeps firing every 31 calls while food
                // allows.
                if (pressedTime > 30)
                {
                    pressedTime = 0;
                    ShockCommand();
                }
            }
            else
            {
                // Any other body mode, such as standing, cancels the charge even with the input
                // held.
                pressedTime = 0;
            }
        }
    }
    #region Methods
    /// <summary>
    /// Works out the burst from the food count and submersion. The three checks run one after
    /// another against the food count as it stands after earlier blocks have subtracted. For
    /// example, 3 pips on land: the land burst leaves 1, and the starved fizzle below then runs
    /// too.
    /// </summary>
    void ShockCommand()
    {
        if (playerRef.TryGetTarget(out Player player))
        {
            // Needs at least 2 pips and spends 2. This land burst runs whether or not the player
            // is submerged.
            if (player.FoodInStomach > 1)
            {
                player.SubtractFood(2);
                Vector2 burstPos = player.firstChunk.pos;

                Vector2 onCircleNormal = Custom.DegToVec(360f * UnityEngine.Random.value);
                Vector2 onCircle = Vector2.Lerp(player.firstChunk.pos, player.firstChunk.lastPos, 0.35f);

                // The player stuns and spasms itself for every burst, on top of the lungs and
                // aerobic exhaustion set below.
                player.Stun(100);

                player.room.AddObject(new CreatureSpasmer(player, false, 90));
                player.lungsExhausted = true;
                player.aerobicLevel = 2f;
                player.room.AddObject(new Spark(player.firstChunk.pos, Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(1f, 1f, 1f), null, 8, 14));
                // Visual ring of radius 450 around the burst; the damage reach used below is much
                // smaller.
                player.room.AddObject(new ShockWave(burstPos, 450f, 0.05f, 5, false));
                player.room.AddObject(new Explosion.FlashingSmoke(onCircle + onCircleNormal * 40f * UnityEngine.Random.value, onCircleNormal * Mathf.Lerp(4f, 20f, Mathf.Pow(UnityEngine.Random.value, 2f)), 1f + 0.05f * UnityEngine.Random.value, new Color(1f, 1f, 1f), Color.white, UnityEngine.Random.Range(3, 11)));
                player.room.AddObject(new Explosion.ExplosionSmoke(player.mainBodyChunk.pos, Custom.RNV() * 5f * UnityEngine.Random.value, 1.125f));
                player.room.AddObject(new CustomzapFlash.CustomZapCoil.CustomZapFlash(burstPos, 3.5f, new Color(0.9f, 0.9f, 0.2f)));
                player.room.PlaySound(SoundID.Zapper_Zap, burstPos);
                List<Weapon> list = new List<Weapon>();

                // Scans every object in every list of the room's physical objects, checking each
                // one for a creature to hit.
                for (int i = 0; i < player.room.physicalObjects.Length; i++)
                {
                    for (int j = 0; j < player.room.physicalObjects[i].Count; j++)
                    {
                        if (player.room.physicalObjects[i][j] is Weapon)
                        {
                            Weapon weapon = player.room.physicalObjects[i][j] as Weapon;
                            if (weapon.mode == Weapon.Mode.Thrown && Vector2.Distance(burstPos, weapon.firstChunk.pos) < 300f)
                            {
                                list.Add(weapon);
                            }
                        }
                        // Without co-op, or with friendly fire on, everything qualifies. In co-op
                        // with friendly fire off, only objects that are not Players, or Players
                        // that are NPCs, qualify, so other human players are spared.
                        bool friendly = ((!ModManager.CoopAvailable || Custom.rainWorld.options.friendlyFire) ? true : ((player.room.physicalObjects[i][j] as Player == null) || (player.room.physicalObjects[i][j] as Player).isNPC));
                        if (player.room.physicalObjects[i][j] is Creature && player.room.physicalObjects[i][j] != player && !(player.room.physicalObjects[i][j] as Creature).dead && friendly)
                        {
                            Creature creature = player.room.physicalObjects[i][j] as Creature;
                            // Hits creatures closer than 200 units; those between 100 and 200 must
                            // also be in visual contact with the player, while those under 100 are
                            // hit even behind cover.
                            if (!creature.dead && Vector2.Distance(burstPos, creature.firstChunk.pos) < 200f && (Vector2.Distance(burstPos, creature.firstChunk.pos) < 100f || player.room.VisualContact(player.abstractCreature.pos, creature.abstractCreature.pos)))
                            {
                                // Records the hit as the player's attack and tags the creature, so
                                // a resulting death is credited to the player.
                                player.room.socialEventRecognizer.WeaponAttack(null, player, creature, true);
                                creature.SetKillTag(player.abstractCreature);
                                // Centipedes take a lighter hit than other creatures: stun 150,
                                // damage 7 and a 160-step spasm, against stun 200, damage 15 and
                                // 190 for all others. Both are electric damage with a 30-unit push
                                // away from the burst.
                                if (creature is Centipede)
                                {
                                    creature.Stun(150);
                                    creature.Violence(player.mainBodyChunk, Custom.DegToVec(Custom.AimFromOneVectorToAnother(burstPos, creature.firstChunk.pos)) * 30f, creature.mainBodyChunk, null, Creature.DamageType.Electric, 7f, 120f);
                                    creature.room.AddObject(new CreatureSpasmer(creature, false, 160));
                                    // This smoke is placed from the player's onCircle point, not
                                    // the creature's, so it appears around the player; the
                                    // explosion smoke and spark use the creature's body chunk.
                                    creature.room.AddObject(new Explosion.FlashingSmoke(onCircle + onCircleNormal * 40f * UnityEngine.Random.value, onCircleNormal * Mathf.Lerp(4f, 20f, Mathf.Pow(UnityEngine.Random.value, 2f)), 1f + 0.05f * UnityEngine.Random.value, new Color(1f, 1f, 1f), Color.white, UnityEngine.Random.Range(3, 11)));
                                    creature.room.AddObject(new Explosion.ExplosionSmoke(creature.mainBodyChunk.pos, Custom.RNV() * 5f * UnityEngine.Random.value, 1f));
                                    creature.room.AddObject(new Spark(creature.mainBodyChunk.pos, Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.7f, 0.7f, 1f), null, 8, 14));
                                }
                                else
                                {
                                    creature.Stun(200);
                                    creature.Violence(player.mainBodyChunk, Custom.DegToVec(Custom.AimFromOneVectorToAnother(burstPos, creature.firstChunk.pos)) * 30f, creature.mainBodyChunk, null, Creature.DamageType.Electric, 15f, 120f);
                                    creature.room.AddObject(new CreatureSpasmer(creature, false, 190));
                                    creature.room.AddObject(new Explosion.FlashingSmoke(onCircle + onCircleNormal * 40f * UnityEngine.Random.value, onCircleNormal * Mathf.Lerp(4f, 20f, Mathf.Pow(UnityEngine.Random.value, 2f)), 1f + 0.05f * UnityEngine.Random.value, new Color(1f, 1f, 1f), Color.white, UnityEngine.Random.Range(3, 11)));
                                    creature.room.AddObject(new Explosion.ExplosionSmoke(creature.mainBodyChunk.pos, Custom.RNV() * 5f * UnityEngine.Random.value, 1f));
                                    creature.room.AddObject(new Spark(creature.mainBodyChunk.pos, Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.7f, 0.7f, 1f), null, 8, 14));
                                }
                                // Replaces, not adds to, the first chunk's velocity: 30 units per
                                // step along the direction from the burst to the creature.
                                creature.firstChunk.vel = Custom.DegToVec(Custom.AimFromOneVectorToAnother(burstPos, creature.firstChunk.pos)) * 30f;
                                // Tentacle plants let go of everything they hold, freeing any
                                // creature they had grabbed.
                                if (creature is TentaclePlant)
                                {
                                    for (int k = 0; k < creature.grasps.Length; k++)
                                    {
                                        creature.ReleaseGrasp(k);
                                    }
                                }
                                // In co-op with friendly fire off, the kill tag is set a second
                                // time.
                                if (ModManager.CoopAvailable && !Custom.rainWorld.options.friendlyFire)
                                {
                                    creature.SetKillTag(player.abstractCreature);
                                    if (creature.abstractCreature.creatureTemplate.type == MoreSlugcats.MoreSlugcatsEnums.CreatureTemplateType.SlugNPC)
                                    {
                                        // Goes on with the next object in the scan.
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Underwater with fewer than 3 pips left after the land burst, nothing else happens;
            // with 4 pips, for example, the land burst leaves 2 and this returns.
            if (player.Submersion > 0f && player.FoodInStomach < 3)
            {
                return;
            }
            // The underwater burst needs 3 or more pips still left and spends 2 more, so 5 pips
            // underwater runs both bursts and then, with 1 left, the starved fizzle as well.
            if (player.Submersion > 0f && player.FoodInStomach > 2)
            {
                Vector2 burstPos = player.firstChunk.pos;

                Vector2 onCircleNormal = Custom.DegToVec(360f * UnityEngine.Random.value);
                Vector2 onCircle = Vector2.Lerp(player.firstChunk.pos, player.firstChunk.lastPos, 0.35f);

                player.SubtractFood(2);

                // Mathf.Lerp clamps its factor to 1, so a factor of 10 always yields 1000 whether
                // or not MMF is active.
                player.room.AddObject(new UnderwaterShock(player.room, player, player.bodyChunks[0].pos, 14, Mathf.Lerp(ModManager.MMF ? 0f : 100f, 1000f, 10f), 12f, player, new Color(0.8f, 0.8f, 0.3f)));
                // A stronger self-penalty than on land: stun 200 and a 150-step spasm instead of
                // 100 and 90.
                player.Stun(200);

                player.lungsExhausted = true;
                player.aerobicLevel = 2f;
                player.slowMovementStun = Math.Max(player.slowMovementStun, (int)Custom.LerpMap(player.aerobicLevel, 0.7f, 0.4f, 6f, 0f, 1f));
                player.room.AddObject(new CreatureSpasmer(player, false, 150));

                List<Weapon> list = new List<Weapon>();
                // The same scan as the land burst, with a wider reach and a simpler hit.
                for (int j = 0; j < player.room.physicalObjects.Length; j++)
                {
                    for (int k = 0; k < player.room.physicalObjects[j].Count; k++)
                    {
                        if (player.room.physicalObjects[j][k] is Weapon)
                        {
                            Weapon weapon = player.room.physicalObjects[j][k] as Weapon;
                            if (weapon.mode == Weapon.Mode.Thrown && Vector2.Distance(burstPos, weapon.firstChunk.pos) < 300f)
                            {
                                list.Add(weapon);
                            }
                        }
                        // The same co-op friendly-fire rule as the dry burst.
                        bool friendly = ((!ModManager.CoopAvailable || Custom.rainWorld.options.friendlyFire) ? true : ((player.room.physicalObjects[j][k] as Player == null) || (player.room.physicalObjects[j][k] as Player).isNPC));
                        if (player.room.physicalObjects[j][k] is Creature && player.room.physicalObjects[j][k] != player && !(player.room.physicalObjects[j][k] as Creature).dead && friendly)
                        {
                            Creature creature = player.room.physicalObjects[j][k] as Creature;
                            // Underwater reach is 400 units instead of 200; the 100-unit no-sight
                            // rule is the same.
                            if (Vector2.Distance(burstPos, creature.firstChunk.pos) < 400f && (Vector2.Distance(burstPos, creature.firstChunk.pos) < 100f || player.room.VisualContact(player.abstractCreature.pos, creature.abstractCreature.pos)))
                            {
                                // Underwater hits only stun for 200 and spasm for 190; there is no
                                // Violence call, no push and no special case for centipedes or
                                // tentacle plants.
                                player.room.socialEventRecognizer.WeaponAttack(null, player, creature, true);
                                creature.SetKillTag(player.abstractCreature);
                                creature.Stun(200);
                                creature.room.AddObject(new CreatureSpasmer(creature, false, 190));
                                creature.room.AddObject(new Explosion.FlashingSmoke(onCircle + onCircleNormal * 40f * UnityEngine.Random.value, onCircleNormal * Mathf.Lerp(4f, 20f, Mathf.Pow(UnityEngine.Random.value, 2f)), 1f + 0.05f * UnityEngine.Random.value, new Color(1f, 1f, 1f), Color.white, UnityEngine.Random.Range(3, 11)));
                                creature.room.AddObject(new Explosion.ExplosionSmoke(creature.mainBodyChunk.pos, Custom.RNV() * 5f * UnityEngine.Random.value, 1f));
                                creature.room.AddObject(new Spark(creature.mainBodyChunk.pos, Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.7f, 0.7f, 1f), null, 8, 14));
                            }
                        }
                    }
                }
            }
            // The starved outcome, with fewer than 2 pips at this point: the player stuns for 150
            // and gets a higher aerobic level than in the bursts. It creates effects only and
            // affects no other creature.
            if (player.FoodInStomach < 2)
            {
                player.Stun(150);
                player.lungsExhausted = true;
                player.aerobicLevel = 3f;
                player.slowMovementStun = Math.Max(player.slowMovementStun, (int)Custom.LerpMap(player.aerobicLevel, 0.7f, 0.4f, 6f, 0f, 1f));

                Vector2 burstPos = player.firstChunk.pos;
                // Eight smoke puffs and ten sparks thrown up to 40 units out from the burst point,
                // around a white light of radius 160.
                for (int l = 0; l < 8; l++)
                {
                    player.room.AddObject(new Explosion.ExplosionSmoke(burstPos, Custom.RNV() * 5f * UnityEngine.Random.value, 1f));
                }
                player.room.AddObject(new Explosion.ExplosionLight(burstPos, 160f, 1f, 3, Color.white));
                for (int m = 0; m < 10; m++)
                {
                    Vector2 b = Custom.RNV();
                    player.room.AddObject(new Spark(burstPos + b * UnityEngine.Random.value * 40f, b * Mathf.Lerp(4f, 30f, UnityEngine.Random.value), Color.white, null, 4, 18));
                }
                player.room.AddObject(new ShockWave(burstPos, 200f, 0.2f, 6, false));

                // Volume varies between 0.3 and 0.6 and pitch between 0.5 and 2.5 on each fizzle.
                player.room.PlaySound(SoundID.Fire_Spear_Explode, burstPos, 0.3f + UnityEngine.Random.value * 0.3f, 0.5f + UnityEngine.Random.value * 2f);
            }
        }
    }
    #endregion
}

public static class SparkySlugcatClass
{
    /// <summary>
    /// Maps each Player to its SparkyClass; the weak table holds no strong reference to the Player,
    /// so an entry goes away along with its player.
    /// </summary>
    static readonly ConditionalWeakTable<Player, SparkyClass> CWT = new();
    /// <summary>
    /// Creates the SparkyClass on first lookup and returns that same instance on every later lookup
    /// for the same player.
    /// </summary>
    public static SparkyClass GetCat(this Player player) => CWT.GetValue(player, _ => new SparkyClass(player));
    /// <summary>
    /// Also hands back the SparkyClass through the out parameter, so callers can check the flag and
    /// use the data in one condition.
    /// </summary>
    public static bool IsSparky(this Player player, out SparkyClass sparky) => (sparky = player.GetCat()).IsSparky;
    /// <summary>
    /// Lets graphics code run the same check through the player that owns the graphics.
    /// </summary>
    public static bool IsSparky(this PlayerGraphics pg, out SparkyClass sparky) => pg.player.IsSparky(out sparky);

    public class SparkyClass
    {
        public bool IsSparky;
        public bool ShockCollide;

        public readonly Player player;
        public SparkyClass(Player player)
        {
            // Compared by the exact name string, and only once when the table entry is created;
            // the flag does not follow later changes to the player's stats.
            IsSparky = player.slugcatStats.name.value == "SparkyCat";

            if (IsSparky)
            {
                // Set only for Sparky players, so for any other player this field stays null.
                this.player = player;
            }

        }
    }


}
