using FatMan;
using Launcher = FatMan.FatMan;

// The plug-in, its hooks and the atlases are process-wide, as in the game, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Does the game's part for the tests: loads the plug-in once and builds rooms to play in.</summary>
static class Play
{
    static Play()
    {
        new FatManMain().OnEnable();
        new RainWorld().PostModsInit();
    }

    /// <summary>A region of a played room, a second room and a shelter, each with a creature.</summary>
    public static Room NewRoom()
    {
        var game = new RainWorldGame(new RainWorld());
        var world = new World(game, 5);
        var room = new Room(game, world, new AbstractRoom(world, "played", false));
        foreach (var other in new[] { new AbstractRoom(world, "other", false), new AbstractRoom(world, "shelter", true) })
        {
            other.AddEntity(new AbstractCreature(world, new WorldCoordinate(other.index, 1, 1), game.GetNewID()));
        }
        return room;
    }

    public static T Add<T>(Room room, Vector2 pos, Func<AbstractCreature, T> realize) where T : Creature
    {
        var abstr = new AbstractCreature(room.world, room.GetWorldCoordinate(pos), room.game.GetNewID());
        room.abstractRoom.AddEntity(abstr);
        var creature = realize(abstr);
        creature.mainBodyChunk.pos = pos;
        room.AddObject(creature);
        return creature;
    }

    /// <summary>Places and realizes an abstract object made for the room at pos.</summary>
    public static T Place<T>(Room room, Vector2 pos, Func<World, WorldCoordinate, EntityID, AbstractPhysicalObject> make) where T : PhysicalObject
    {
        var abstr = make(room.world, room.GetWorldCoordinate(pos), room.game.GetNewID());
        room.abstractRoom.AddEntity(abstr);
        abstr.RealizeInRoom();
        return (T)abstr.realizedObject;
    }

    public static Launcher Launcher(Room room, Vector2 pos) => Place<Launcher>(room, pos, (w, p, id) => new AbstractFatMan(w, p, id));

    public static void Ticks(Room room, int count)
    {
        for (int i = 0; i < count; i++)
        {
            room.Update();
        }
    }

    public static List<T> All<T>(Room room) => room.updateList.OfType<T>().ToList();
}
