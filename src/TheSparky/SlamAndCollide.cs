/*
 * Rewrites Player IL so the Sparky character takes the Gourmand path in body-slam code. In
 * SlugSlamConditions this happens regardless of food; in Collide only once it holds at least four
 * food. Each patch finds a comparison and leaves its bool on the stack. It then pushes the player
 * and lets a delegate replace that bool with its own result. Hook registers both manipulators.
 */
using System;
using UnityEngine;
using MonoMod;
using RWCustom;
using UnityEngine.UIElements.UIR;
using BepInEx;
using System.Security.Permissions;
using System.Security;
using UnityEngine.SocialPlatforms;
using On;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MoreSlugcats;

namespace TheSparky
{
    public class SlamAndCollide : UpdatableAndDeletable
    {

        //----------------------------------------------------------------
        public void Hook()
        {
            IL.Player.Collide += new ILContext.Manipulator(Player_Collide);
            IL.Player.SlugSlamConditions += new ILContext.Manipulator(Player_SlugSlamConditions);
        }
        //-------------------------------------------------------------
        private void Player_SlugSlamConditions(ILContext il)
        {
            try
            {
                ILCursor c = new ILCursor(il);
                // Matches this.SlugCatClass != Gourmand and stops after the inequality, with its
                // bool on the stack. GotoNext throws if the pattern is absent, and the catch below
                // logs it.
                c.GotoNext(MoveType.After, x => x.MatchLdarg(0), x => x.MatchLdfld(typeof(Player).GetField("SlugCatClass")), x => x.MatchLdsfld(typeof(MoreSlugcatsEnums.SlugcatStatsName).GetField("Gourmand")), x => x.MatchCallOrCallvirt(typeof(ExtEnum<SlugcatStats.Name>).GetMethod("op_Inequality")));
                c.MoveAfterLabels();
                // Pushes the player as the delegate's second argument. The delegate consumes both
                // values and leaves one bool in their place.
                c.Emit(OpCodes.Ldarg, 0);
                c.EmitDelegate<Func<bool, Player, bool>>((isNotGourmand, self) =>
                {
                    // For Sparky the not-Gourmand test becomes false, so its code follows the
                    // Gourmand branch.
                    return isNotGourmand && self.slugcatStats.name.value != "SparkyCat";
                });
            }
            catch (Exception arg)
            {
                Debug.Log(arg);
            }
        }

        //-----------------------
        private void Player_Collide(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            try
            {

                // The first patch point follows the call to the isGourmand getter on this.
                c.GotoNext(MoveType.After, x => x.MatchLdarg(0), x => x.MatchCallOrCallvirt(typeof(Player).GetProperty("isGourmand").GetGetMethod()));
                c.MoveAfterLabels();
                c.Emit(OpCodes.Ldarg, 0);
                c.EmitDelegate<Func<bool, Player, bool>>((isGourmand, self) =>
                {
                    // Example: Sparky with 3 food leaves the original false; with 4 or more it
                    // becomes true.
                    return isGourmand || (self.slugcatStats.name.value == "SparkyCat" && !(self.FoodInStomach < 4));
                });
                // The search resumes after the first patch. If this match fails, the isGourmand
                // rewrite above has already been emitted before the exception is logged.
                c.GotoNext(MoveType.After, x => x.MatchLdarg(0), x => x.MatchLdfld(typeof(Player).GetField("SlugCatClass")), x => x.MatchLdsfld(typeof(MoreSlugcatsEnums.SlugcatStatsName).GetField("Gourmand")), x => x.MatchCallOrCallvirt(typeof(ExtEnum<SlugcatStats.Name>).GetMethod("op_Equality")));
                c.MoveAfterLabels();
                c.Emit(OpCodes.Ldarg, 0);
                c.EmitDelegate<Func<bool, Player, bool>>((isGourmand, self) =>
                {
                    return isGourmand || (self.slugcatStats.name.value == "SparkyCat" && !(self.FoodInStomach < 4));
                });

            }
            catch (Exception arg)
            {
                Debug.Log(arg);
            }
        }
        //---------------------------------------
    }
}
