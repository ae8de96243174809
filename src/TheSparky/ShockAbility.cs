/*
 * Gives a slugcat whose stats name is "SparkyCat" electric attacks by hooking the game's player
 * collision, slam check and Violence methods. Hook must be called on an instance to register them,
 * and every handler passes other slugcats and other damage straight to the original. When such a
 * player touches a creature, a roll into it shocks the target and starts a cooldown kept in the
 * player's gourmandAttackNegateTime. Other contact goes through the slam check, which runs with
 * the player posing as Gourmand and scales damage by fall distance and stun by speed. Blunt hits
 * by a SparkyCat with at least 4 food add stacked stuns and sparks after the original damage, in
 * three tiers by food count.
 */
using System;
using System.Security.Permissions;
using UnityEngine;

namespace TheSparky
{
    /// <summary>
    /// Derives from UpdatableAndDeletable but has no fields; the three Violence handlers are
    /// instance methods, so the delegates Hook subscribes keep the instance it was called on as
    /// their target.
    /// </summary>
    public class ShockAbility : UpdatableAndDeletable
    {
        /// <summary>
        /// Registers the collision and slam condition hooks, and the blunt attack shock on
        /// creatures, lizards and centipedes.
        /// </summary>
        public void Hook()
        {
            // Each += adds one more handler, so calling Hook a second time makes every shock run
            // twice per event.
            On.Player.Collide += Sparky_Collide;
            On.Player.SlugSlamConditions += Sparky_SlugSlamConditions;
            On.Creature.Violence += Creature_Violence;
            On.Lizard.Violence += Lizard_Violence;
            On.Centipede.Violence += Centipede_Violence;
        }
        /// <summary>
        /// Replaces Player.Collide for SparkyCat. Non-creature objects go to the original, but a
        /// creature contact never reaches it, so the usual creature collision response is replaced
        /// by the roll shock or the slam below.
        /// </summary>
        public static void Sparky_Collide(On.Player.orig_Collide orig, Player self, PhysicalObject otherObject, int myChunk, int otherChunk)
        {
            // Matched on the string value of the stats name; any other slugcat takes the else
            // branch and gets the original Collide unchanged.
            if (self.slugcatStats.name.value == "SparkyCat")
            {
                Creature crit = otherObject as Creature;
                if (crit == null)
                {
                    orig(self, otherObject, myChunk, otherChunk);
                    return;
                }
                // Under 4 food the method returns before any shock and without calling orig, so a
                // hungry SparkyCat neither shocks a creature nor gets the original collision
                // handling for it.
                if (self.FoodInStomach < 4)
                {
                    return;
                }
                //Stun things on roll
                if (self.FoodInStomach > 3)
                {
                    // The roll shock needs the cooldown at zero or below and the Roll animation;
                    // with 4 or more food but no ready roll, control falls through to the slam
                    // check below.
                    bool rollReady = self.gourmandAttackNegateTime <= 0 && self.animation == Player.AnimationIndex.Roll;
                    if (rollReady)
                    {
                        // friendlyPlayer is true when the target is a player and friendly fire is
                        // off. In co-op, such players are left alone, and so are SlugNPCs and dead
                        // creatures.
                        bool friendlyPlayer = otherObject is Player && !RWCustom.Custom.rainWorld.options.friendlyFire;
                        // Dead targets and SlugNPCs are skipped. friendlyPlayer only matters when
                        // co-op is available, so without co-op a player target is shocked whatever
                        // the friendly fire option says.
                        if (!crit.dead && (crit.abstractCreature.creatureTemplate.type != MoreSlugcats.MoreSlugcatsEnums.CreatureTemplateType.SlugNPC) && (!ModManager.CoopAvailable || !friendlyPlayer))
                        {
                            RWCustom.Custom.Log(new string[]
                            {
                                "SLUGROLLED! stun: 120 damage: 1"
                            });
                            // Shake strength grows with speed and mass; the last argument stays
                            // zero unless the first body chunk weighs more than 30.
                            self.room.ScreenMovement(self.bodyChunks[0].pos, self.mainBodyChunk.vel * self.bodyChunks[0].mass * 5f * 0.1f, Mathf.Max((self.bodyChunks[0].mass - 30f) / 50f, 0f));
                            self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos, 1.35f, 1f);
                            self.room.PlaySound(SoundID.Slugcat_Terrain_Impact_Hard, self.mainBodyChunk);
                            crit.room.AddObject(new CreatureSpasmer(crit, false, 150));
                            crit.SetKillTag(self.abstractCreature);
                            // Deals 1 electric damage with a stun bonus of 120, pushed along the
                            // player's velocity with x weighted five times: a velocity of (3, -2)
                            // gives a momentum of (15, -2). The kill tag is set first, so a death
                            // from this hit is credited to the player.
                            crit.Violence(self.mainBodyChunk, new Vector2(self.mainBodyChunk.vel.x * 5f, self.mainBodyChunk.vel.y), crit.firstChunk, null, Creature.DamageType.Electric, 1f, 120f);
                            // Stun(120) is called directly as well, on top of the stun bonus
                            // passed to Violence.
                            crit.Stun(120);
                            // A second spasmer is added on the player, so the attacker twitches
                            // too.
                            crit.room.AddObject(new CreatureSpasmer(self, false, 150));
                            
                            // Each of the 15 passes adds one Spark and two MouseSparks, 45 effect
                            // objects per shock. The MouseSparks start 9 and 3 units out along one
                            // random direction, with speeds of up to 27 and 12 added to the
                            // player's velocity.
                            for (int i = 0; i < 15; i++)
                            {
                                Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                                self.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                                self.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                                self.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                            }
                            // Ends the roll: the animation is cleared, the velocity is reversed
                            // and halved, so (12, 2) becomes (-6, -1), and rollDirection is reset,
                            // so the player rebounds off the target.
                            self.animation = Player.AnimationIndex.None;
                            self.mainBodyChunk.vel.Scale(new Vector2(-0.5f, -0.5f));
                            self.rollDirection = 0;
                            // && binds tighter than ||, so this reads as (HealthState with clamped
                            // health 0) or a dead state; the spear sound plays for a kill and the
                            // needle sound for a survivor.
                            if (crit.State is HealthState && (crit.State as HealthState).ClampedHealth == 0f || crit.State.dead)
                            {
                                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos, 1.35f, 1f);
                                self.room.PlaySound(SoundID.Spear_Stick_In_Creature, self.mainBodyChunk, false, 1.7f, 1f);
                            }
                            else
                            {
                                self.room.PlaySound(SoundID.Big_Needle_Worm_Impale_Terrain, crit.mainBodyChunk, false, 1.2f, 1f);
                            }
                            // This starts the cooldown checked in rollReady, so contact held over
                            // several frames does not shock every frame.
                            self.gourmandAttackNegateTime = 20;
                        }
                        // Any ready roll ends the method here, including one whose target was
                        // filtered out above, so that contact never reaches the slam check.
                        return;
                    }
                }
                //Stun things on slug slam
                if (self.SlugSlamConditions(otherObject))
                {
                    // SlugSlamConditions goes through Sparky_SlugSlamConditions, so the original
                    // evaluates the slam as it would for Gourmand. Damage starts at 4 and stun at
                    // 120; a belly slide or rocket jump replaces both with a flat 0.25 and 50.
                    float dam = 4f;
                    int stun = 120;
                    if (self.animation == Player.AnimationIndex.BellySlide || self.animation == Player.AnimationIndex.RocketJump)
                    {
                        dam = 0.25f;
                        stun = 50;
                    }
                    else
                    {
                        // fallDistance is the distance fallen since the last ground contact.
                        // Positions grow upward, so a fall gives a positive value.
                        float fallDistance = self.lastGroundY - self.firstChunk.pos.y;
                        // Stun is 120 times the whole multiples of 7 in the body speed: speed 10
                        // gives 120, 15 gives 240, and anything under 7 gives 0, which the floor
                        // check below keeps at zero.
                        stun = (int)(stun * Mathf.Floor(Mathf.Abs(self.mainBodyChunk.vel.magnitude) / 7f));
                        
                        // Fall tiers from the base damage of 4: under 100 gives 2, under 200 keeps
                        // 4, under 320 gives 8, under 600 gives 12, and beyond that gives 20.
                        // Rising above the last ground level makes the distance negative, which
                        // lands in the first tier.
                        if (fallDistance < 100f)
                        {
                            dam /= 2f;
                        }
                        else if (fallDistance < 200f)
                        {
                            dam *= 1f;
                        }
                        else if (fallDistance < 320f)
                        {
                            dam *= 2f;
                        }
                        else if (fallDistance < 600f)
                        {
                            dam *= 3f;
                        }
                        else
                        {
                            dam *= 5f;
                        }
                    }
                    // Stun is capped at 240, so speed 30 (4 multiples, 480) still gives 240, and
                    // values under 25 become 0. The slide's 50 passes both checks unchanged.
                    if (stun > 240)
                    {
                        stun = 240;
                    }
                    if (dam < 0f)
                    {
                        dam = 0f;
                    }
                    if (stun < 25)
                    {
                        stun = 0;
                    }
                    if (dam != 0f || stun != 0)
                    {
                        // Small creatures never get the rebound below; the player keeps 90 percent
                        // of its velocity instead.
                        bool skipSlamBounce = crit.abstractCreature.creatureTemplate.smallCreature;
                        // A dead target gets only the impact sound, but the rebound or damping
                        // below still applies.
                        if (!crit.dead)
                        {
                            // The logged incoming speed is the larger of the vertical speed and
                            // the total speed, and dist repeats the fall distance.
                            RWCustom.Custom.Log(new string[]{
                                "SLUGSMASH! slide:",
                                (self.animation == Player.AnimationIndex.BellySlide || self.animation == Player.AnimationIndex.RocketJump).ToString(),
                                "incoming speed:",
                                (Mathf.Max(self.mainBodyChunk.vel.y, self.mainBodyChunk.vel.magnitude).ToString()),
                                "dist:",
                                (self.lastGroundY - self.firstChunk.pos.y).ToString(),
                                "stun:",
                                stun.ToString(),
                                "damage:",
                                dam.ToString()
                            });
                            self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos, 1.35f, 1f);
                            self.room.PlaySound(SoundID.Slugcat_Terrain_Impact_Hard, self.mainBodyChunk);
                            crit.SetKillTag(self.abstractCreature);
                            // The computed damage and stun go into Violence as electric damage,
                            // with the same momentum weighting as the roll. Stun(120) then adds a
                            // fixed stun whatever the computed value was.
                            crit.Violence(self.mainBodyChunk, new Vector2(self.mainBodyChunk.vel.x * 5f, self.mainBodyChunk.vel.y), crit.firstChunk, null, Creature.DamageType.Electric, dam, stun);
                            crit.Stun(120);
                            crit.room.AddObject(new CreatureSpasmer(crit, false, 120));
                            for (int i = 0; i < 15; i++)
                            {
                                Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                                self.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                                self.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                                self.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                            }
                            // A big jellyfish is killed outright, and the player keeps moving
                            // through it with no rebound.
                            if (otherObject is MoreSlugcats.BigJellyFish)
                            {
                                skipSlamBounce = true;
                                crit.Die();
                            }
                            // Same kill check as the roll path, with the same choice of sounds.
                            if (crit.State is HealthState && (crit.State as HealthState).ClampedHealth == 0f || crit.State.dead)
                            {
                                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos, 1.35f, 1f);
                                self.room.PlaySound(SoundID.Spear_Stick_In_Creature, self.mainBodyChunk, false, 1.7f, 1f);
                            }
                            else
                            {
                                self.room.PlaySound(SoundID.Big_Needle_Worm_Impale_Terrain, crit.mainBodyChunk, false, 1.2f, 1f);
                            }
                        }
                        else
                        {
                            self.room.PlaySound(SoundID.Slugcat_Terrain_Impact_Hard, self.mainBodyChunk);
                        }
                        // Under speed 40 the player rebounds at half speed in the opposite
                        // direction and both body chunks take that velocity, so (8, -30) becomes
                        // (-4, 15). Faster impacts, and targets that skip the bounce, are only
                        // damped to 90 percent.
                        if (self.mainBodyChunk.vel.magnitude < 40f && !skipSlamBounce)
                        {
                            self.mainBodyChunk.vel.Scale(new Vector2(-0.5f, -0.5f));
                            self.bodyChunks[0].vel = self.mainBodyChunk.vel;
                            self.bodyChunks[1].vel = self.mainBodyChunk.vel;
                        }
                        else
                        {
                            self.mainBodyChunk.vel.Scale(new Vector2(0.9f, 0.9f));
                        }
                    }
                    // After a belly slide with 4 or more food, horizontal speed is cut to a third
                    // and rollCounter is set to 99. This runs after the shock block, for dead
                    // targets as well.
                    if (self.FoodInStomach > 3 && self.animation == Player.AnimationIndex.BellySlide)
                    {
                        self.mainBodyChunk.vel.x /= 3f;
                        self.rollCounter = 99;
                    }
                }
            }
            else
            {
                orig(self, otherObject, myChunk, otherChunk);
            }
        }
        /// <summary>
        /// Only SparkyCat takes the class swap; any other slugcat gets the original result
        /// unchanged.
        /// </summary>
        private static bool Sparky_SlugSlamConditions(On.Player.orig_SlugSlamConditions orig, Player self, PhysicalObject otherObject)
        {
            if (self.slugcatStats.name.value != "SparkyCat")
            {
                return orig(self, otherObject);
            }
            // SlugCatClass is set to Gourmand only for the original call, then restored before
            // returning, so code outside the call sees the real class.
            SlugcatStats.Name slugCatClass = self.SlugCatClass;
            self.SlugCatClass = MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Gourmand;
            bool result = orig(self, otherObject);
            self.SlugCatClass = slugCatClass;
            return result;
        }
        /// <summary>
        /// Runs the original Violence first, so the base damage and stun land before any extra
        /// shock. Only blunt hits whose source chunk belongs to a SparkyCat player get more; a null
        /// source becomes a null player through ?. and gets nothing extra.
        /// </summary>
        private void Creature_Violence(On.Creature.orig_Violence orig, Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, Creature.DamageType type, float damage, float stunBonus)
        {
            orig(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
            Player player = source?.owner as Player;
            // With 3 or less food a blunt hit gets nothing beyond the original Violence.
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach <= 3)
            {
                return;
            }
            //Stun things on light attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach > 3)
            {
                // The three tiers are separate ifs, and every one whose condition holds runs in
                // order: 4 to 6 food gives the light shock, 7 to 10 the light then the medium, and
                // exactly 11 all three. Each tier makes its own Stun call, adds a spasmer and adds
                // 45 spark objects.
                self.Stun(80);
                self.room.AddObject(new CreatureSpasmer(self, false, 100));
                // Each body chunk gets a random push and a random position shift of up to 2 units;
                // the medium and heavy tiers raise this to 5 and 10.
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 2f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 2f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    // The sparks go into the player's room but are placed at the target's first
                    // chunk.
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
            //Stun things on medium attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach > 6)
            {
                // Medium tier for 7 or more food; its Stun(120) follows the light tier's Stun(80)
                // in the same call.
                self.Stun(120);
                self.room.AddObject(new CreatureSpasmer(self, false, 120));
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 5f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 5f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
            //Stun things on heavy attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach == 11)
            {
                // Only at exactly 11 food; a count above 11 skips this tier but still runs the
                // light and medium ones.
                self.Stun(150);
                self.room.AddObject(new CreatureSpasmer(self, false, 150));
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 10f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 10f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
        }

        /// <summary>
        /// Same tiers and effects as Creature_Violence, hooked separately on Lizard.Violence, with
        /// the original run first.
        /// </summary>
        private void Lizard_Violence(On.Lizard.orig_Violence orig, Lizard self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, Creature.DamageType type, float damage, float stunBonus)
        {
            // The original lizard Violence applies its own damage and stun before any shock is
            // added.
            orig(self, source, directionAndMomentum, hitChunk, onAppendagePos, type, damage, stunBonus);
            Player player = source?.owner as Player;
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach <= 3)
            {
                return;
            }
            //Stun things on light attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach > 3)
            {
                // Light lizard tier for 4 or more food, with a jitter of up to 2 units; the medium
                // and heavy tiers use 5 and 10.
                self.Stun(80);
                self.room.AddObject(new CreatureSpasmer(self, false, 100));
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 2f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 2f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
            //Stun things on medium attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach > 6)
            {
                self.Stun(120);
                self.room.AddObject(new CreatureSpasmer(self, false, 120));
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 5f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 5f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
            //Stun things on heavy attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach == 11)
            {
                // Heavy lizard tier, only at exactly 11 food, with a jitter of up to 10 units.
                self.Stun(150);
                self.room.AddObject(new CreatureSpasmer(self, false, 150));
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 10f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 10f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
        }

        /// <summary>
        /// Same tiers for centipedes, but the body chunk jitter is larger: up to 4, 7 and 12 units
        /// per tier instead of 2, 5 and 10.
        /// </summary>
        private void Centipede_Violence(On.Centipede.orig_Violence orig, Centipede self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, Creature.DamageType type, float damage, float stunBonus)
        {
            orig(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
            Player player = source?.owner as Player;
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach <= 3)
            {
                return;
            }
            //Stun things on light attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach > 3)
            {
                // Light centipede tier for 4 or more food; each of the centipede's body chunks is
                // shifted by up to 4 units.
                self.Stun(80);
                self.room.AddObject(new CreatureSpasmer(self, false, 100));
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 4f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 4f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
            //Stun things on medium attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach > 6)
            {
                // Medium centipede tier for 7 or more food, running after the light one, with a
                // jitter of up to 7 units.
                self.Stun(120);
                self.room.AddObject(new CreatureSpasmer(self, false, 120));
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 7f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 7f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
            //Stun things on heavy attack
            if (player != null && player.slugcatStats.name.value == "SparkyCat" && type == Creature.DamageType.Blunt && player.FoodInStomach == 11)
            {
                // Heavy centipede tier, only at exactly 11 food, with a jitter of up to 12 units,
                // after both lower tiers have run.
                self.Stun(150);
                self.room.AddObject(new CreatureSpasmer(self, false, 150));
                for (int i = 0; i < self.bodyChunks.Length; i++)
                {
                    self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 12f * UnityEngine.Random.value;
                    self.bodyChunks[i].pos += RWCustom.Custom.RNV() * 12f * UnityEngine.Random.value;
                }
                for (int i = 0; i < 15; i++)
                {
                    Vector2 vector = RWCustom.Custom.DegToVec(360f * UnityEngine.Random.value);
                    player.room.AddObject(new Spark(self.firstChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.9f, 0.9f, 0.9f), null, 8, 14));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 9f, self.firstChunk.vel + vector * 27f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 0.2f)));
                    player.room.AddObject(new MouseSpark(self.firstChunk.pos + vector * 3f, self.firstChunk.vel + vector * 12f * UnityEngine.Random.value, 20f, new Color(1f, 1f, 1f)));
                }
                self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, self.firstChunk.pos);
            }
        }
    }
}
