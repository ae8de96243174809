// Stand-in for the game's physical objects, creatures and the player (the host program that
// loads the mod). Only what the mod calls, with plain bodies of the stand-in's own: food, stun
// and its count-down, violence, death, grasps, input and posture, and the game's own pickup and
// slam rules. Methods the mod hooks run their On.* hooks first (see HookGen.cs). It is not the
// game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BodyChunk
{
    public PhysicalObject owner;
    public Vector2 pos;
    public Vector2 lastPos;
    public Vector2 vel;
    public float mass;

    public BodyChunk(PhysicalObject owner, Vector2 pos, float mass)
    {
        this.owner = owner;
        this.pos = pos;
        lastPos = pos;
        this.mass = mass;
    }
}

public class AbstractPhysicalObject
{
    public World world;

    public AbstractPhysicalObject(World world)
    {
        this.world = world;
    }
}

public class PhysicalObject : UpdatableAndDeletable
{
    public class Appendage
    {
        public class Pos
        {
        }
    }

    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public List<Creature.Grasp> grabbedBy = new List<Creature.Grasp>();
    public GraphicsModule graphicsModule;

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject, Vector2 pos, int chunks, float mass)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
        bodyChunks = Enumerable.Range(0, chunks).Select(i => new BodyChunk(this, pos, mass)).ToArray();
    }

    public BodyChunk firstChunk => bodyChunks[0];

    /// <summary>The share of body chunks below the room's water level.</summary>
    public float Submersion => room == null ? 0f : bodyChunks.Count(c => c.pos.y < room.waterLevel) / (float)bodyChunks.Length;
}

public class GraphicsModule
{
    public PhysicalObject owner;

    public GraphicsModule(PhysicalObject owner)
    {
        this.owner = owner;
    }
}

public class CreatureTemplate
{
    public class Type : ExtEnum<Type>
    {
        public Type(string value, bool register = false) : base(value, register) { }
        public static readonly Type Slugcat = new Type("Slugcat");
        public static readonly Type GreenLizard = new Type("GreenLizard");
        public static readonly Type Centipede = new Type("Centipede");
    }

    public Type type;
    public bool smallCreature;

    public CreatureTemplate(Type type, bool smallCreature)
    {
        this.type = type;
        this.smallCreature = smallCreature;
    }
}

public class CreatureState
{
    public bool alive = true;
    public bool dead => !alive;
}

public class HealthState : CreatureState
{
    public float health = 1f;
    public float ClampedHealth => Mathf.Clamp(health, 0f, 1f);
}

public class PlayerState : HealthState
{
    public SlugcatStats.Name slugcatCharacter;
    public int foodInStomach;

    public PlayerState(SlugcatStats.Name slugcatCharacter)
    {
        this.slugcatCharacter = slugcatCharacter;
    }
}

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureTemplate creatureTemplate;
    public CreatureState state;
    public Creature realizedCreature;

    public AbstractCreature(World world, CreatureTemplate creatureTemplate, CreatureState state) : base(world)
    {
        this.creatureTemplate = creatureTemplate;
        this.state = state ?? new HealthState();
    }

    /// <summary>The tile the creature stands on.</summary>
    public WorldCoordinate pos => realizedCreature == null ? default :
        new WorldCoordinate((int)Math.Floor(realizedCreature.firstChunk.pos.x / Room.TileSize), (int)Math.Floor(realizedCreature.firstChunk.pos.y / Room.TileSize));
}

public class Creature : PhysicalObject
{
    public class DamageType : ExtEnum<DamageType>
    {
        public DamageType(string value, bool register = false) : base(value, register) { }
        public static readonly DamageType Blunt = new DamageType("Blunt");
        public static readonly DamageType Electric = new DamageType("Electric");
    }

    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;

