/*
 * Gives the Sparky slugcat its own scripted encounter with the SS oracle by replacing three
 * SSOracleBehavior methods through On hooks, each of which runs the stock method unchanged when
 * its Sparky checks fail. SeePlayer reads the saved SSaiConversationsHad counter: on the first
 * meeting it gives the mark and queues SparkyAction to follow, and on later meetings it throws the
 * player out or moves to kill on sight. NewAction routes SparkyAction to the custom
 * SSOracleSparkyBehavior sub-behavior, which is built once and then reused from allSubBehaviors.
 * AddEvents supplies the spoken lines for a Sparky conversation in place of the stock ones.
 */
using UnityEngine;
using System;
using RWCustom;
using static TheSparky.SparkyEnums;
using Conv = Conversation;

namespace TheSparky
{
    public class SSOracleHook
    {

        /// <summary>
        /// Has to be called for any of the handlers below to run; nothing in this class ever
        /// removes them again.
        /// </summary>
        public void Hook()
        { 
            On.SSOracleBehavior.SeePlayer += SSOracleBehavior_SeePlayer;
            On.SSOracleBehavior.PebblesConversation.AddEvents += PebblesConversation_AddEvents;
            On.SSOracleBehavior.NewAction += SSOracleBehaviour_NewAction;
            
        }

