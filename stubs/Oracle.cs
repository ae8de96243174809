// Stand-in for the game's oracles (the host program that loads the mod): the oracle and its
// projection screen, SSOracleBehavior with its actions and sub-behaviours, and conversations
// played through the dialog box. Only what the mod calls, with plain bodies of the stand-in's
// own; methods the mod hooks run their On.* hooks first (see HookGen.cs). It is not the game.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HUD
{
    /// <summary>Shows one message at a time, each for a tick a letter plus its linger.</summary>
    public class DialogBox
    {
        public class Message
        {
            public string text;
            public int lifeTime;
        }

        public List<Message> messages = new List<Message>();

        public bool ShowingAMessage => messages.Count > 0;
        public string CurrentMessage => ShowingAMessage ? messages[0].text : null;

        public void NewMessage(string text, int extraLinger) => messages.Add(new Message { text = text, lifeTime = text.Length + extraLinger });

        public void Update()
        {
            if (ShowingAMessage && --messages[0].lifeTime <= 0)
            {
                messages.RemoveAt(0);
            }
        }
    }
}

public class ProjectionCircle : CosmeticSprite
{
    public float radius;

    /// <summary>
    /// The speed argument is ignored here, while the game's ProjectionCircle keeps it.
    /// </summary>
    public ProjectionCircle(Vector2 pos, float radius, float speed)
    {
        this.pos = pos;
        this.radius = radius;
    }
}

public class ProjectedImage : UpdatableAndDeletable
{
    public List<string> imageNames;
    public int cycleTime;

    public ProjectedImage(List<string> imageNames, int cycleTime)
    {
        this.imageNames = imageNames;
        this.cycleTime = cycleTime;
    }
}

public class OracleProjectionScreen
{
    public Oracle oracle;
    public List<ProjectedImage> images = new List<ProjectedImage>();

    public OracleProjectionScreen(Oracle oracle)
    {
        this.oracle = oracle;
    }

    public ProjectedImage AddImage(List<string> names, int cycleTime)
    {
        var image = new ProjectedImage(names, cycleTime);
        images.Add(image);
        oracle.room.AddObject(image);
        return image;
    }
}

public class Oracle : PhysicalObject
{
    public class OracleID : ExtEnum<OracleID>
    {
        public OracleID(string value, bool register = false) : base(value, register) { }
        public static readonly OracleID SS = new OracleID("SS");
    }

    public OracleID ID;
    public OracleProjectionScreen myScreen;
    public SSOracleBehavior oracleBehavior;

    public Oracle(AbstractPhysicalObject abstractPhysicalObject, OracleID id, Vector2 pos) : base(abstractPhysicalObject, pos, 2, 1f)
    {
        ID = id;
        myScreen = new OracleProjectionScreen(this);
        oracleBehavior = new SSOracleBehavior(this);
    }

    /// <summary>
    /// Runs only the behaviour, with no call to PhysicalObject.Update, unlike the game's oracle,
    /// which also updates its body through base.Update.
    /// </summary>
    public override void Update(bool eu) => oracleBehavior.Update(eu);
}

public class Conversation
{
    public class ID : ExtEnum<ID>
    {
        public ID(string value, bool register = false) : base(value, register) { }
    }

    public abstract class DialogueEvent
    {
        public Conversation owner;
        public int initialWait;
        public int age;
        public bool isActivated;

        protected DialogueEvent(Conversation owner, int initialWait)
        {
            this.owner = owner;
            this.initialWait = initialWait;
        }

        public virtual bool IsOver => isActivated;

        public void Update()
        {
            age++;
            if (!isActivated && age > initialWait)
            {
                isActivated = true;
                Activate();
            }
        }

        public virtual void Activate() { }
    }

    /// <summary>Shows its text after its wait and holds it while the dialog box shows it.</summary>
    public class TextEvent : DialogueEvent
    {
        public string text;
        public int textLinger;

        public TextEvent(Conversation owner, int initialWait, string text, int textLinger) : base(owner, initialWait)
        {
            this.text = text;
            this.textLinger = textLinger;
        }

        public override void Activate() => owner.dialogBox.NewMessage(text, textLinger);

        public override bool IsOver => isActivated && !owner.dialogBox.ShowingAMessage;
    }

    public class WaitEvent : DialogueEvent
    {
        public WaitEvent(Conversation owner, int initialWait) : base(owner, initialWait) { }
    }

    public ID id;
    public HUD.DialogBox dialogBox;
    public List<DialogueEvent> events = new List<DialogueEvent>();
    public bool slatedForDeletion;

    public Conversation(ID id, HUD.DialogBox dialogBox)
    {
        this.id = id;
        this.dialogBox = dialogBox;
    }

    /// <summary>Plays the events in order; the conversation ends with the last one.</summary>
    public void Update()
    {
        if (events.Count > 0)
        {
            events[0].Update();
            if (events[0].IsOver)
            {
                events.RemoveAt(0);
            }
        }
        if (events.Count == 0)
        {
            slatedForDeletion = true;
        }
    }
}