        public Grasp(Creature grabber, PhysicalObject grabbed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
        }
    }

    public AbstractCreature abstractCreature;
    public Grasp[] grasps = new Grasp[2];
    public int stun;
    public bool dead;
    public AbstractCreature killTag;
    /// <summary>What the last Violence call brought: its type, damage and stun bonus.</summary>
    public DamageType lastDamageType;
    public float lastDamage;
    public float lastStunBonus;

    public Creature(AbstractCreature abstractCreature, Vector2 pos, int chunks = 1, float mass = 0.5f) : base(abstractCreature, pos, chunks, mass)
    {
        this.abstractCreature = abstractCreature;
        abstractCreature.realizedCreature = this;
    }

    public CreatureState State => abstractCreature.state;
    public BodyChunk mainBodyChunk => bodyChunks[0];

    /// <summary>
    /// Here the update only counts the stun down by one each frame, while the game's creature
    /// update also runs the creature's own behaviour and movement.
    /// </summary>
    public override void Update(bool eu)
    {
        if (stun > 0)
        {
            stun--;
        }
    }

    public virtual void Stun(int st) => stun = Math.Max(stun, st);

    public void Die()
    {
        dead = true;
        State.alive = false;
    }

    public void SetKillTag(AbstractCreature killer) => killTag = killer;

    public void Grab(PhysicalObject obj, int graspUsed)
    {
        grasps[graspUsed] = new Grasp(this, obj);
        obj.grabbedBy.Add(grasps[graspUsed]);
    }

    public void ReleaseGrasp(int grasp)
    {
        if (grasps[grasp] != null)
        {
            grasps[grasp].grabbed.grabbedBy.Remove(grasps[grasp]);
            grasps[grasp] = null;
        }
    }

    public virtual void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus) =>
        On.Creature.Chain_Violence(ViolenceBody)(this, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);

    /// <summary>
    /// This takes the raw damage straight off health and stuns for the stun bonus truncated to an
    /// int. The game scales both by the creature template's damage and stun resistances.
    /// </summary>
    static void ViolenceBody(Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus)
    {
        self.lastDamageType = type;
        self.lastDamage = damage;
        self.lastStunBonus = stunBonus;
        if (self.State is HealthState healthState)
        {
            healthState.health -= damage;
        }
        self.Stun((int)stunBonus);
    }
}

public class Lizard : Creature
{
    public Lizard(AbstractCreature abstractCreature, Vector2 pos) : base(abstractCreature, pos, 3) { }

    public override void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage.Pos onAppendagePos, DamageType type, float damage, float stunBonus) =>
        On.Lizard.Chain_Violence((s, src, d, c, a, t, dmg, st) => base.Violence(src, d, c, a, t, dmg, st))(this, source, directionAndMomentum, hitChunk, onAppendagePos, type, damage, stunBonus);
}

public class Centipede : Creature
{
    public Centipede(AbstractCreature abstractCreature, Vector2 pos) : base(abstractCreature, pos, 5) { }

    public override void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus) =>
        On.Centipede.Chain_Violence((s, src, d, c, a, t, dmg, st) => base.Violence(src, d, c, a, t, dmg, st))(this, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
}

public class TentaclePlant : Creature
{
    public TentaclePlant(AbstractCreature abstractCreature, Vector2 pos) : base(abstractCreature, pos) { }
}

namespace MoreSlugcats
{
    public class BigJellyFish : Creature
    {
        public BigJellyFish(AbstractCreature abstractCreature, Vector2 pos) : base(abstractCreature, pos) { }
    }
}

public class AbstractSpear : AbstractPhysicalObject
{
    public bool electric;
    public int electricCharge;

    public AbstractSpear(World world, bool electric) : base(world)
    {
        this.electric = electric;
    }
}

public class Weapon : PhysicalObject
{
    public class Mode : ExtEnum<Mode>
    {
        public Mode(string value, bool register = false) : base(value, register) { }
        public static readonly Mode Free = new Mode("Free");
        public static readonly Mode Thrown = new Mode("Thrown");
        public static readonly Mode StuckInCreature = new Mode("StuckInCreature");
        public static readonly Mode StuckInWall = new Mode("StuckInWall");
        public static readonly Mode OnBack = new Mode("OnBack");
    }

    public Mode mode = Mode.Free;
    public int forbiddenToPlayer;

    public Weapon(AbstractPhysicalObject abstractPhysicalObject, Vector2 pos) : base(abstractPhysicalObject, pos, 1, 0.07f) { }
}

public class Spear : Weapon
{
    public Spear(AbstractSpear abstractSpear, Vector2 pos) : base(abstractSpear, pos) { }

    public AbstractSpear abstractSpear => abstractPhysicalObject as AbstractSpear;
}

public class ElectricSpear : Spear
{
    public const int MaxCharge = 3;

    public ElectricSpear(AbstractSpear abstractSpear, Vector2 pos) : base(abstractSpear, pos) { }

    public void Recharge() => abstractSpear.electricCharge = MaxCharge;

    /// <summary>The charge goes off at once in a burst of sparks.</summary>
    public void ExplosiveShortCircuit()
    {
        abstractSpear.electricCharge = 0;
        room.AddObject(new ShockWave(firstChunk.pos, 100f, 0.2f, 6, false));
    }
}

public class PlayerGraphics : GraphicsModule
{
    public class BodyPart
    {
        public Vector2 vel;
    }

    public BodyPart head = new BodyPart();
    public int blink;

    public PlayerGraphics(Player player) : base(player) { }

    public Player player => owner as Player;
}

