// Stand-in for the game's own world code (the host program that loads the mod): extensible
// enums, the game and its session and save data, rooms with their update list, walls and water,
// the mod manager and the cosmetic effects the mod adds. Only what the mod calls, with plain
// bodies of the stand-in's own. It is not the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A named value that mods can add to; equal when the names are.</summary>
public class ExtEnum<T> where T : ExtEnum<T>
{
    public static readonly List<string> values = new List<string>();
    public readonly string value;

    public ExtEnum(string value, bool register = false)
    {
        this.value = value;
        if (register && !values.Contains(value))
        {
            values.Add(value);
        }
    }

    public void Unregister() => values.Remove(value);
    public override string ToString() => value;
    public override bool Equals(object obj) => obj is ExtEnum<T> other && other.value == value;
    public override int GetHashCode() => value.GetHashCode();
    public static bool operator ==(ExtEnum<T> a, ExtEnum<T> b) => a is null ? b is null : a.Equals(b);
    public static bool operator !=(ExtEnum<T> a, ExtEnum<T> b) => !(a == b);
}

public class SoundID : ExtEnum<SoundID>
{
    public SoundID(string value, bool register = false) : base(value, register) { }
    public static readonly SoundID Centipede_Shock = new SoundID("Centipede_Shock");
    public static readonly SoundID Zapper_Zap = new SoundID("Zapper_Zap");
    public static readonly SoundID Fire_Spear_Explode = new SoundID("Fire_Spear_Explode");
    public static readonly SoundID Jelly_Fish_Tentacle_Stun = new SoundID("Jelly_Fish_Tentacle_Stun");
    public static readonly SoundID Slugcat_Terrain_Impact_Hard = new SoundID("Slugcat_Terrain_Impact_Hard");
    public static readonly SoundID Spear_Stick_In_Creature = new SoundID("Spear_Stick_In_Creature");
    public static readonly SoundID Big_Needle_Worm_Impale_Terrain = new SoundID("Big_Needle_Worm_Impale_Terrain");
}

public class SlugcatStats
{
    public class Name : ExtEnum<Name>
    {
        public Name(string value, bool register = false) : base(value, register) { }
    }

    public Name name;
    public float runspeedFac = 1f;
    public float poleClimbSpeedFac = 1f;
    public float corridorClimbSpeedFac = 1f;
    public float lungsFac = 1f;

    public SlugcatStats(Name name)
    {
        this.name = name;
    }
}

public class Configurable<T>
{
    public T Value;

    public Configurable(T value)
    {
        Value = value;
    }
}

public class Options
{
    public bool friendlyFire;
    public bool friendlySteal;
    public JollyCoop.JollyMenu.JollyPlayerOptions[] jollyPlayerOptionsArray = { new JollyCoop.JollyMenu.JollyPlayerOptions(), new JollyCoop.JollyMenu.JollyPlayerOptions(), new JollyCoop.JollyMenu.JollyPlayerOptions(), new JollyCoop.JollyMenu.JollyPlayerOptions() };
}

public class InGameTranslator
{
    public class LanguageID : ExtEnum<LanguageID>
    {
        public LanguageID(string value, bool register = false) : base(value, register) { }
        public static readonly LanguageID English = new LanguageID("English");
    }

    public LanguageID currentLanguage = LanguageID.English;

    /// <summary>No translations are shipped, so every line stands as written.</summary>
    public string Translate(string text) => text;
}

public class RainWorld
{
    public Options options = new Options();
    public InGameTranslator inGameTranslator = new InGameTranslator();
    public bool ExpeditionMode;

    public RainWorld()
    {
        RWCustom.Custom.rainWorld = this;
    }

    public void OnModsInit() => On.RainWorld.Chain_OnModsInit(self => { })(this);

    public void PostModsInit() => On.RainWorld.Chain_PostModsInit(self => { })(this);
}

public static class ModManager
{
    public class Mod
    {
        public string id;
        public string path;
    }

    public static bool MSC;
    public static bool MMF;
    public static bool Expedition;
    public static bool CoopAvailable;
    public static List<Mod> ActiveMods = new List<Mod>();
}

/// <summary>Finds a mod's file the way the game does: in the active mods' folders.</summary>
public static class AssetManager
{
    public static string ResolveFilePath(string path) =>
        ModManager.ActiveMods.Select(mod => System.IO.Path.Combine(mod.path, path)).FirstOrDefault(System.IO.File.Exists);
}

public class SaveState
{
    public MiscWorldSaveData miscWorldSaveData = new MiscWorldSaveData();
    public DeathPersistentSaveData deathPersistentSaveData = new DeathPersistentSaveData();
}

public class MiscWorldSaveData
{
    public int SSaiConversationsHad;
    public SLOracleState SLOracleState = new SLOracleState();
}

public class SLOracleState
{
    public int playerEncounters;
}

