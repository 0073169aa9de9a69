// Stand-in for the host game (part 1 of 3): its extensible enums, IDs and coordinates, the region
// (world) with its abstract rooms and abstract objects, the game and its save strings.
using System;
using System.Collections.Generic;
using Fisobs.Core;
using RWCustom;

public abstract class ExtEnum<T> where T : ExtEnum<T>
{
    private static readonly Dictionary<string, T> registered = new();
    public readonly string value;

    protected ExtEnum(string value, bool register)
    {
        this.value = value;
        if (register)
        {
            registered[value] = (T)this;
        }
    }

    /// <summary>The registered entry of that name, or null.</summary>
    public static T Find(string value) => registered.TryGetValue(value, out var entry) ? entry : null;

    public override string ToString() => value;
}

public class SoundID : ExtEnum<SoundID>
{
    public static readonly SoundID Slugcat_Throw_Creature = new("Slugcat_Throw_Creature", true);
    public static readonly SoundID Gate_Clamp_Lock = new("Gate_Clamp_Lock", true);
    public static readonly SoundID Bomb_Explode = new("Bomb_Explode", true);

    public SoundID(string value, bool register = false) : base(value, register)
    {
    }
}

public class MultiplayerUnlocks
{
    public class SandboxUnlockID : ExtEnum<SandboxUnlockID>
    {
        public SandboxUnlockID(string value, bool register = false) : base(value, register)
        {
        }
    }
}

/// <summary>
/// EntityID here holds only a number and is written as ID.n. The game's EntityID also holds a
/// spawner and is written as ID.spawner.number, so save strings made here differ in that part.
/// </summary>
public struct EntityID
{
    public int number;

    public EntityID(int number) => this.number = number;

    public override string ToString() => $"ID.{number}";

    public static EntityID FromString(string s) => new(int.Parse(s.Substring("ID.".Length)));
}

/// <summary>A tile of a room; rooms are counted through the whole region.</summary>
public struct WorldCoordinate
{
    public int room, x, y;

    public WorldCoordinate(int room, int x, int y)
    {
        this.room = room;
        this.x = x;
        this.y = y;
    }

    public IntVector2 Tile => new(x, y);

    public override string ToString() => $"{room}.{x}.{y}";

    public static WorldCoordinate FromString(string s)
    {
        string[] parts = s.Split('.');
        return new(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
    }
}

/// <summary>A region: its rooms are numbered from firstRoomIndex on.</summary>
public class World
{
    public abstract class WorldProcess
    {
        public World world;

        protected WorldProcess(World world) => this.world = world;

        public virtual void Update()
        {
        }
    }

    public RainWorldGame game;
    public int firstRoomIndex;
    public readonly List<AbstractRoom> abstractRooms = new();

    public World(RainWorldGame game, int firstRoomIndex)
    {
        this.game = game;
        this.firstRoomIndex = firstRoomIndex;
    }

    public int NumberOfRooms => abstractRooms.Count;

    public AbstractRoom GetAbstractRoom(int room) => abstractRooms[room - firstRoomIndex];
}

public class AbstractRoom
{
    public string name;
    public World world;
    public int index;
    public bool shelter;
    public Room realizedRoom;
    public readonly List<AbstractPhysicalObject> entities = new();
    public readonly List<AbstractCreature> creatures = new();

    /// <summary>Adds itself to the world as its next room.</summary>
    public AbstractRoom(World world, string name, bool shelter)
    {
        this.world = world;
        this.name = name;
        this.shelter = shelter;
        index = world.firstRoomIndex + world.abstractRooms.Count;
        world.abstractRooms.Add(this);
    }

    public void AddEntity(AbstractPhysicalObject ent)
    {
        if (ent is AbstractCreature creature)
        {
            creatures.Add(creature);
        }
        else
        {
            entities.Add(ent);
        }
    }

    public void RemoveEntity(AbstractPhysicalObject ent)
    {
        entities.Remove(ent);
        if (ent is AbstractCreature creature)
        {
            creatures.Remove(creature);
        }
    }
}

public class AbstractPhysicalObject
{
    public class AbstractObjectType : ExtEnum<AbstractObjectType>
    {
        public static readonly AbstractObjectType Creature = new("Creature", true);

        public AbstractObjectType(string value, bool register = false) : base(value, register)
        {
        }
    }

    public World world;
    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public WorldCoordinate pos;
    public EntityID ID;
    public bool slatedForDeletion;

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
    {
        this.world = world;
        this.type = type;
        this.realizedObject = realizedObject;
        this.pos = pos;
        this.ID = ID;
    }

    public AbstractRoom Room => world.GetAbstractRoom(pos.room);

    /// <summary>The game's own body realizes nothing of a type it does not know; hooks may.</summary>
    public virtual void Realize() => On.AbstractPhysicalObject.CallRealize(this, _ => { });

    public void RealizeInRoom()
    {
        Realize();
        if (realizedObject is not null)
        {
            Room.realizedRoom.AddObject(realizedObject);
        }
    }

    public virtual void Destroy() => slatedForDeletion = true;
}

public class AbstractCreature : AbstractPhysicalObject
{
    public Creature realizedCreature;

    public AbstractCreature(World world, WorldCoordinate pos, EntityID ID) : base(world, AbstractObjectType.Creature, null, pos, ID)
    {
    }
}

public class RainWorld
{
    public readonly Dictionary<string, FShader> Shaders = new()
    {
        ["Basic"] = new FShader("Basic"),
        ["FlatLight"] = new FShader("FlatLight"),
        ["FireSmoke"] = new FShader("FireSmoke")
    };

    /// <summary>Runs once every mod is initialised; the game's own part does nothing here.</summary>
    public void PostModsInit() => On.RainWorld.CallPostModsInit(this, _ => { });
}

public class RainWorldGame
{
    public RainWorld rainWorld;
    private int lastID;

    public RainWorldGame(RainWorld rainWorld) => this.rainWorld = rainWorld;

    public EntityID GetNewID() => new(++lastID);
}

public static class SaveState
{
    /// <summary>
    /// Reads a string written by SaveToString; a type registered with Fisobs is parsed by its fisob,
    /// anything else comes back as a plain abstract object.
    /// </summary>
    public static AbstractPhysicalObject AbstractPhysicalObjectFromString(World world, string objString)
    {
        string[] parts = objString.Split(new[] { SaveExtensions.Separator }, StringSplitOptions.None);
        var id = EntityID.FromString(parts[0]);
        var type = AbstractPhysicalObject.AbstractObjectType.Find(parts[1]) ?? new(parts[1]);
        var pos = WorldCoordinate.FromString(parts[2]);
        if (Content.Registered.TryGetValue(type, out var fisob))
        {
            return fisob.Parse(world, new EntitySaveData(type, id, pos, parts.Length > 3 ? parts[3] : ""), null);
        }
        return new AbstractPhysicalObject(world, type, null, pos, id);
    }
}