public class Player : Creature
{
    public struct InputPackage
    {
        public int y;
        public bool jmp;
        public bool pckp;
    }

    public class BodyModeIndex : ExtEnum<BodyModeIndex>
    {
        public BodyModeIndex(string value, bool register = false) : base(value, register) { }
        public static readonly BodyModeIndex Stand = new BodyModeIndex("Stand");
        public static readonly BodyModeIndex Crawl = new BodyModeIndex("Crawl");
        public static readonly BodyModeIndex CorridorClimb = new BodyModeIndex("CorridorClimb");
        public static readonly BodyModeIndex ClimbIntoShortCut = new BodyModeIndex("ClimbIntoShortCut");
        public static readonly BodyModeIndex WallClimb = new BodyModeIndex("WallClimb");
        public static readonly BodyModeIndex ClimbingOnBeam = new BodyModeIndex("ClimbingOnBeam");
        public static readonly BodyModeIndex Swimming = new BodyModeIndex("Swimming");
        public static readonly BodyModeIndex ZeroG = new BodyModeIndex("ZeroG");
    }

    public class AnimationIndex : ExtEnum<AnimationIndex>
    {
        public AnimationIndex(string value, bool register = false) : base(value, register) { }
        public static readonly AnimationIndex None = new AnimationIndex("None");
        public static readonly AnimationIndex Roll = new AnimationIndex("Roll");
        public static readonly AnimationIndex BellySlide = new AnimationIndex("BellySlide");
        public static readonly AnimationIndex RocketJump = new AnimationIndex("RocketJump");
        public static readonly AnimationIndex Flip = new AnimationIndex("Flip");
    }

    public enum ObjectGrabability
    {
        CantGrab,
        OneHand,
        BigOneHand,
        TwoHands
    }

    public class SpearOnBack
    {
        public Spear spear;
    }

    public class SlugOnBack
    {
        public Player slugcat;
    }

    public SlugcatStats slugcatStats;
    public SlugcatStats.Name SlugCatClass;
    public InputPackage[] input = new InputPackage[10];
    public BodyModeIndex bodyMode = BodyModeIndex.Stand;
    public AnimationIndex animation = AnimationIndex.None;
    public SpearOnBack spearOnBack = new SpearOnBack();
    public SlugOnBack slugOnBack = new SlugOnBack();
    public Player onBack;
    public bool isNPC;
    public bool standing;
    public bool lungsExhausted;
    public float aerobicLevel;
    public int slowMovementStun;
    public int swallowAndRegurgitateCounter;
    public int gourmandAttackNegateTime;
    public int staggerTime;
    public int rollDirection;
    public int rollCounter;
    public float lastGroundY;
    public float jumpBoost;

    public Player(AbstractCreature abstractCreature, World world, Vector2 pos) : base(abstractCreature, pos, 2, 0.35f)
    {
        On.Player.Chain_ctor((self, abs, w) =>
        {
            self.slugcatStats = new SlugcatStats(self.playerState.slugcatCharacter);
            self.SlugCatClass = self.playerState.slugcatCharacter;
            self.graphicsModule = new PlayerGraphics(self);
            self.lastGroundY = pos.y;
        })(this, abstractCreature, world);
    }

    public PlayerState playerState => State as PlayerState;
    public int FoodInStomach => playerState.foodInStomach;
    public bool CanPutSpearToBack => spearOnBack != null && spearOnBack.spear == null;
    public bool CanPutSlugToBack => slugOnBack != null && slugOnBack.slugcat == null;

    public void AddFood(int add) => playerState.foodInStomach += add;

    public void SubtractFood(int sub) => playerState.foodInStomach = Math.Max(0, playerState.foodInStomach - sub);

    public void Blink(int frames)
    {
        var graphics = (PlayerGraphics)graphicsModule;
        graphics.blink = Math.Max(graphics.blink, frames);
    }

    /// <summary>The player stumbles for a while.</summary>
    public void SaintStagger(int frames) => staggerTime = Math.Max(staggerTime, frames);

    public override void Update(bool eu) => On.Player.Chain_Update((self, e) => self.UpdateBody(e))(this, eu);

    void UpdateBody(bool eu)
    {
        base.Update(eu);
        if (gourmandAttackNegateTime > 0)
        {
            gourmandAttackNegateTime--;
        }
        if (staggerTime > 0)
        {
            staggerTime--;
        }
        MovementUpdate(eu);
    }