public class SSOracleBehavior
{
    public class Action : ExtEnum<Action>
    {
        public Action(string value, bool register = false) : base(value, register) { }
        public static readonly Action General_Idle = new Action("General_Idle");
        public static readonly Action General_GiveMark = new Action("General_GiveMark");
        public static readonly Action ThrowOut_ThrowOut = new Action("ThrowOut_ThrowOut");
        public static readonly Action ThrowOut_KillOnSight = new Action("ThrowOut_KillOnSight");
    }

    public class MovementBehavior : ExtEnum<MovementBehavior>
    {
        public MovementBehavior(string value, bool register = false) : base(value, register) { }
        public static readonly MovementBehavior Idle = new MovementBehavior("Idle");
        public static readonly MovementBehavior Investigate = new MovementBehavior("Investigate");
    }

    public abstract class SubBehavior
    {
        public class SubBehavID : ExtEnum<SubBehavID>
        {
            public SubBehavID(string value, bool register = false) : base(value, register) { }
            public static readonly SubBehavID General = new SubBehavID("General");
            public static readonly SubBehavID MeetWhite = new SubBehavID("MeetWhite");
            public static readonly SubBehavID SlumberParty = new SubBehavID("SlumberParty");
        }

        public SSOracleBehavior owner;
        public SubBehavID ID;
        public bool isActive;

        protected SubBehavior(SSOracleBehavior owner, SubBehavID ID)
        {
            this.owner = owner;
            this.ID = ID;
        }

        public Oracle oracle => owner.oracle;
        public Player player => owner.player;
        public Action action => owner.action;

        public virtual void Update() { }

        public virtual void NewAction(Action oldAction, Action newAction) { }

        public void Activate(Action oldAction, Action newAction)
        {
            isActive = true;
            NewAction(oldAction, newAction);
        }

        public void Deactivate() => isActive = false;
    }

    public class NoSubBehavior : SubBehavior
    {
        public NoSubBehavior(SSOracleBehavior owner) : base(owner, SubBehavID.General) { }
    }

    public class ConversationBehavior : SubBehavior
    {
        public Conversation.ID convoID;

        public ConversationBehavior(SSOracleBehavior owner, SubBehavID ID, Conversation.ID convoID) : base(owner, ID)
        {
            this.convoID = convoID;
        }
    }

    /// <summary>The meeting with the white slugcat; its second-images step shows a few images in turn.</summary>
    public class SSOracleMeetWhite : ConversationBehavior
    {
        public const int ImageSteps = 3;

        public ProjectedImage showImage;
        public ProjectionCircle myProjectionCircle;
        public int communicationIndex;
        public int communicationPause;

        public SSOracleMeetWhite(SSOracleBehavior owner) : base(owner, SubBehavID.MeetWhite, null) { }

        public override void Update() => On.SSOracleBehavior.SSOracleMeetWhite.Chain_Update(self =>
        {
            if (self.action != MoreSlugcats.MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_SecondImages)
            {
                return;
            }
            if (self.communicationPause > 0)
            {
                self.communicationPause--;
            }
            else if (self.communicationIndex < ImageSteps)
            {
                self.NextCommunication();
            }
            else
            {
                self.showImage?.Destroy();
                self.owner.NewAction(MoreSlugcats.MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_StartDialog);
            }
        })(this);

        public void NextCommunication() => On.SSOracleBehavior.SSOracleMeetWhite.Chain_NextCommunication(self =>
        {
            self.showImage?.Destroy();
            self.communicationIndex++;
            self.showImage = self.oracle.myScreen.AddImage(new List<string> { "MeetWhiteImage" + self.communicationIndex }, 30);
            self.communicationPause = 150;
        })(this);
    }

    /// <summary>The slumber party; after the mark is given it starts the mark conversation.</summary>
    public class SSSleepoverBehavior : ConversationBehavior
    {
        public SSSleepoverBehavior(SSOracleBehavior owner) : base(owner, SubBehavID.SlumberParty, MoreSlugcats.MoreSlugcatsEnums.ConversationID.MoonGiveMarkAfter) { }

        public override void Update() => On.SSOracleBehavior.SSSleepoverBehavior.Chain_Update(self => { })(this);

        public override void NewAction(Action oldAction, Action newAction)
        {
            if (newAction == MoreSlugcats.MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark && owner.conversation == null)
            {
                owner.InitateConversation(convoID, this);
            }
        }
    }

    public class PebblesConversation : Conversation
    {
        /// <summary>Ends when the player holds still, or when its time runs out.</summary>
        public class PauseAndWaitForStillEvent : DialogueEvent
        {
            public ConversationBehavior convBehav;
            public int pauseFrames;

            public PauseAndWaitForStillEvent(Conversation owner, ConversationBehavior convBehav, int pauseFrames) : base(owner, 0)
            {
                this.convBehav = convBehav;
                this.pauseFrames = pauseFrames;
            }

            public override bool IsOver => isActivated && (age >= pauseFrames || convBehav.player == null || convBehav.player.mainBodyChunk.vel.magnitude < 1f);
        }

        public SSOracleBehavior owner;
        public ConversationBehavior convBehav;

