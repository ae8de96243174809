/*
 * Holds the extended-enum values this mod uses for its slugcat and for the oracle conversations
 * and actions. The SK, stats and nested values are built when the class is first touched. The
 * Pebbles_ and Moon_ values are created only by RegisterValues and released by UnregisterValues,
 * which must run in that order; before RegisterValues they are null.
 */
using System;

namespace TheSparky;

public static class SparkyEnums
{
    /// <summary>
    /// RegisterValues sets this to true and UnregisterValues clears it, so the IDs are created once
    /// and unregistered only after they were registered.
    /// </summary>
    public static bool registered;

    public static readonly String SKname = "SK";

    /// <summary>
    /// The false argument builds the name without adding it to the Name registry, unlike the true
    /// arguments used below.
    /// </summary>
    public static readonly SlugcatStats.Name SparkyStats = new SlugcatStats.Name("SparkyStats", false);

    public static class SlugCatClass
    {
        public static SlugcatStats.Name Sparky = new SlugcatStats.Name("SparkyCat", false);
    }

    public static class OracleData
    {
        public static Conversation.ID SparkyConversation = new Conversation.ID("SparkyConversation", true);

        public static SSOracleBehavior.SubBehavior.SubBehavID SparkyBehaviour = new SSOracleBehavior.SubBehavior.SubBehavID("SparkyBehaviour", true);

        public static SSOracleBehavior.Action SparkyAction = new SSOracleBehavior.Action("SparkyAction", true);
    }

    public static SSOracleBehavior.Action SparkyAction;

    public static SSOracleBehavior.Action Moon_Sparky_FirstMeet;

    public static SSOracleBehavior.Action Moon_Sparky_Talk;

    public static SSOracleBehavior.SubBehavior.SubBehavID SparkyBehaviour;

    public static Conversation.ID SparkyConversation;

    public static Conversation.ID Pebbles_Sparky_FirstMeet;

    public static Conversation.ID Pebbles_Sparky_AfterMet;

    /// <summary>
    /// A second call creates nothing new, because the flag stops another set of IDs from being
    /// built.
    /// </summary>
    public static void RegisterValues()
    {
        if (!registered)
        {
            Pebbles_Sparky_FirstMeet = new Conversation.ID("Pebbles_Sparky_FirstMeet", true);

            Pebbles_Sparky_AfterMet = new Conversation.ID("Pebbles_Sparky_AfterMet", true);

            Moon_Sparky_FirstMeet = new SSOracleBehavior.Action("Moon_Sparky_FirstMeet", true);

            Moon_Sparky_Talk = new SSOracleBehavior.Action("Moon_Sparky_Talk", true);

            registered = true;
        }
    }

    /// <summary>
    /// Each ID is removed from its ExtEnum registry; without the registered check, a call before
    /// RegisterValues would dereference null fields.
    /// </summary>
    public static void UnregisterValues()
    {
        if (registered)
        {
            Pebbles_Sparky_FirstMeet.Unregister();
            Pebbles_Sparky_FirstMeet = null;

            Moon_Sparky_FirstMeet.Unregister();

            Moon_Sparky_Talk.Unregister();
            Moon_Sparky_Talk = null;

            Pebbles_Sparky_AfterMet.Unregister();
            Pebbles_Sparky_AfterMet = null;

            registered = false;
        }
    }
}