public class DeathPersistentSaveData
{
    public bool theMark;
}

public class GameSession
{
    public RainWorldGame game;
    public SlugcatStats characterStats;

    public GameSession(RainWorldGame game, SlugcatStats.Name character)
    {
        this.game = game;
        characterStats = new SlugcatStats(character);
    }
}

public class StoryGameSession : GameSession
{
    public SaveState saveState = new SaveState();

    public StoryGameSession(RainWorldGame game, SlugcatStats.Name character) : base(game, character) { }
}

public class RainWorldGame
{
    public RainWorld rainWorld;
    public GameSession session;
    public List<AbstractCreature> Players = new List<AbstractCreature>();

    public RainWorldGame(RainWorld rainWorld)
    {
        this.rainWorld = rainWorld;
    }

    public StoryGameSession GetStorySession => session as StoryGameSession;
    public AbstractCreature FirstAlivePlayer => Players.FirstOrDefault(p => p.state == null || p.state.alive);
}

public class RainCycle
{
    public int timer;
    /// <summary>
    /// The length is fixed here, while the game sets a length for each cycle when it creates the
    /// cycle.
    /// </summary>
    public int cycleLength = 24000;
}

public class World
{
    public RainWorldGame game;
    public RainCycle rainCycle = new RainCycle();

    public World(RainWorldGame game)
    {
        this.game = game;
    }
}

public class AbstractRoom
{
    public string name;

    public AbstractRoom(string name)
    {
        this.name = name;
    }
}

/// <summary>A tile position; a creature's follows where it is.</summary>
public struct WorldCoordinate
{
    public int x;
    public int y;

    public WorldCoordinate(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}

public class SocialEventRecognizer
{
    /// <summary>
    /// This records nothing here. In the game the call reports the attack to the room's social
    /// event tracking.
    /// </summary>
    public void WeaponAttack(PhysicalObject weapon, Creature thrower, Creature victim, bool hit) { }
}

public class Room
{
    public const float TileSize = 20f;

    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();
    public List<PhysicalObject>[] physicalObjects = { new List<PhysicalObject>(), new List<PhysicalObject>(), new List<PhysicalObject>() };
    public SocialEventRecognizer socialEventRecognizer = new SocialEventRecognizer();
    /// <summary>Solid tiles, which block sight.</summary>
    public HashSet<WorldCoordinate> walls = new HashSet<WorldCoordinate>();
    /// <summary>Height of the water surface; nothing is under water by default.</summary>
    public float waterLevel = float.MinValue;
    /// <summary>Every sound played in the room, in order.</summary>
    public List<SoundID> playedSounds = new List<SoundID>();
    readonly List<UpdatableAndDeletable> addQueue = new List<UpdatableAndDeletable>();

    public Room(RainWorldGame game, World world, AbstractRoom abstractRoom)
    {
        this.game = game;
        this.world = world;
        this.abstractRoom = abstractRoom;
    }

    /// <summary>Queued: the object joins the update list at the end of the room's next update.</summary>
    public void AddObject(UpdatableAndDeletable obj) => addQueue.Add(obj);

    public void Update()
    {
        foreach (UpdatableAndDeletable obj in updateList)
        {
            if (!obj.slatedForDeletetion)
            {
                obj.Update(false);
            }
        }
        updateList.RemoveAll(obj => obj.slatedForDeletetion);
        foreach (List<PhysicalObject> layer in physicalObjects)
        {
            layer.RemoveAll(obj => obj.slatedForDeletetion);
        }
        foreach (UpdatableAndDeletable obj in addQueue)
        {
            obj.room = this;
            updateList.Add(obj);
            if (obj is PhysicalObject physicalObject)
            {
                physicalObjects[1].Add(physicalObject);
            }
        }
        addQueue.Clear();
    }

    public Vector2 MiddleOfTile(int x, int y) => new Vector2((x + 0.5f) * TileSize, (y + 0.5f) * TileSize);

