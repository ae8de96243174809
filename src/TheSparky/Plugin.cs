/*
 * Registers the Sparky slugcat mod with BepInEx and wires up its hooks. OnEnable subscribes to mod
 * init, player construction and player update, then calls Hook on several helper objects so they
 * can attach their own hooks. When a matching player is constructed, it gets a SparkyShockInfo and
 * a SparkyESChargeInfo, stored in two weak tables. The two update hooks look those entries up
 * every tick and run their per-player logic after the game's own update.
 */
using System.Security.Permissions;
using BepInEx;
using BepInEx.Logging;
using System.Security;
using UnityEngine;
using System;
using DevInterface;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RWCustom;
using SlugBase.Features;
using SlugBase.SaveData;
using static SlugBase.Features.FeatureTypes;
using UnityEngine.Diagnostics;
using System.Runtime.CompilerServices;
using HUD;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;

// Allows access to private members
#pragma warning disable CS0618

[assembly: SecurityPermission(SecurityAction.RequestMinimum, SkipVerification = true)]
[module: UnverifiableCode]
#pragma warning restore CS0618

namespace TheSparky
{
    [BepInPlugin(MOD_ID, "TheSparky", "0.1.0")]
    public class Plugin : BaseUnityPlugin
    {
        private const string MOD_ID = "SparkyCat";
        public static readonly SlugcatStats.Name
            Sparkyname = new SlugcatStats.Name( "Sparky" );
        
        /// <summary>
        /// SlugBase boolean player features, looked up by these keys in the character's definition.
        /// </summary>
        public static readonly PlayerFeature<bool> CanMaul = PlayerBool("thesparky/can_maul");
        
        public static readonly PlayerFeature<bool> ShockCollide = PlayerBool("thesparky/shock_collide");
        

        /// <summary>
        /// Weak tables keyed by Player, so per-player state goes away with the player and never
        /// keeps it alive; Player_ctor fills both together.
        /// </summary>
        public static ConditionalWeakTable<Player, SparkyShockInfo> SparkyShock = new ConditionalWeakTable<Player, SparkyShockInfo>();
        public static ConditionalWeakTable<Player, SparkyESChargeInfo> SparkyCharge = new ConditionalWeakTable<Player, SparkyESChargeInfo>();
        
        /// <summary>
        /// Helper hook objects created with the plugin; OnEnable calls Hook on each one once.
        /// </summary>
        UpdateElectric electricimmunity = new UpdateElectric();
        ShockAbility electricAttack = new ShockAbility();
        Slugbase slugbase = new Slugbase();
        DMS DmsSetUp = new DMS();
        SSOracleHook OracleHook = new SSOracleHook();
        DMOracleHook MoonOracleHook = new DMOracleHook();
        private bool IsInit;
        
        public void OnEnable()
        {
            // LoadResources is wrapped by Extras.WrapInit and registered as a separate OnModsInit
            // handler from RainWorldOnOnModsInit.
            On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);
            On.RainWorld.OnModsInit += RainWorldOnOnModsInit;
            On.Player.ctor += Player_ctor;
            On.Player.Update += Sparky_Shock;
            On.Player.Update += Sparky_Charge;
            electricimmunity.Hook();
            electricAttack.Hook();
            slugbase.Hook();
            DmsSetUp.Hook();
            OracleHook.Hook();
            MoonOracleHook.Hook();
        }

        private void RainWorldOnOnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);
            try
            {
                // IsInit stops the body from running again if OnModsInit fires more than once; any
                // exception is logged and then rethrown.
                if (IsInit) return;
                IsInit = true;

            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }
        
        void LoadResources(RainWorld rainWorld)
        {

        }
        

        /// <summary>
        /// Runs the original update first, then advances the shock state for players that have an
        /// entry; the room check skips players that are not in a room.
        /// </summary>
        private void Sparky_Shock(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig(self, eu);
            if (SparkyShock.TryGetValue(self, out var scInfo) && self.room is not null)
            {
                scInfo.ChargeUpdate();
            }
        }
        
        /// <summary>
        /// Same pattern for spear charging; ESChargeUpdate walks player.room.updateList, so the
        /// null-room check must stay ahead of that call.
        /// </summary>
        private void Sparky_Charge(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig(self, eu);
            if (SparkyCharge.TryGetValue(self, out var scInfo) && self.room is not null)
            {
                scInfo.ESChargeUpdate();
            }
        }

        
        public static void Player_ctor(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            // Do not remove!
            orig.Invoke(self, abstractCreature, world);

            // Only players whose slugcat name equals MOD_ID get state attached.
            if (self.slugcatStats.name.value == MOD_ID)
            {
                // Checking SparkyShock first avoids a second Add for the same player, which
                // ConditionalWeakTable rejects with an exception; both tables are written
                // together, so this one lookup guards both.
                if (!SparkyShock.TryGetValue(self, out _))
                {
                    SparkyShock.Add(self, new SparkyShockInfo(self));
                    SparkyCharge.Add(self, new SparkyESChargeInfo(self));
                }
            } 
        }
    }
}
