// Stand-in for HookGen's generated On.* and IL.* events over the game's methods. An On.* event
// keeps its hooks; the stand-in game method runs them newest first, each given the next as orig,
// and its own body last, as HookGen's detours do. IL.* events only keep their manipulators:
// MonoMod's IL rewriting is not rebuilt here.
using System;
using UnityEngine;
using MonoMod.Cil;

namespace On
{
    /// <summary>
    /// HookGen generates no such helper: there the detour runs the hooks on every call of the
    /// method, whatever the caller, while in this stub hooks run only where a stub method passes
    /// its body through a Chain_ helper, and the chain is rebuilt from the event's current list on
    /// each such call.
    /// </summary>
    internal static class HookChain
    {
        /// <summary>
        /// Wraps the body in every hook of the event, the oldest innermost, so the newest hook
        /// runs first and the body last.
        /// </summary>
        internal static TOrig Build<TOrig, THook>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> wrap) where THook : Delegate
        {
            if (hooks != null)
            {
                foreach (THook hook in hooks.GetInvocationList())
                {
                    body = wrap(hook, body);
                }
            }
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        internal static orig_OnModsInit Chain_OnModsInit(orig_OnModsInit body) => HookChain.Build(OnModsInit, body, (h, n) => s => h(n, s));

        public delegate void orig_PostModsInit(global::RainWorld self);
        public delegate void hook_PostModsInit(orig_PostModsInit orig, global::RainWorld self);
        public static event hook_PostModsInit PostModsInit;
        internal static orig_PostModsInit Chain_PostModsInit(orig_PostModsInit body) => HookChain.Build(PostModsInit, body, (h, n) => s => h(n, s));
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public static event hook_ctor ctor;
        internal static orig_ctor Chain_ctor(orig_ctor body) => HookChain.Build(ctor, body, (h, n) => (s, a, w) => h(n, s, a, w));

        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, n) => (s, eu) => h(n, s, eu));

        public delegate void orig_MovementUpdate(global::Player self, bool eu);
        public delegate void hook_MovementUpdate(orig_MovementUpdate orig, global::Player self, bool eu);
        public static event hook_MovementUpdate MovementUpdate;
        internal static orig_MovementUpdate Chain_MovementUpdate(orig_MovementUpdate body) => HookChain.Build(MovementUpdate, body, (h, n) => (s, eu) => h(n, s, eu));

        public delegate void orig_Jump(global::Player self);
        public delegate void hook_Jump(orig_Jump orig, global::Player self);
        public static event hook_Jump Jump;
        internal static orig_Jump Chain_Jump(orig_Jump body) => HookChain.Build(Jump, body, (h, n) => s => h(n, s));

        public delegate void orig_Collide(global::Player self, global::PhysicalObject otherObject, int myChunk, int otherChunk);
        public delegate void hook_Collide(orig_Collide orig, global::Player self, global::PhysicalObject otherObject, int myChunk, int otherChunk);
        public static event hook_Collide Collide;
        internal static orig_Collide Chain_Collide(orig_Collide body) => HookChain.Build(Collide, body, (h, n) => (s, o, m, c) => h(n, s, o, m, c));

        public delegate bool orig_SlugSlamConditions(global::Player self, global::PhysicalObject otherObject);
        public delegate bool hook_SlugSlamConditions(orig_SlugSlamConditions orig, global::Player self, global::PhysicalObject otherObject);
        public static event hook_SlugSlamConditions SlugSlamConditions;
        internal static orig_SlugSlamConditions Chain_SlugSlamConditions(orig_SlugSlamConditions body) => HookChain.Build(SlugSlamConditions, body, (h, n) => (s, o) => h(n, s, o));

        public delegate bool orig_CanIPickThisUp(global::Player self, global::PhysicalObject obj);
        public delegate bool hook_CanIPickThisUp(orig_CanIPickThisUp orig, global::Player self, global::PhysicalObject obj);
        public static event hook_CanIPickThisUp CanIPickThisUp;
        internal static orig_CanIPickThisUp Chain_CanIPickThisUp(orig_CanIPickThisUp body) => HookChain.Build(CanIPickThisUp, body, (h, n) => (s, o) => h(n, s, o));
    }

    public static class Creature
    {
        public delegate void orig_Violence(global::Creature self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public delegate void hook_Violence(orig_Violence orig, global::Creature self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public static event hook_Violence Violence;
        internal static orig_Violence Chain_Violence(orig_Violence body) => HookChain.Build(Violence, body, (h, n) => (s, src, d, c, a, t, dmg, st) => h(n, s, src, d, c, a, t, dmg, st));
    }

    public static class Lizard
    {
        public delegate void orig_Violence(global::Lizard self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos onAppendagePos, global::Creature.DamageType type, float damage, float stunBonus);
        public delegate void hook_Violence(orig_Violence orig, global::Lizard self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos onAppendagePos, global::Creature.DamageType type, float damage, float stunBonus);
        public static event hook_Violence Violence;
        internal static orig_Violence Chain_Violence(orig_Violence body) => HookChain.Build(Violence, body, (h, n) => (s, src, d, c, a, t, dmg, st) => h(n, s, src, d, c, a, t, dmg, st));
    }

    public static class Centipede
    {
        public delegate void orig_Violence(global::Centipede self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public delegate void hook_Violence(orig_Violence orig, global::Centipede self, global::BodyChunk source, Vector2? directionAndMomentum, global::BodyChunk hitChunk, global::PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public static event hook_Violence Violence;
        internal static orig_Violence Chain_Violence(orig_Violence body) => HookChain.Build(Violence, body, (h, n) => (s, src, d, c, a, t, dmg, st) => h(n, s, src, d, c, a, t, dmg, st));
    }

    public static class SSOracleBehavior
    {
        public delegate void orig_SeePlayer(global::SSOracleBehavior self);
        public delegate void hook_SeePlayer(orig_SeePlayer orig, global::SSOracleBehavior self);
        public static event hook_SeePlayer SeePlayer;
        internal static orig_SeePlayer Chain_SeePlayer(orig_SeePlayer body) => HookChain.Build(SeePlayer, body, (h, n) => s => h(n, s));

        public delegate void orig_NewAction(global::SSOracleBehavior self, global::SSOracleBehavior.Action nextAction);
        public delegate void hook_NewAction(orig_NewAction orig, global::SSOracleBehavior self, global::SSOracleBehavior.Action nextAction);
        public static event hook_NewAction NewAction;
        internal static orig_NewAction Chain_NewAction(orig_NewAction body) => HookChain.Build(NewAction, body, (h, n) => (s, a) => h(n, s, a));

        public static class PebblesConversation
        {
            public delegate void orig_AddEvents(global::SSOracleBehavior.PebblesConversation self);
            public delegate void hook_AddEvents(orig_AddEvents orig, global::SSOracleBehavior.PebblesConversation self);
            public static event hook_AddEvents AddEvents;
            internal static orig_AddEvents Chain_AddEvents(orig_AddEvents body) => HookChain.Build(AddEvents, body, (h, n) => s => h(n, s));
        }

        public static class SSOracleMeetWhite
        {
            public delegate void orig_Update(global::SSOracleBehavior.SSOracleMeetWhite self);
            public delegate void hook_Update(orig_Update orig, global::SSOracleBehavior.SSOracleMeetWhite self);
            public static event hook_Update Update;
            internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, n) => s => h(n, s));

            public delegate void orig_NextCommunication(global::SSOracleBehavior.SSOracleMeetWhite self);
            public delegate void hook_NextCommunication(orig_NextCommunication orig, global::SSOracleBehavior.SSOracleMeetWhite self);
            public static event hook_NextCommunication NextCommunication;
            internal static orig_NextCommunication Chain_NextCommunication(orig_NextCommunication body) => HookChain.Build(NextCommunication, body, (h, n) => s => h(n, s));
        }

        public static class SSSleepoverBehavior
        {
            public delegate void orig_Update(global::SSOracleBehavior.SSSleepoverBehavior self);
            public delegate void hook_Update(orig_Update orig, global::SSOracleBehavior.SSSleepoverBehavior self);
            public static event hook_Update Update;
            internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, n) => s => h(n, s));
        }
    }
}

