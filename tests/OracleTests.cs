using Example;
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
            oracle.SeePlayer();
            Assert.Equal(SSOracleBehavior.Action.General_GiveMark, oracle.action);
            Assert.Equal(SparkyEnums.OracleData.SparkyAction, oracle.afterGiveMarkAction);
        }
    }
}
