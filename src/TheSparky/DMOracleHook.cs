/*
 * Replaces parts of the Moon (DM) oracle's behaviour when both the session's slugcat and the first
 * living player are SparkyCat, and falls back to the game's own methods otherwise. Hook attaches
 * five On. hooks: SeePlayer picks the opening action from save data, the MeetWhite update and
 * NextCommunication hooks script the first meeting and its images, AddEvents swaps in custom mark
 * dialogue, and the sleepover update steers later visits. The save counter
 * SLOracleState.playerEncounters is the shared state that moves the player between these stages,
 * together with this instance's MeetCount and Inited fields.
 */
using System.Linq;
using UnityEngine;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using MoreSlugcats;
using System.Collections.Generic;
namespace TheSparky
{
    public class DMOracleHook
    {
        /// <summary>
        /// Copied from playerEncounters when the start dialog ends; at 1 or more, later
        /// MeetWhite_StartDialog updates skip the pull and circle steps before counter 48.
        /// </summary>
        public int MeetCount;
        /// <summary>
        /// Each call attaches every handler again, so running it twice makes each hook fire twice.
        /// </summary>
        public void Hook()
        {
            On.SSOracleBehavior.SeePlayer += DMOraclePatch; 

            On.SSOracleBehavior.SSOracleMeetWhite.Update += SSOracleMeetWhite_Update;

            On.SSOracleBehavior.SSOracleMeetWhite.NextCommunication += SSOracleMeetWhite_NextCommunication;

            On.SSOracleBehavior.PebblesConversation.AddEvents += MoonConversation_AddEvents;

            On.SSOracleBehavior.SSSleepoverBehavior.Update += SSSleepoverBehavior_Update; 
        }