namespace On.JollyCoop.JollyMenu
{
    public static class JollyPlayerSelector
    {
        public delegate string orig_GetPupButtonOffName(global::JollyCoop.JollyMenu.JollyPlayerSelector self);
        public delegate string hook_GetPupButtonOffName(orig_GetPupButtonOffName orig, global::JollyCoop.JollyMenu.JollyPlayerSelector self);
        public static event hook_GetPupButtonOffName GetPupButtonOffName;
        internal static orig_GetPupButtonOffName Chain_GetPupButtonOffName(orig_GetPupButtonOffName body) => HookChain.Build(GetPupButtonOffName, body, (h, n) => s => h(n, s));
    }

    public static class SymbolButtonToggle
    {
        public delegate void orig_LoadIcon(global::JollyCoop.JollyMenu.SymbolButtonToggle self);
        public delegate void hook_LoadIcon(orig_LoadIcon orig, global::JollyCoop.JollyMenu.SymbolButtonToggle self);
        public static event hook_LoadIcon LoadIcon;
        internal static orig_LoadIcon Chain_LoadIcon(orig_LoadIcon body) => HookChain.Build(LoadIcon, body, (h, n) => s => h(n, s));
    }
}

namespace IL
{
    public static class Player
    {
        /// <summary>
        /// Nothing in this class raises these events, so a manipulator added here never runs,
        /// whereas HookGen applies it to the method's IL as soon as it is added.
        /// </summary>
        public static event ILContext.Manipulator Collide;
        public static event ILContext.Manipulator SlugSlamConditions;
    }
}