        public PebblesConversation(SSOracleBehavior owner, ConversationBehavior convBehav, ID id, HUD.DialogBox dialogBox) : base(id, dialogBox)
        {
            this.owner = owner;
            this.convBehav = convBehav;
            AddEvents();
        }

        public string Translate(string text) => owner.Translate(text);

        public void AddEvents() => On.SSOracleBehavior.PebblesConversation.Chain_AddEvents(self => { })(this);
    }

    public Oracle oracle;
    public Player player;
    public Action action = Action.General_Idle;
    public Action afterGiveMarkAction;
    public int inActionCounter;
    public int timeSinceSeenPlayer = -1;
    public bool playerEnteredWithMark;
    public bool pearlPickupReaction = true;
    public bool lastPearlPickedUp;
    public bool shortcutsLocked;
    public MovementBehavior movementBehavior = MovementBehavior.Idle;
    public float investigateAngle;
    public SubBehavior currSubBehavior;
    public List<SubBehavior> allSubBehaviors = new List<SubBehavior>();
    public PebblesConversation conversation;
    public HUD.DialogBox dialogBox = new HUD.DialogBox();

    public SSOracleBehavior(Oracle oracle)
    {
        this.oracle = oracle;
        currSubBehavior = new NoSubBehavior(this);
        allSubBehaviors.Add(currSubBehavior);
    }

    public RainWorld rainWorld => oracle.room.game.rainWorld;
    StoryGameSession Session => oracle.room.game.GetStorySession;

    public string Translate(string text) => rainWorld.inGameTranslator.Translate(text);

    public void Update(bool eu)
    {
        if (player == null)
        {
            player = oracle.room.game.Players.Select(p => p.realizedCreature as Player).FirstOrDefault(p => p != null && p.room == oracle.room);
            if (player != null)
            {
                playerEnteredWithMark = Session.saveState.deathPersistentSaveData.theMark;
                SeePlayer();
            }
        }
        if (timeSinceSeenPlayer >= 0)
        {
            timeSinceSeenPlayer++;
        }
        inActionCounter++;
        // The mark is set on the same tick the action is seen, and the next action
        // (afterGiveMarkAction, or General_Idle when that is null) follows at once; the game's
        // give-mark action plays out over many ticks first.
        if (action == Action.General_GiveMark)
        {
            Session.saveState.deathPersistentSaveData.theMark = true;
            NewAction(afterGiveMarkAction ?? Action.General_Idle);
        }
        currSubBehavior.Update();
        if (conversation != null)
        {
            conversation.Update();
            if (conversation.slatedForDeletion)
            {
                conversation = null;
            }
        }
        dialogBox.Update();
    }

    public void SeePlayer() => On.SSOracleBehavior.Chain_SeePlayer(self =>
    {
        if (self.timeSinceSeenPlayer < 0)
        {
            self.timeSinceSeenPlayer = 0;
        }
    })(this);

    /// <summary>Records the action and switches to the sub-behaviour that serves it.</summary>
    public void NewAction(Action nextAction) => On.SSOracleBehavior.Chain_NewAction((self, next) =>
    {
        Action oldAction = self.action;
        self.inActionCounter = 0;
        self.action = next;
        // Choosing the sub-behaviour by name prefix is this stub's own rule, not the game's
        // mapping: MeetWhite_SecondImages selects MeetWhite, Moon_AfterGiveMark selects
        // SlumberParty, and General_Idle or ThrowOut_KillOnSight fall to General.
        SubBehavior.SubBehavID id = next.value.StartsWith("MeetWhite_") ? SubBehavior.SubBehavID.MeetWhite
            : next.value.StartsWith("Moon_") ? SubBehavior.SubBehavID.SlumberParty : SubBehavior.SubBehavID.General;
        if (self.currSubBehavior.ID == id)
        {
            self.currSubBehavior.NewAction(oldAction, next);
            return;
        }
        SubBehavior subBehavior = self.allSubBehaviors.FirstOrDefault(s => s.ID == id);
        if (subBehavior == null)
        {
            // General is added in the constructor, so only MeetWhite or SlumberParty can reach
            // this line, and SlumberParty gets an SSSleepoverBehavior.
            subBehavior = id == SubBehavior.SubBehavID.MeetWhite ? new SSOracleMeetWhite(self) : new SSSleepoverBehavior(self);
            self.allSubBehaviors.Add(subBehavior);
        }
        subBehavior.Activate(oldAction, next);
        self.currSubBehavior.Deactivate();
        self.currSubBehavior = subBehavior;
    })(this, nextAction);

    public void InitateConversation(Conversation.ID convoId, ConversationBehavior convBehavior) => conversation = new PebblesConversation(this, convBehavior, convoId, dialogBox);

    /// <summary>The oracle keeps the player in the room while it attends to them.</summary>
    public void SlugcatEnterRoomReaction() => shortcutsLocked = true;

    public void UnlockShortcuts() => shortcutsLocked = false;

    /// <summary>
    /// Only logs the event name, while the game's oracle acts on the events it knows.
    /// </summary>
    public void SpecialEvent(string eventName) => RWCustom.Custom.Log("Oracle special event:", eventName);
}