        /// <summary>
        /// Fills the event queue with Sparky lines only when both the session character and the
        /// first alive player's realized Player are named SparkyCat. In that case orig is never
        /// called, so none of the stock events are queued. In the first branch the encounter count
        /// comes from SLOracleState.
        /// </summary>
        private void PebblesConversation_AddEvents(On.SSOracleBehavior.PebblesConversation.orig_AddEvents orig, SSOracleBehavior.PebblesConversation self)
        {
            // Both the session character and the first living player's slugcat must be SparkyCat;
            // with no living, realized player the stock conversation is used.
            if (self.owner.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters < 1 && self.owner.oracle.room.game.session.characterStats.name.value == "SparkyCat"
                && (self.owner.oracle.room.game.FirstAlivePlayer?.realizedCreature as Player)?.slugcatStats.name.value == "SparkyCat")
            {

                // Without the mark the opening asks whether the words are getting through at all;
                // with the mark there is a long pause before the oracle remarks on the mark.
                if (!self.owner.playerEnteredWithMark)
                {
                    self.events.Add(new Conversation.TextEvent(self, 0, self.Translate(". . ."), 80));
                    self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("...Is this reaching you?"), 80));
                }
                else
                {
                    // The WaitEvent values set the pauses, so this branch waits 210 and then 100
                    // before its first real sentence.
                    self.events.Add(new Conversation.WaitEvent(self, 210));
                    self.events.Add(new Conversation.TextEvent(self, 0, self.Translate(". . ."), 80));
                    self.events.Add(new Conversation.WaitEvent(self, 100));
                    self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("A mark of communication... Are you a messenger of someone?"), 40));
                }

                // These events are shared by both opening variants. The last number on each
                // TextEvent sets how long that line lingers, for example 80 for the long
                // directions line and 10 for the short closing lines.
                self.events.Add(new Conversation.WaitEvent(self, 60));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("A little animal, on the floor of my chamber. You have a peculiar body. Being able to handle electricity..."), 40));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("However, it seems like your body can't withstand the surrounding environment. You're not in good shape right now. "), 40));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("I can't relieve you of your burden, but I can at least offer some other way. "), 10));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("You have two options. The first is to return to where you came from as soon as possible."), 20));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Honestly, it seems like you've been here for a long time, so I can't guarantee that returning will improve things. "), 20));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Second. The old path. Go to the west past the Farm Arrays, and then down into the earth where the land fissures, <LINE>as deep as you can reach, where the ancients built their temples and danced their silly rituals."), 80));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate(". . ."), 60));
                self.events.Add(new Conversation.WaitEvent(self, 100));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Whichever path you choose, I suppose your issue will be resolved to some extent."), 10));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("I have to get back to my own work now."), 10));
                self.events.Add(new Conversation.WaitEvent(self, 60));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("And don't come back. I don't have any more time to spare for you. "), 20));
            }
            else if ((self.owner.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1 || self.owner.playerEnteredWithMark) && self.owner.oracle.room.game.session.characterStats.name.value == "SparkyCat"
                && (self.owner.oracle.room.game.FirstAlivePlayer?.realizedCreature as Player)?.slugcatStats.name.value == "SparkyCat")
            {
                // This is the repeat-encounter script. It opens straight with the mark remark
                // after one pause of 150 and otherwise follows the first script, except for a
                // shorter wait of 60 after the second ". . .".
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate(". . ."), 80));
                self.events.Add(new Conversation.WaitEvent(self, 150));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("A mark of communication... Are you a messenger of someone?"), 40));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("But your condition isn't good for such a thing."), 10));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("I can't relieve you of your burden, but I can at least offer some other way. "), 10));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("You have two options. The first is to return to where you came from as soon as possible."), 20));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Honestly, it seems like you've been here for a long time, so I can't guarantee that returning will improve things. "), 20));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Second. The old path. Go to the west past the Farm Arrays, and then down into the earth where the land fissures, as deep as you can reach, where the ancients built their temples and danced their silly rituals."), 80));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate(". . ."), 60));
                self.events.Add(new Conversation.WaitEvent(self, 60));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Whichever path you choose, I suppose your issue will be resolved to some extent."), 10));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("I have to get back to my own work now."), 10));
                self.events.Add(new Conversation.WaitEvent(self, 60));
                self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("And don't come back. I don't have any more time to spare for you. "), 20));
            }
            else
            {

                // Every non-Sparky case falls through here, so other slugcats keep the stock
                // dialogue.
                orig.Invoke(self);
            }
        }


       /// <summary>
       /// Handles only SparkyAction itself and mirrors the stock switch: it resets inActionCounter,
       /// records the action, then activates the matching sub-behavior. Every other action goes to
       /// orig.
       /// </summary>
       public static void SSOracleBehaviour_NewAction(On.SSOracleBehavior.orig_NewAction orig, SSOracleBehavior self, SSOracleBehavior.Action nextAction)
        {

            if (nextAction == SparkyEnums.OracleData.SparkyAction)
            {
                // The ID that both the current sub-behavior and the cached list entries are
                // matched against.
                SSOracleBehavior.SubBehavior.SubBehavID subbehaviorID = SparkyEnums.OracleData.SparkyBehaviour;
                self.inActionCounter = 0;
                self.action = nextAction;
                // If the Sparky sub-behavior is already current it is activated again rather than
                // swapped. Both arguments are nextAction, because action was assigned just above.
                if (self.currSubBehavior.ID == subbehaviorID)
                {
                    self.currSubBehavior.Activate(self.action, nextAction);
                }
                else
                {
                    // A linear search finds a Sparky sub-behavior left over from an earlier
                    // switch. A new one is created and added only when none is found, so the list
                    // never holds more than one.
                    SSOracleBehavior.SubBehavior subBehavior = null;
                    for (int i = 0; i < self.allSubBehaviors.Count; i++)
                    {
                        if (self.allSubBehaviors[i].ID == subbehaviorID)
                        {
                            subBehavior = self.allSubBehaviors[i];
                            break;
                        }
                    }
                    if (subBehavior == null)
                    {
                        subBehavior = new SSOracleSparkyBehavior(self);
                        self.allSubBehaviors.Add(subBehavior);
                    }
                    // The new sub-behavior is activated before the old one is deactivated, and
                    // only then does currSubBehavior change. As a result, Deactivate is still
                    // called on the outgoing object.
                    subBehavior.Activate(self.action, nextAction);
                    self.currSubBehavior.Deactivate();
                    self.currSubBehavior = subBehavior;
                }
            }
            else
            {
                orig.Invoke(self, nextAction);
            }
        }
        

        /// <summary>
        /// Replaces the reaction to seeing the player whenever any player has a realized Player and
        /// the session character is Sparky. Otherwise orig runs unchanged.
        /// </summary>
        private static void SSOracleBehavior_SeePlayer(On.SSOracleBehavior.orig_SeePlayer orig, SSOracleBehavior self)
        {
             // This loop only detects whether at least one realized Player exists. It does not
             // record which one.
             bool playerFound = false;
             foreach (AbstractCreature abstractCreature in self.oracle.room.game.Players)
             {
               Player player = abstractCreature.realizedCreature as Player;
               if (player != null)
               {
                   playerFound = true;
               }
             }
             bool isSparky = playerFound && self.oracle.room.game.session.characterStats.name == SparkyEnums.SlugCatClass.Sparky;
            
            if (isSparky)
            {

                // Any earlier conversation starts a throw-out. When the count is exactly 2, the
                // next check also issues KillOnSight, so the count-2 case triggers both NewAction
                // calls in turn.
                if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad >= 1)
                {

                    self.NewAction(SSOracleBehavior.Action.ThrowOut_ThrowOut);


                  
                }

                if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad == 2)
                {
                    self.NewAction(SSOracleBehavior.Action.ThrowOut_KillOnSight);
                }
               else
                {
              // Once SparkyAction is running, this block leaves it alone so its scripted
              // sub-behavior is not restarted.
              if (self.action != SparkyEnums.OracleData.SparkyAction) {
                    // A negative timeSinceSeenPlayer means the player has not been seen yet. It is
                    // clamped to 0 so the oracle's timers start counting.
                    bool notSeenYet = self.timeSinceSeenPlayer < 0;
                    if (notSeenYet)
                    {
                            self.timeSinceSeenPlayer = 0;
                    }
                    // The mark is given only when the count is 0 and the Sparky sub-behavior is
                    // not already current. Tracing a count of 1: ThrowOut_ThrowOut is issued, the
                    // count is not 2 or 0, so nothing more happens.
                    if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad == 0 && self.currSubBehavior.ID != OracleData.SparkyBehaviour)
                    {
                            self.NewAction(SSOracleBehavior.Action.General_GiveMark);
                            // Once the mark has been given, the stock flow moves on to
                            // afterGiveMarkAction. That change is routed through the hooked
                            // NewAction above into the Sparky sub-behavior.
                            self.afterGiveMarkAction = OracleData.SparkyAction;
                            self.SlugcatEnterRoomReaction();
                            // Raising the saved counter from 0 to 1 means any later SeePlayer call
                            // takes the throw-out path instead of giving the mark again.
                            self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad++;
                        
                    }
               }
                   
                }
               
                  
            }
            else
            {
                // Non-Sparky sessions, or a game with no realized player, keep the stock behavior.
                orig.Invoke( self);
            }
        }


    }
}
