// The start: does the game's part on the stand-ins. It loads the plug-in, builds a region, has a
// player (or a scavenger) load and fire the launcher, and prints what happened.
using FatMan;
using Launcher = FatMan.FatMan;

var kind = args.Length > 0 ? args[0] : "";
var nukeType = kind switch
{
    "mini" => AbstractFatMan.NukeType.Mini,
    "region" => AbstractFatMan.NukeType.Region,
    "game" => AbstractFatMan.NukeType.Game,
    _ => AbstractFatMan.NukeType.None
};
if (nukeType is AbstractFatMan.NukeType.None)
{
    Console.WriteLine("usage: dotnet run --project example -- <mini|region|game> [scav] [distance]");
    return 2;
}
bool scav = args.Contains("scav");
float distance = args.Skip(1).Where(a => a != "scav").Select(float.Parse).DefaultIfEmpty(30f).First();

// The game loads the plug-in, then initialises the mods.
new FatManMain().OnEnable();
var rainWorld = new RainWorld();
rainWorld.PostModsInit();

// A region of three rooms, the last a shelter, each with a creature; the first is played.
var game = new RainWorldGame(rainWorld);
var world = new World(game, 1);
var rooms = new[] { new AbstractRoom(world, "SU_A01", false), new AbstractRoom(world, "SU_B02", false), new AbstractRoom(world, "SU_S01", true) };
var creatures = rooms.Select(r => { var c = new AbstractCreature(world, new WorldCoordinate(r.index, 40, 0), game.GetNewID()); r.AddEntity(c); return c; }).ToList();
var room = new Room(game, world, rooms[0]);
var camera = new RoomCamera(game, room);

Creature Realize(Creature creature, float x)
{
    creature.mainBodyChunk.pos = new Vector2(x, 10f);
    room.AddObject(creature);
    return creature;
}
Realize(new Creature(creatures[0]), 800f);
var holderAbstract = new AbstractCreature(world, room.GetWorldCoordinate(new Vector2(200f, 10f)), game.GetNewID());
rooms[0].AddEntity(holderAbstract);
creatures.Add(holderAbstract);
var holder = Realize(scav ? new Scavenger(holderAbstract) : new Player(holderAbstract), 200f);

var launcherAbstract = new AbstractFatMan(world, holderAbstract.pos, game.GetNewID());
rooms[0].AddEntity(launcherAbstract);
launcherAbstract.RealizeInRoom();
var launcher = (Launcher)launcherAbstract.realizedObject;
holder.Grab(launcher, 0);
room.Update();

if (holder is Player player)
{
    // The chosen shell lies on the floor ahead of the player, who presses pickup once.
    AbstractPhysicalObject shell = nukeType switch
    {
        AbstractFatMan.NukeType.Mini => new AbstractMiniNuke(world, holderAbstract.pos, game.GetNewID()),
        AbstractFatMan.NukeType.Region => new AbstractRegionNuke(world, holderAbstract.pos, game.GetNewID()),
        _ => new AbstractGameNuke(world, holderAbstract.pos, game.GetNewID())
    };
    rooms[0].AddEntity(shell);
    shell.RealizeInRoom();
    shell.realizedObject.firstChunk.pos = player.mainBodyChunk.pos + new Vector2(distance, 1f);
    Console.WriteLine($"A {kind} shell lies {distance} from the player.");
    player.controls.pckp = true;
    room.Update();
    player.controls.pckp = false;
    room.Update();
}
else
{
    // The mod gives scavengers no way to load, so this one comes with its launcher loaded.
    launcher.Abstr.loadedNuke = nukeType;
}
Console.WriteLine($"Loaded: {launcher.Abstr.loadedNuke}");
if (launcher.Abstr.loadedNuke is not AbstractFatMan.NukeType.None)
{
    var saved = launcherAbstract.ToString();
    var parsed = (AbstractFatMan)SaveState.AbstractPhysicalObjectFromString(world, saved);
    Console.WriteLine($"Launcher saves as \"{saved}\" and parses back loaded with {parsed.loadedNuke}");
}

// Fire: the player throws; the scavenger's throw goes through the plug-in's hook.
if (holder is Player thrower)
{
    thrower.controls.thrw = true;
}
else
{
    ((Scavenger)holder).Throw(Vector2.right);
}
try
{
    PhysicalObject shot = null;
    int ticksAfterBlast = 0;
    for (int tick = 0; tick < 200 && ticksAfterBlast < 20; tick++)
    {
        room.Update();
        camera.DrawUpdate(1f);
        if (holder is Player p)
        {
            p.controls.thrw = false;
        }
        if (shot is null && room.updateList.FirstOrDefault(o => o is MiniNuke { Shooting: true } or RegionNuke { Shooting: true } or GameNuke { Shooting: true }) is PhysicalObject found)
        {
            shot = found;
            Console.WriteLine($"Shot: {shot.GetType().Name} at {shot.firstChunk.pos} moving {shot.firstChunk.vel}, launcher now {launcher.Abstr.loadedNuke}");
        }
        if (ticksAfterBlast > 0)
        {
            ticksAfterBlast++;
        }
        else if (room.updateList.OfType<Explosion>().Any())
        {
            ticksAfterBlast = 1;
            Console.WriteLine($"Blast: {room.updateList.OfType<Explosion>().Count()} explosions, {room.updateList.OfType<DinoLib.Fire.Fire>().Count()} fires");
        }
    }
    if (shot is null)
    {
        Console.WriteLine("Nothing was loaded, so throwing did nothing.");
    }
}
catch (InvalidOperationException crash)
{
    Console.WriteLine($"The game crashed: {crash.Message}");
    return 1;
}
finally
{
    foreach (var r in rooms)
    {
        var inRoom = creatures.Where(c => c.pos.room == r.index).ToList();
        Console.WriteLine($"{r.name}{(r.shelter ? " (shelter)" : "")}: {inRoom.Count} creatures, {inRoom.Count(c => c.realizedCreature?.deaf > 0)} deafened, {inRoom.Count(c => c.slatedForDeletion)} dead and removed");
    }
}
return 0;
