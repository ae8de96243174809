/*
 * Drives the two oracles' reactions to a Sparky: each test places a Sparky with 5 food in an
 * oracle room via Host, adds an oracle of the given ID at (400, 300), and steps the room until the
 * behavior reaches the expected action, dialogue or screen images.
 */
using System.Linq;
using Example;
using MoreSlugcats;
using UnityEngine;
using Xunit;

namespace TheSparky.Tests
{
    public class OracleTests
    {
        static SSOracleBehavior OracleBeside(out Scene scene, Oracle.OracleID id, string roomName)
        {
            Host.SparkyIn(out scene, 5, roomName);
            return scene.Add(new Oracle(new AbstractPhysicalObject(scene.world), id, new Vector2(400f, 300f))).oracleBehavior;
        }

        [Fact]
        public void TheCentralOraclesFirstSightOfASparkyGivesTheMarkWithTheSparkyActionToFollow()
        {
            SSOracleBehavior oracle = OracleBeside(out Scene scene, Oracle.OracleID.SS, "SS_AI");
            // On first sight the central oracle starts giving the mark and queues the
            // Sparky-specific action for afterwards.
            oracle.SeePlayer();
            Assert.Equal(SSOracleBehavior.Action.General_GiveMark, oracle.action);
            Assert.Equal(SparkyEnums.OracleData.SparkyAction, oracle.afterGiveMarkAction);
        }

        [Fact]
        public void TheCentralOracleTalksToASparkyOnceThenThrowsItOut()
        {
            SSOracleBehavior oracle = OracleBeside(out Scene scene, Oracle.OracleID.SS, "SS_AI");
            // One room update must grant the mark and open with the ellipsis line; later the
            // oracle must reach ThrowOut_ThrowOut with no conversation left.
            scene.room.Update();
            Assert.True(scene.game.GetStorySession.saveState.deathPersistentSaveData.theMark);
            Assert.Equal(". . .", oracle.dialogBox.CurrentMessage);
            Assert.True(Host.RunUntil(scene, () => oracle.action == SSOracleBehavior.Action.ThrowOut_ThrowOut));
            Assert.Null(oracle.conversation);

            SSOracleBehavior second = OracleBeside(out Scene next, Oracle.OracleID.SS, "SS_AI");
            // One conversation already recorded in the save makes the first update jump straight
            // to ThrowOut_ThrowOut.
            next.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad = 1;
            next.room.Update();
            Assert.Equal(SSOracleBehavior.Action.ThrowOut_ThrowOut, second.action);
        }

        [Fact]
        public void TheSecondOracleMeetsASparkyWithItsOwnScenesAndMonologue()
        {
            SSOracleBehavior oracle = OracleBeside(out Scene scene, MoreSlugcatsEnums.OracleID.DM, "DM_AI");
            oracle.SeePlayer();
            Assert.Equal(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_SlumberParty, oracle.action);

            // The meeting passes through MeetWhite_ThirdCurious, and at counter 180 of that action
            // the greeting must be on screen.
            Assert.True(Host.RunUntil(scene, () => oracle.action == MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_ThirdCurious && oracle.inActionCounter == 180));
            Assert.Equal("Hello there.", oracle.dialogBox.CurrentMessage);

            Assert.True(Host.RunUntil(scene, () => oracle.conversation != null));
            // Once a conversation exists, the screen must show both blueprint images as one
            // sequence and the first event must be the opening line.
            Assert.Contains(oracle.oracle.myScreen.images, image => image.imageNames.SequenceEqual(new[] { "SparkyBlueprints", "SparkyBlueprints_2" }));
            Assert.Equal("Little one, unfortunately, there's no record of your body's blueprint.", ((Conversation.TextEvent)oracle.conversation.events[0]).text);
        }
        [Fact]
        public void TheSecondOraclesSleepoverGoesOnAfterTheSparkyDies()
        {
            SSOracleBehavior oracle = OracleBeside(out Scene scene, MoreSlugcatsEnums.OracleID.DM, "DM_AI");
            // With the mark already set, the first update goes to Moon_AfterGiveMark, and the
            // player's death must not move the oracle off it.
            scene.game.GetStorySession.saveState.deathPersistentSaveData.theMark = true;
            scene.room.Update();
            Assert.Equal(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark, oracle.action);
            oracle.player.Die();
            scene.room.Update();
            Assert.Equal(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark, oracle.action);
        }
    }
}