        private void SSSleepoverBehavior_Update(On.SSOracleBehavior.SSSleepoverBehavior.orig_Update orig, SSOracleBehavior.SSSleepoverBehavior self)
        {
            // The base update runs first, so the checks below see the action it leaves and can
            // override it.
            orig(self);

            // With no living, realized first player the SparkyCat check fails and only the base
            // logic runs.
            if (self.owner.oracle.room.game.session.characterStats.name.value == "SparkyCat" && (self.owner.oracle.room.game.FirstAlivePlayer?.realizedCreature as Player)?.slugcatStats.name.value == "SparkyCat")
            {
                // Once Moon's mark conversation holds exactly five events, the encounter is
                // counted and the panic event is fired; Inited limits this to once per
                // DMOracleHook instance.
                if (self.owner.action == MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark)
                {
                    if (self.owner.conversation != null && self.owner.conversation.events.Count == 5 && !Inited)
                    {
                        Inited = true;
                        self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters++;
                        self.owner.SpecialEvent("panic");
                    }
                }
                // With fewer than two encounters, the slumber party is replaced: with the mark
                // Moon moves to Moon_AfterGiveMark, and without it to MeetWhite_ThirdCurious. At
                // two or more encounters the party stays. For example, playerEncounters 1 and no
                // mark leads to MeetWhite_ThirdCurious.
                if (self.action == MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_SlumberParty)
                {
                    if (self.oracle.room.game.GetStorySession.saveState.deathPersistentSaveData.theMark)
                    {
                        if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters < 2)
                        {
                            self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                        }
                    }
                    else if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters < 2)
                    {
                        self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_ThirdCurious);
                    }
                }
            }
        }

        /// <summary>
        /// For the two mark conversation IDs orig is not called, so only the lines added here play;
        /// all other IDs and non-SparkyCat sessions get the game's events.
        /// </summary>
        private void MoonConversation_AddEvents(On.SSOracleBehavior.PebblesConversation.orig_AddEvents orig, SSOracleBehavior.PebblesConversation self)
        {
            if (self.owner.oracle.room.game.session.characterStats.name.value == "SparkyCat" && (self.owner.oracle.room.game.FirstAlivePlayer?.realizedCreature as Player)?.slugcatStats.name.value == "SparkyCat")
            {
                if (self.id == MoreSlugcatsEnums.ConversationID.MoonGiveMark || self.id == MoreSlugcatsEnums.ConversationID.MoonGiveMarkAfter)
                {
                    // Up to one recorded encounter the full monologue plays; from two on, Moon
                    // says a single warning line.
                    if (self.owner.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters <= 1)
                    {
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Little one, unfortunately, there's no record of your body's blueprint."), 40));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("You don't seem to be a messenger like them before... and you are not well. "), 20));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Sadly, this isn't something I can treat. And this place isn't safe, so I urge you to go back."), 20));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("There is another like me near here, his name is Five Pebbles."), 40));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("The intense output of my neighbor, Five Pebble is causing irreversible damage to my structure.<LINE>Since our last conversation, there have been no answers... my structure... "), 40));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("If my prediction is correct, it will collapse within a few cycles."), 0));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("So, before it collapses..."), 0));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("hurry and... "), 0));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("and... a a a a..."), 0));
                        // Stops the text here until the player holds still; 500 is passed as the
                        // event's pause length.
                        self.events.Add(new SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent(self, self.convBehav, 500));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Isn't it funny, my unfortunate little friend? For everything that I am,<LINE> my last memories may be of monologuing to a strange animal that has lost its way into my chamber."), 40));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("There is not much I can do..."), 10));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Before it collapses, hurry and leave this place, return to where you came from."), 60));
                    }
                    else
                    {
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("It's not safe to stay here for long."), 10));
                    }
                }
                else
                {
                    orig(self);
                }
            }
            else
            {
                orig(self);
            }
        }

        /// <summary>
        /// Only Moon's image sequence in MeetWhite_SecondImages is altered, and only before any
        /// encounter is recorded. In that action, with playerEncounters at 1 or more, neither orig
        /// nor anything else runs here.
        /// </summary>
        private void SSOracleMeetWhite_NextCommunication(On.SSOracleBehavior.SSOracleMeetWhite.orig_NextCommunication orig, SSOracleBehavior.SSOracleMeetWhite self)
        {
            if (self.oracle.room.game.session.characterStats.name.value != "SparkyCat")
            {
                orig(self);
                return;
            }

            if (ModManager.MSC && self.owner.action == MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_SecondImages)
            {
                if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters < 1)
                {
                    // Any image still on the screen is removed before the next step, whichever
                    // path follows.
                    if (self.showImage != null)
                    {
                        self.showImage.Destroy();
                    }
                    if ((self.oracle.room.game.FirstAlivePlayer?.realizedCreature as Player)?.slugcatStats.name.value == "SparkyCat")
                    {
                        // At step 1 the two-frame Sparky blueprint image is shown in place of the
                        // game's step, and the index is advanced so that the next call goes to
                        // orig at step 2.
                        if (self.communicationIndex == 1)
                        {
                            self.showImage = self.oracle.myScreen.AddImage(new List<string> { "SparkyBlueprints", "SparkyBlueprints_2" }, 15);
                            self.communicationPause = 330;
                            self.communicationIndex++;
                        }
                        else
                        {
                            orig(self);

                        }
                    }
                    else
                    {
                        orig(self);
                    }

                }
            }
            else
            {
                orig(self);
            }
        }

        /// <summary>
        /// Pearl reactions are cleared on every update of a SparkyCat session, after the SparkyCat
        /// check.
        /// </summary>
        private void SSOracleMeetWhite_Update(On.SSOracleBehavior.SSOracleMeetWhite.orig_Update orig, SSOracleBehavior.SSOracleMeetWhite self)
        {
            if (self.oracle.room.game.session.characterStats.name.value != "SparkyCat")
            {
                orig(self);
                return;
            }

            self.owner.pearlPickupReaction = false;
            self.owner.lastPearlPickedUp = false;

            // In this branch orig is never called; the code below drives the whole action from
            // inActionCounter.
            if (ModManager.MSC && self.owner.action == MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_ThirdCurious)
            {
                self.owner.movementBehavior = SSOracleBehavior.MovementBehavior.Investigate;
                // A new random angle is picked at counters 1, 181, 361 and so on, once every 180
                // updates.
                if (self.owner.inActionCounter % 180 == 1)
                {
                    self.owner.investigateAngle = UnityEngine.Random.value * 360f;
                }

                // A player who has met Moon before skips the scripted first meeting, jumps to
                // Moon_AfterGiveMark and receives 12 food at once.
                if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                {
                    self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                    self.owner.player.AddFood(12);
                    return;
                }

                if ((self.oracle.room.game.FirstAlivePlayer?.realizedCreature as Player)?.slugcatStats.name.value == "SparkyCat")
                {
                    // The greeting needs a SparkyCat first player, but the circle and the timed
                    // action change below run for any player.
                    if (self.owner.inActionCounter == 180)
                    {
                        self.owner.dialogBox.NewMessage(self.owner.Translate("Hello there."), 0);
                        if (self.owner.rainWorld.inGameTranslator.currentLanguage != InGameTranslator.LanguageID.English)
                        {
                            self.owner.dialogBox.NewMessage(self.owner.Translate("...Is this reaching you?"), 0);
                        }
                        else
                        {
                            self.owner.dialogBox.NewMessage(self.owner.Translate("Are my words reaching you?"), 0);
                        }
                    }
                }
                // The circle is created once, at 460, on the player's body, and then follows it,
                // offset 10 units to the left.
                if (self.owner.inActionCounter == 460)
                {
                    self.myProjectionCircle = new ProjectionCircle(self.owner.player.mainBodyChunk.pos, 0f, 3f);
                    self.owner.oracle.room.AddObject(self.myProjectionCircle);
                }
                if (self.owner.inActionCounter > 460)
                {
                    // value rises from 0 at counter 460 to 1 at 610, and doubling it before the
                    // clamp makes the radius reach its full 18 halfway. At 475, value is 0.1 and
                    // the radius is 3.6; from 535 on, the radius stays 18.
                    float value = Mathf.Lerp(0f, 1f, (self.owner.inActionCounter - 460f) / 150f);
                    self.myProjectionCircle.radius = 18f * Mathf.Clamp(value * 2f, 0f, 1f);
                    self.myProjectionCircle.pos = new Vector2(self.owner.player.mainBodyChunk.pos.x - 10f, self.owner.player.mainBodyChunk.pos.y);
                }
                // After 770 updates the scene moves on to MeetWhite_SecondImages, where
                // NextCommunication shows the blueprint images.
                if (self.owner.inActionCounter > 770)
                {
                    self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_SecondImages);
                }
            }
            else if (ModManager.MSC && self.owner.action == MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_StartDialog)
            {
                // During the first 48 updates, the circle created in the MeetWhite_ThirdCurious
                // branch shrinks while the player is pulled toward the middle of tile (24, 14).
                if (self.owner.inActionCounter < 48)
                {
                    // Once MeetCount is 1 or more, the update ends here, so neither the pull nor
                    // the shrinking runs.
                    if (MeetCount >= 1) 
                    {
                        return;
                    }
                    // The offset to the target is capped at length 40 and divided by 40, giving at
                    // most a unit vector. It is then scaled by 6 minus counter/8, so the strength
                    // is 6 at counter 0, 3 at 24 and 1 at 40.
                    self.owner.player.mainBodyChunk.vel += Vector2.ClampMagnitude(self.owner.oracle.room.MiddleOfTile(24, 14) - self.owner.player.mainBodyChunk.pos, 40f) / 40f * (6f - self.owner.inActionCounter / 8f);
                    // value falls from 1 toward 0; doubled and clamped to 3, it gives a radius of
                    // 36 at counter 0, 18 at 24 and 0.75 at 47.
                    float value = 1f - self.owner.inActionCounter / 48f;
                    self.myProjectionCircle.radius = 18f * Mathf.Clamp(value * 2f, 0f, 3f);
                    self.myProjectionCircle.pos = new Vector2(self.owner.player.mainBodyChunk.pos.x - 10f, self.owner.player.mainBodyChunk.pos.y);
                }
                // At exactly 48 the circle is removed, and 12 food is given if
                // SSaiConversationsHad is above 0.
                if (self.owner.inActionCounter == 48)
                {
                    if (MeetCount >= 1)
                    {
                        return;
                    }
                    self.myProjectionCircle.Destroy();
                    if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad > 0)
                    {
                        self.owner.player.AddFood(12);
                    }
                }
                // At 180 the meeting is recorded and Moon moves to Moon_AfterGiveMark; this step
                // runs whatever MeetCount is.
                if (self.owner.inActionCounter == 180)
                {
                    // MeetCount receives the count after the increment.
                    var slOracleState = self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState;
                    slOracleState.playerEncounters++;
                    self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                    MeetCount = slOracleState.playerEncounters;
                }
            }
            else
            {
                orig(self);
            }
        }

        /// <summary>
        /// Set the first time the sleepover hook sees the five-event mark conversation, so that
        /// encounter is counted only once per instance.
        /// </summary>
        public bool Inited = false;

        /// <summary>
        /// Only Moon in room DM_AI, with SparkyCat as both the session and the first living player,
        /// gets a new action here; in that case the game's own SeePlayer is not called, and every
        /// other case runs orig.
        /// </summary>
        private void DMOraclePatch(On.SSOracleBehavior.orig_SeePlayer orig, SSOracleBehavior self)
        {
            if (ModManager.MSC && self.oracle.ID == MoreSlugcatsEnums.OracleID.DM)
            {
                // The MSC and DM checks repeat the outer condition, so the room name is the only
                // thing this flag adds.
                bool inOracleChamber = ModManager.MSC && self.oracle.ID == MoreSlugcatsEnums.OracleID.DM && self.oracle.room.abstractRoom.name == "DM_AI";

                if (self.oracle.room.game.session.characterStats.name.value == "SparkyCat" && inOracleChamber && (self.oracle.room.game.FirstAlivePlayer?.realizedCreature as Player)?.slugcatStats.name.value == "SparkyCat")
                {

                    // Any recorded encounter leads to Moon_AfterGiveMark. Otherwise,
                    // SSaiConversationsHad of 0 starts Moon_SlumberParty and a value above 0
                    // starts MeetWhite_ThirdCurious. For example, 0 encounters and 2 conversations
                    // gives MeetWhite_ThirdCurious.
                    if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad == 0)
                    {
                        if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                        {
                            self.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                        }
                        else
                        {
                            self.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_SlumberParty);
                        }
                    }
                    else
                    {
                        if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                        {
                            self.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                        }
                        else
                        {
                            self.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_ThirdCurious);
                        }
                    }
                }
                else
                {
                    orig(self);
                }
            }
            else
            {
                orig(self);
            }
        }
    }
}
