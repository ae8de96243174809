/*
 * Runs the oracle's Sparky conversation. Creating it sets the rain timer to the full cycle length.
 * Switching to the Sparky action with no conversation running starts that conversation. Each
 * update throws the player out once the owner's conversation is gone, marked for deletion, or has
 * no events.
 */
using System;
using UnityEngine;
using MonoMod;
using RWCustom;
using System.Runtime.CompilerServices;


namespace TheSparky
{
    public class SSOracleSparkyBehavior : SSOracleBehavior.ConversationBehavior
    {
        public SSOracleSparkyBehavior(SSOracleBehavior owner) : base(owner, SparkyEnums.OracleData.SparkyBehaviour, SparkyEnums.OracleData.SparkyConversation)
        {
            oracle.room.world.rainCycle.timer = oracle.room.world.rainCycle.cycleLength;
        }

        public override void Update()
        {
            base.Update();
            // The conversation is tested before its events are read, so a null conversation never
            // reaches the events check.
            if (!(owner.conversation != null && !owner.conversation.slatedForDeletion) || owner.conversation.events == null)
            {
                this.owner.UnlockShortcuts();
                this.owner.NewAction(SSOracleBehavior.Action.ThrowOut_ThrowOut);
            }
        }

        public override void NewAction(SSOracleBehavior.Action oldAction, SSOracleBehavior.Action newAction)
        {
            // Nothing is done unless the action is the Sparky action and no conversation exists
            // yet. In every other case base.NewAction is skipped as well.
            if (newAction == SparkyEnums.OracleData.SparkyAction && owner.conversation == null)
            {
                this.owner.pearlPickupReaction = false;
                this.owner.lastPearlPickedUp = false;
                this.owner.InitateConversation(SparkyEnums.OracleData.SparkyConversation, this);
                base.NewAction(oldAction, newAction);
            }
        }


    }
}
