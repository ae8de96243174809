/*
 * Adds the Sparky character's Jolly Co-op pup icons and its gameplay changes through On hooks, all
 * registered by Hook. Movement and jumping scale with food held. The speed hook rewrites
 * slugcatStats after every original MovementUpdate, and the slide hook multiplies horizontal
 * velocity. The jump hook adds flips, boosts and droplets. Pickup checks for Sparky replace the
 * original CanIPickThisUp outright. Each hook changes only Sparky, except the Expedition agility
 * override, which applies to any player.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using BepInEx;
using DevInterface;
using UnityEngine;
using Random = UnityEngine.Random;
using MonoMod;
using RWCustom;
using On;
using Noise;
using System.Runtime.CompilerServices;
using SlugBase.Features;
using SlugBase;
using static SlugBase.Features.FeatureTypes;



namespace TheSparky

{
    public class Slugbase : UpdatableAndDeletable
    {
        // Custom Pup Button
        public static string SparkyJollyCoopPupButton(On.JollyCoop.JollyMenu.JollyPlayerSelector.orig_GetPupButtonOffName orig, JollyCoop.JollyMenu.JollyPlayerSelector JPS)
        {

            // The class chosen for this selector's slot may be null, hence the null check before
            // reading its value.
            SlugcatStats.Name playerClassSet = JPS.JollyOptions(JPS.index).playerClass;

            if (playerClassSet != null && playerClassSet.value.Equals("SparkyCat"))
            {
                // Sparky gets its own off-state icon name; other classes and a null class keep the
                // original name.
                return "Sparky_pup_off";
            }
            return orig.Invoke(JPS);
        }

        //------------------------------------------
        public static bool ContainsSparky(string str)
        {

            // A case-sensitive substring test against Plugin.Sparkyname's value, used here to
            // recognise a button by its off-state name.
            return str.Contains(Plugin.Sparkyname.value);

        }

        private static void SparkySymbolButtonToggle_LoadIcon(On.JollyCoop.JollyMenu.SymbolButtonToggle.orig_LoadIcon orig, JollyCoop.JollyMenu.SymbolButtonToggle self)
        {
            // Only a toggled button whose off name matches takes the custom path; every other
            // button loads through the original.
            if (ContainsSparky(self.symbolNameOff) && self.isToggled)
            {
                try
                {
                    if (self.symbolNameOff.Contains(Plugin.Sparkyname.value))
                    {
                        self.symbol.fileName = "Sparky_pup_on";
                    }
                    // The load and the sprite lookup both use the temporary Sparky file name. Any
                    // exception is discarded, and the finally block still runs.
                    self.symbol.LoadFile();
                    self.symbol.sprite.SetElementByName(self.symbol.fileName);
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Restoring symbolNameOn means the Sparky file name lasts only for this call,
                    // so later readers of fileName see the normal on-name.
                    self.symbol.fileName = self.symbolNameOn;
                }
            }
            else
            {
                orig.Invoke(self);
            }
        }
        // Custom Pup Button
        //--------------------------------------
        // Start Hooks
        public void Hook()
        {

            // Both MovementUpdate hooks chain around one original call, and each adds its change
            // after orig returns.
            On.JollyCoop.JollyMenu.JollyPlayerSelector.GetPupButtonOffName += SparkyJollyCoopPupButton;
            On.JollyCoop.JollyMenu.SymbolButtonToggle.LoadIcon += SparkySymbolButtonToggle_LoadIcon;
            On.Player.Jump += Player_Jump;
            On.Player.MovementUpdate += BellySlide;
            On.Player.MovementUpdate += Speed_Update;
            On.Player.CanIPickThisUp += StuckSpear;

        }
        //End of Hooks
        //--------------------------------------

        //----------------------------------------
        // Start Speed Update
        private void Speed_Update(On.Player.orig_MovementUpdate orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            // The tiers are separate ifs, not else-ifs, so every matching tier writes in turn and
            // the highest wins. With 8 food, the <4 test fails and >3 writes the level 2 values.
            // Then >6 overwrites them with 1.2/1.22/0.825, and >10 fails.
            if (self.slugcatStats.name.value == "SparkyCat" && self.FoodInStomach < 4)
            //normal speed
            {
                // Values are written into slugcatStats on every call, so they follow the current
                // food count both up and down.
                self.slugcatStats.runspeedFac = 1F;
                self.slugcatStats.poleClimbSpeedFac = 1.07F;
                self.slugcatStats.corridorClimbSpeedFac = 0.9F;
            }
            if (self.slugcatStats.name.value == "SparkyCat" && self.FoodInStomach > 3)
            // level 2 
            {
                self.slugcatStats.runspeedFac = 1.10F;
                self.slugcatStats.poleClimbSpeedFac = 1.12F;
                self.slugcatStats.corridorClimbSpeedFac = 0.875F;
            
            }
            if (self.slugcatStats.name.value == "SparkyCat" && self.FoodInStomach > 6)
            //level 3
            {
                self.slugcatStats.runspeedFac = 1.2F;
                self.slugcatStats.poleClimbSpeedFac = 1.22F;
                self.slugcatStats.corridorClimbSpeedFac = 0.825F;
            }
            if (self.slugcatStats.name.value == "SparkyCat" && self.FoodInStomach >10)
            //level 4
            {
                self.slugcatStats.runspeedFac = 1.325F;
                self.slugcatStats.poleClimbSpeedFac = 1.32F;
                self.slugcatStats.corridorClimbSpeedFac = 0.8F;
            }
            // update for EXP
            if (ModManager.Expedition && ModManager.MSC && Custom.rainWorld.ExpeditionMode && Expedition.ExpeditionGame.activeUnlocks.Contains("unl-agility"))
            {
                self.slugcatStats.lungsFac = 0.15f;
                self.slugcatStats.runspeedFac = 1.75f;
                self.slugcatStats.poleClimbSpeedFac = 1.8f;
                self.slugcatStats.corridorClimbSpeedFac = 1.6f;
            }

        }
        //End of Speed Update
        //------------------------------
        // Start Jump Add-ons
        private void Player_Jump(On.Player.orig_Jump orig, Player self)
        {

            orig.Invoke(self);
            // The special jump needs both jump and pickup held on the current input frame.
            bool jump = self.input[0].jmp && self.input[0].pckp;
            // Body mode is read after the original Jump has run.
            bool climbing = self.bodyMode == Player.BodyModeIndex.ClimbingOnBeam || self.bodyMode == Player.BodyModeIndex.ClimbIntoShortCut || self.bodyMode == Player.BodyModeIndex.WallClimb;

            // Forces a flip, raises jumpBoost by 10% and spawns one droplet at the first body
            // chunk. The droplet's velocity is a random fraction of the reversed chunk velocity
            // plus a random-direction push scaled by the current speed.
            if (self.slugcatStats.name.value == "SparkyCat" & jump)
            {

                self.animation = Player.AnimationIndex.Flip;
                self.jumpBoost *= 1.1f;
                self.standing = true;
                self.room.AddObject(new WaterDrip(self.bodyChunks[0].pos, -self.firstChunk.vel * UnityEngine.Random.value * 0.5f + Custom.DegToVec(360f * UnityEngine.Random.value) * self.firstChunk.vel.magnitude * UnityEngine.Random.value * 0.5f, false));
            }
            // On top of the block above, climbing adds 20% horizontal speed and another 10% boost.
            if (self.slugcatStats.name.value == "SparkyCat" & jump & climbing)
            {
                self.mainBodyChunk.vel.x *= 1.2f;
                self.jumpBoost *= 1.1f;
            }
            // The first block sets Flip, so a special jump with more than 3 food also lands here.
            // Example: from a beam with 5 food, jumpBoost grows by 1.1 × 1.1 × 1.1 ≈ 1.331 and two
            // droplets spawn.
            if (self.slugcatStats.name.value == "SparkyCat" && self.FoodInStomach > 3 && self.animation == Player.AnimationIndex.Flip)
            {
                self.room.AddObject(new WaterDrip(self.bodyChunks[0].pos, -self.firstChunk.vel * UnityEngine.Random.value * 0.5f + Custom.DegToVec(360f * UnityEngine.Random.value) * self.firstChunk.vel.magnitude * UnityEngine.Random.value * 0.5f, false));
                self.jumpBoost *= 1.1f;
            }
        }
        // End od Jump Add-ons
        //--------------------------------
        // Start Slide Creates More Speed 
        private void BellySlide(On.Player.orig_MovementUpdate orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            // Each call multiplies whatever horizontal velocity the original update left, so the
            // boost applies on every movement update, not once per slide.
            if (self.slugcatStats.name.value == "SparkyCat" && self.FoodInStomach > 3)
            {
                if (self.animation == Player.AnimationIndex.BellySlide)
                {

                    self.mainBodyChunk.vel.x *= 1.235f;

                }
                else
                {
                    if (self.animation == Player.AnimationIndex.RocketJump && self.FoodInStomach > 3)
                    {
                        self.mainBodyChunk.vel.x *= 1.01f;
                    }
                }
            }
        }
        // End of Belly Slide
        //--------------------------------------
        // Start Stuck Items
        private static bool StuckSpear(On.Player.orig_CanIPickThisUp orig, Player self, PhysicalObject obj)
        {
            // For Sparky the whole pickup decision is made here and orig is never called. The
            // checks run in order, and the first one that returns decides.
            if (self.slugcatStats.name.value == "SparkyCat")
            {
                if (self.Grabability(obj) == Player.ObjectGrabability.CantGrab)
                {
                    return false;
                }
                // With co-op on and friendly steal off, an object held by any player is refused.
                bool noFriendlySteal = ModManager.CoopAvailable && !Custom.rainWorld.options.friendlySteal;
                if (noFriendlySteal)
                {
                    bool heldByPlayer = obj.grabbedBy.Any((Creature.Grasp x) => x.grabber is Player);
                    if (heldByPlayer)
                    {
                        return false;
                    }
                }
                // A spear on the back is refused. A free spear, or one stuck in a creature, is
                // accepted when CanPutSpearToBack allows. Other modes continue to the general
                // checks.
                if (obj is Spear)
                {
                    if ((obj as Spear).mode == Weapon.Mode.OnBack)
                    {
                        return false;
                    }
                    if (((obj as Spear).mode == Weapon.Mode.Free || (obj as Spear).mode == Weapon.Mode.StuckInCreature) && self.CanPutSpearToBack)
                    {
                        return true;
                    }
                }
                // Grabability is kept as an int for the size tests below.
                int grabability = (int)self.Grabability(obj);
                // An object of value 2 is refused while either hand holds something whose value is
                // above 1.
                if (grabability == 2)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        if (self.grasps[i] != null && (int)self.Grabability(self.grasps[i].grabbed) > 1)
                        {
                            return false;
                        }
                    }
                }
                Player player = obj as Player;
                // The player checks apply to slugpups under MSC, or to any player when co-op is
                // available.
                if (player != null && (ModManager.MSC && player.SlugCatClass == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Slugpup || ModManager.CoopAvailable))
                {
                    if (self.slugOnBack != null && self.slugOnBack.slugcat == obj)
                    {
                        return false;
                    }
                    if (self.onBack == player || player.onBack != null)
                    {
                        return false;
                    }
                    for (int j = 0; j < self.grabbedBy.Count; j++)
                    {
                        if (obj == self.grabbedBy[j].grabber)
                        {
                            return false;
                        }
                    }
                    // If either hand holds a different player, the answer becomes whether a
                    // slugcat can go on the back.
                    for (int k = 0; k < 2; k++)
                    {
                        if (self.grasps[k] != null && self.grasps[k].grabbed is Player && self.grasps[k].grabbed != obj)
                        {
                            return self.CanPutSlugToBack;
                        }
                    }
                }
                if (obj is Weapon)
                {
                    bool stuckInWallRefused;
                    // Because the last clause always fails for Sparky, stuckInWallRefused is always
                    // false for it, so wall-stuck spears stay pickable whatever the dislodge setting.
                    if ((obj as Weapon).mode == Weapon.Mode.StuckInWall && (!ModManager.MMF || !MoreSlugcats.MMF.cfgDislodgeSpears.Value) && (!ModManager.MSC || self.slugcatStats.name.value != "SparkyCat"))
                    {
                        stuckInWallRefused = !(ModManager.MSC && !(obj is Spear)) || (obj as Spear).abstractSpear.electric;
                    }
                    else
                    {
                        stuckInWallRefused = false;
                    }
                    if (stuckInWallRefused)
                    {
                        return false;
                    }
                    // Thrown weapons, and any with a forbiddenToPlayer count above zero, are
                    // refused.
                    if ((obj as Weapon).mode == Weapon.Mode.Thrown)
                    {
                        return false;
                    }
                    if ((obj as Weapon).forbiddenToPlayer > 0)
                    {
                        return false;
                    }
                }
                // bigGrasps counts hands holding something with grabability above 1. A hand that
                // already holds obj refuses outright.
                int bigGrasps = 0;
                for (int l = 0; l < 2; l++)
                {
                    if (self.grasps[l] != null)
                    {
                        if (self.grasps[l].grabbed == obj)
                        {
                            return false;
                        }
                        if ((int)self.Grabability(self.grasps[l].grabbed) > 1)
                        {
                            bigGrasps++;
                        }
                    }
                }
                // Two big grasps refuse everything. One big grasp allows only objects of value 2
                // or less, so 1 is allowed and 3 refused. With none, any remaining object is
                // allowed.
                return bigGrasps != 2 && (bigGrasps <= 0 || grabability <= 2);
            }
            else return orig.Invoke(self, obj);
        }
        // End on Stuck Items
        //----------------------------------------
    }
}
