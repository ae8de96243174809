using UnityEngine;

namespace Example
{
    /// <summary>A room in a story session of the stand-in game, with what is placed in it.</summary>
    public class Scene
    {
        public readonly RainWorldGame game;
        public readonly World world;
        public readonly Room room;

        public Scene(RainWorld rainWorld, SlugcatStats.Name character, string roomName = "SU_A01")
        {
            game = new RainWorldGame(rainWorld);
            game.session = new StoryGameSession(game, character);
            world = new World(game);
            room = new Room(game, world, new AbstractRoom(roomName));
        }

        public AbstractCreature Abstract(CreatureTemplate.Type type, bool smallCreature = false) =>
            new AbstractCreature(world, new CreatureTemplate(type, smallCreature), null);

        public Player AddPlayer(SlugcatStats.Name slugcat, int food, Vector2 pos)
        {
            var abstractPlayer = new AbstractCreature(world, new CreatureTemplate(CreatureTemplate.Type.Slugcat, false), new PlayerState(slugcat) { foodInStomach = food });
            game.Players.Add(abstractPlayer);
            return Add(new Player(abstractPlayer, world, pos));
        }

        /// <summary>Adds the object and runs one room update, which moves it in.</summary>
        public T Add<T>(T obj) where T : UpdatableAndDeletable
        {
            room.AddObject(obj);
            room.Update();
            return obj;
        }
    }
}