    /// <summary>The body moves by its velocity.</summary>
    public void MovementUpdate(bool eu) => On.Player.Chain_MovementUpdate((self, e) =>
    {
        // Chunks move by their velocity alone, with no gravity, friction or terrain, unlike the
        // game. An upward velocity from Jump is never taken back here.
        foreach (BodyChunk chunk in self.bodyChunks)
        {
            chunk.lastPos = chunk.pos;
            chunk.pos += chunk.vel;
        }
    })(this, eu);

    public void Jump() => On.Player.Chain_Jump(self =>
    {
        self.jumpBoost = 6f;
        foreach (BodyChunk chunk in self.bodyChunks)
        {
            chunk.vel.y += 8f;
        }
    })(this);

    /// <summary>
    /// The body does nothing, so a collision has effects only through hooks, while the game's own
    /// Player.Collide reacts to the contact.
    /// </summary>
    public void Collide(PhysicalObject otherObject, int myChunk, int otherChunk) => On.Player.Chain_Collide((s, o, m, c) => { })(this, otherObject, myChunk, otherChunk);

    /// <summary>
    /// The Gourmand's slam: only a Gourmand slams, and only into a creature while belly sliding,
    /// rocket jumping or falling fast.
    /// </summary>
    public bool SlugSlamConditions(PhysicalObject otherObject) => On.Player.Chain_SlugSlamConditions((self, other) =>
        self.SlugCatClass == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Gourmand && other is Creature
        && (self.animation == AnimationIndex.BellySlide || self.animation == AnimationIndex.RocketJump || self.mainBodyChunk.vel.y < -10f))(this, otherObject);

    public ObjectGrabability Grabability(PhysicalObject obj)
    {
        if (obj is Weapon || obj is Player)
        {
            return ObjectGrabability.OneHand;
        }
        if (obj is Creature creature)
        {
            return creature.abstractCreature.creatureTemplate.smallCreature ? ObjectGrabability.OneHand : ObjectGrabability.CantGrab;
        }
        return ObjectGrabability.BigOneHand;
    }

    /// <summary>
    /// The game's pickup rule: not what can't be grabbed or is already held, not a thrown,
    /// forbidden or back-carried weapon, and not a spear stuck in a wall unless spears dislodge.
    /// </summary>
    public bool CanIPickThisUp(PhysicalObject obj) => On.Player.Chain_CanIPickThisUp((self, o) =>
    {
        if (self.Grabability(o) == ObjectGrabability.CantGrab || self.grasps.Any(g => g != null && g.grabbed == o))
        {
            return false;
        }
        if (o is Weapon weapon)
        {
            if (weapon.mode == Weapon.Mode.Thrown || weapon.mode == Weapon.Mode.OnBack || weapon.forbiddenToPlayer > 0)
            {
                return false;
            }
            if (weapon.mode == Weapon.Mode.StuckInWall && !(ModManager.MMF && MoreSlugcats.MMF.cfgDislodgeSpears.Value))
            {
                return false;
            }
        }
        return true;
    })(this, obj);
}

namespace MoreSlugcats
{
    public static class MMF
    {
        public static Configurable<bool> cfgDislodgeSpears = new Configurable<bool>(false);
    }

    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public static readonly SlugcatStats.Name Gourmand = new SlugcatStats.Name("Gourmand");
            public static readonly SlugcatStats.Name Slugpup = new SlugcatStats.Name("Slugpup");
        }

        public static class CreatureTemplateType
        {
            public static readonly CreatureTemplate.Type SlugNPC = new CreatureTemplate.Type("SlugNPC");
            public static readonly CreatureTemplate.Type BigJelly = new CreatureTemplate.Type("BigJelly");
        }

        public static class OracleID
        {
            public static readonly Oracle.OracleID DM = new Oracle.OracleID("DM");
        }

        public static class ConversationID
        {
            public static readonly Conversation.ID MoonGiveMark = new Conversation.ID("MoonGiveMark");
            public static readonly Conversation.ID MoonGiveMarkAfter = new Conversation.ID("MoonGiveMarkAfter");
        }

        public static class SSOracleBehaviorAction
        {
            public static readonly SSOracleBehavior.Action MeetWhite_ThirdCurious = new SSOracleBehavior.Action("MeetWhite_ThirdCurious");
            public static readonly SSOracleBehavior.Action MeetWhite_SecondImages = new SSOracleBehavior.Action("MeetWhite_SecondImages");
            public static readonly SSOracleBehavior.Action MeetWhite_StartDialog = new SSOracleBehavior.Action("MeetWhite_StartDialog");
            public static readonly SSOracleBehavior.Action Moon_SlumberParty = new SSOracleBehavior.Action("Moon_SlumberParty");
            public static readonly SSOracleBehavior.Action Moon_AfterGiveMark = new SSOracleBehavior.Action("Moon_AfterGiveMark");
        }
    }
}