    /// <summary>True when no wall tile lies on the straight line between the two tiles.</summary>
    public bool VisualContact(WorldCoordinate a, WorldCoordinate b)
    {
        int steps = Math.Max(Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
        for (int i = 0; i <= steps; i++)
        {
            float t = steps == 0 ? 0f : (float)i / steps;
            var tile = new WorldCoordinate((int)Math.Round(a.x + (b.x - a.x) * t), (int)Math.Round(a.y + (b.y - a.y) * t));
            if (walls.Contains(tile))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each overload only adds the ID to playedSounds and nothing is heard, unlike the game, which
    /// plays the sound. Position, chunk, loop, volume and pitch are ignored.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos) => playedSounds.Add(soundId);
    public void PlaySound(SoundID soundId, Vector2 pos, float volume, float pitch) => playedSounds.Add(soundId);
    public void PlaySound(SoundID soundId, BodyChunk chunk) => playedSounds.Add(soundId);
    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float volume, float pitch) => playedSounds.Add(soundId);

    /// <summary>
    /// This is empty here, while the game moves and shakes the camera.
    /// </summary>
    public void ScreenMovement(Vector2? pos, Vector2 bump, float shake) { }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;

    public virtual void Update(bool eu) { }

    public virtual void Destroy() => slatedForDeletetion = true;
}

public class CosmeticSprite : UpdatableAndDeletable
{
    public Vector2 pos;
    public Vector2 lastPos;
    public Vector2 vel;

    public override void Update(bool eu)
    {
        lastPos = pos;
        pos += vel;
    }
}

/// <summary>The stand-in's own plain effect: it drifts and destroys itself after its life.</summary>
public class TimedEffect : CosmeticSprite
{
    int life;

    public TimedEffect(Vector2 pos, Vector2 vel, int life)
    {
        this.pos = pos;
        lastPos = pos;
        this.vel = vel;
        this.life = life;
    }

    public override void Update(bool eu)
    {
        base.Update(eu);
        if (--life <= 0)
        {
            Destroy();
        }
    }
}

/// <summary>
/// Colour, the graphics module and the exceptional lifetime are ignored. The spark only drifts for
/// its standard lifetime and draws nothing, unlike the game's spark.
/// </summary>
public class Spark : TimedEffect
{
    public Spark(Vector2 pos, Vector2 vel, Color color, GraphicsModule lizard, int standardLifeTime, int exceptionalLifeTime) : base(pos, vel, standardLifeTime) { }
}

public class MouseSpark : TimedEffect
{
    public MouseSpark(Vector2 pos, Vector2 vel, float maxLifeTime, Color color) : base(pos, vel, (int)maxLifeTime) { }
}

public class ShockWave : TimedEffect
{
    public ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer) : base(pos, Vector2.zero, lifeTime) { }
}

public class WaterDrip : TimedEffect
{
    public WaterDrip(Vector2 pos, Vector2 vel, bool waterColor) : base(pos, vel, 20) { }
}

public class CreatureSpasmer : TimedEffect
{
    public CreatureSpasmer(Creature crit, bool allBodyChunks, int duration) : base(crit.firstChunk.pos, Vector2.zero, duration) { }
}

public class UnderwaterShock : TimedEffect
{
    /// <summary>
    /// This is only a timed effect here: radius, damage and kill tag are ignored and no creature in
    /// the water is hurt. The game's underwater shock harms creatures near it in water.
    /// </summary>
    public UnderwaterShock(Room room, Creature ignoreCreature, Vector2 pos, int lifeTime, float rad, float damage, Creature killTagHolder, Color color) : base(pos, Vector2.zero, lifeTime) { }
}

public class Explosion
{
    public class FlashingSmoke : TimedEffect
    {
        public FlashingSmoke(Vector2 pos, Vector2 vel, float size, Color litColor, Color shadedColor, int lifeTime) : base(pos, vel, lifeTime) { }
    }

    public class ExplosionSmoke : TimedEffect
    {
        public ExplosionSmoke(Vector2 pos, Vector2 vel, float size) : base(pos, vel, 40) { }
    }

    public class ExplosionLight : TimedEffect
    {
        public ExplosionLight(Vector2 pos, float rad, float alpha, int lifeTime, Color lightColor) : base(pos, Vector2.zero, lifeTime) { }
    }
}

namespace RWCustom
{
    public static class Custom
    {
        public static RainWorld rainWorld;

        public static Vector2 DegToVec(float deg)
        {
            double rad = deg * Math.PI / 180.0;
            return new Vector2((float)Math.Sin(rad), (float)Math.Cos(rad));
        }

        public static float AimFromOneVectorToAnother(Vector2 from, Vector2 to) => (float)(Math.Atan2(to.x - from.x, to.y - from.y) * 180.0 / Math.PI);

        /// <summary>A random unit vector.</summary>
        public static Vector2 RNV() => DegToVec(UnityEngine.Random.value * 360f);

        public static float LerpMap(float val, float fromA, float fromB, float toA, float toB, float exponent) =>
            Mathf.Lerp(toA, toB, Mathf.Pow(Mathf.InverseLerp(fromA, fromB, val), exponent));

        /// <summary>
        /// This writes to the console here, while the game's version writes to Unity's log.
        /// </summary>
        public static void Log(params string[] values) => Console.WriteLine(string.Join(" ", values));
    }
}

namespace Expedition
{
    public static class ExpeditionGame
    {
        public static List<string> activeUnlocks = new List<string>();
    }
}

// Namespaces the mod names only in using lines; each holds one empty placeholder.
namespace DevInterface
{
    public class DevUI
    {
    }
}

namespace Noise
{
    public class InGameNoise
    {
    }
}

namespace Smoke
{
    public class SmokeSystem
    {
    }
}
