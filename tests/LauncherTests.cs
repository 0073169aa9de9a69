/*
 * Plays the launcher through room updates. A player holding it loads and unloads shells with
 * pickup and fires with throw, and a scavenger fires a loaded one through its own throw. Realizing
 * a plain abstract object of each registered type is expected to give the matching subclass.
 * Helpers build a room with a player already holding the launcher, rest shells on the floor, and
 * press an input for one update and release it for the next.
 */
using FatMan;
using Launcher = FatMan.FatMan;

public class LauncherTests
{
    /// <summary>
    /// The launcher is placed at the player's body so it is within grabbing reach, then held in
    /// hand 0.
    /// </summary>
    static (Room room, Player player, Launcher launcher) PlayerWithLauncher()
    {
        var room = Play.NewRoom();
        var player = Play.Add(room, new Vector2(100f, 10f), a => new Player(a));
        var launcher = Play.Launcher(room, player.mainBodyChunk.pos);
        player.Grab(launcher, 0);
        return (room, player, launcher);
    }

    static T Shell<T>(Room room, float x, Func<World, WorldCoordinate, EntityID, AbstractPhysicalObject> make) where T : PhysicalObject
    {
        var shell = Play.Place<T>(room, new Vector2(x, 10f), make);
        // Setting y to the chunk's radius puts its centre one radius above y 0, so its lower edge
        // just touches y 0.
        shell.firstChunk.pos = new Vector2(x, shell.firstChunk.rad);
        return shell;
    }

    /// <summary>
    /// Holding for one update and releasing for the next gives exactly one press and its release,
    /// which once-per-press logic needs before it reacts again.
    /// </summary>
    static void Press(Room room, Player player, Player.InputPackage controls)
    {
        player.controls = controls;
        room.Update();
        player.controls = default;
        room.Update();
    }

    [Fact]
    public void PickupLoadsOneShellInReachOncePerPressAndUnloadsAFreshOne()
    {
        var (room, player, launcher) = PlayerWithLauncher();
        // At x 200 the shell is 100 from the player at x 100, expected to be out of reach, so the
        // press loads nothing.
        var far = Shell<GameNuke>(room, 200f, (w, p, id) => new AbstractGameNuke(w, p, id));
        Press(room, player, new Player.InputPackage { pckp = true });
        Assert.Equal(AbstractFatMan.NukeType.None, launcher.Abstr.loadedNuke);

        // The mini shell is 20 away and the region shell 40 away, so both are nearer than the one
        // that failed.
        var mini = Shell<MiniNuke>(room, 120f, (w, p, id) => new AbstractMiniNuke(w, p, id));
        var region = Shell<RegionNuke>(room, 140f, (w, p, id) => new AbstractRegionNuke(w, p, id));
        // Pickup is held for three updates with no release, so only one shell may load: the nearer
        // mini. Only that shell is expected to be slated for deletion.
        player.controls.pckp = true;
        Play.Ticks(room, 3);
        Assert.Equal(AbstractFatMan.NukeType.Mini, launcher.Abstr.loadedNuke);
        Assert.True(mini.slatedForDeletetion);
        Assert.False(region.slatedForDeletetion || far.slatedForDeletetion);

        // A release comes first, so the next press counts as new and unloads the shell instead of
        // loading another.
        player.controls = default;
        room.Update();
        // The unloaded mini is expected back as the room's only MiniNuke, so the one consumed when
        // loading is no longer in the update list.
        Press(room, player, new Player.InputPackage { pckp = true });
        Assert.Equal(AbstractFatMan.NukeType.None, launcher.Abstr.loadedNuke);
        Assert.Single(Play.All<MiniNuke>(room));
    }

    [Fact]
    public void ThrowFiresTheLoadedShellAlongFacingAfterFourTicksOfRecoil()
    {
        var (room, player, launcher) = PlayerWithLauncher();
        // With nothing loaded, throw is expected not to start firing.
        Press(room, player, new Player.InputPackage { thrw = true });
        Assert.False(launcher.firing);

        launcher.Abstr.loadedNuke = AbstractFatMan.NukeType.Mini;
        // Holding x -1 with throw is expected to turn the launcher to face -1 before it fires.
        Press(room, player, new Player.InputPackage { thrw = true, x = -1 });
        Assert.Equal(-1, launcher.facingDir);
        // Press gives two updates and Ticks two more, so after four updates no shell exists yet.
        // Sparks and a push on the player towards +x, against the facing, are already expected.
        Play.Ticks(room, 2);
        Assert.Empty(Play.All<MiniNuke>(room));
        Assert.NotEmpty(Play.All<Spark>(room));
        Assert.True(player.mainBodyChunk.vel.x > 0f);

        // bombPos is read before the firing update. The shell's lastPos.x is expected 20 past it
        // along facing -1, and its speed along x is expected between -60 and -59.
        var from = launcher.bombPos;
        room.Update();
        var shell = Assert.Single(Play.All<MiniNuke>(room));
        Assert.True(shell.Shooting);
        Assert.Same(player, shell.shotBy);
        Assert.Equal(-1, shell.facingDir);
        Assert.Equal(from.x - 20f, shell.firstChunk.lastPos.x, 3);
        Assert.InRange(shell.firstChunk.vel.x, -60f, -59f);
        Assert.Equal(AbstractFatMan.NukeType.None, launcher.Abstr.loadedNuke);
        Assert.False(launcher.firing);
    }

    [Fact]
    public void ScavengerThrowFiresALoadedLauncherAndOtherwiseThrowsAsTheGameDoes()
    {
        var room = Play.NewRoom();
        // HeadLookDir set to left gives the scavenger a facing that matches the left throw
        // direction.
        var scav = Play.Add(room, new Vector2(300f, 10f), a => new Scavenger(a) { HeadLookDir = Vector2.left });
        var launcher = Play.Launcher(room, scav.mainBodyChunk.pos);
        scav.Grab(launcher, 0);
        launcher.Abstr.loadedNuke = AbstractFatMan.NukeType.Game;
        // With a shell loaded, Throw is expected to fire instead of letting go. The launcher stays
        // in hand 0, and four updates later a GameNuke shot by the scavenger moves left.
        scav.Throw(Vector2.left);
        Assert.Same(launcher, scav.grasps[0].grabbed);
        Play.Ticks(room, 4);
        var shell = Assert.Single(Play.All<GameNuke>(room));
        Assert.Same(scav, shell.shotBy);
        Assert.True(shell.firstChunk.vel.x < 0f);

        // With the shell spent, Throw falls through to the game's own throw: the grasp empties,
        // nothing holds the launcher, and it flies left.
        scav.Throw(Vector2.left);
        Assert.Null(scav.grasps[0]);
        Assert.Empty(launcher.grabbedBy);
        Assert.True(launcher.firstChunk.vel.x < 0f);
    }

    [Fact]
    public void RealizingAPlainObjectOfEachTypeGivesItsSubclassAtTheSamePlace()
    {
        var room = Play.NewRoom();
        // Each registered type is paired with the class its realized object must have.
        var kinds = new Dictionary<AbstractPhysicalObject.AbstractObjectType, Type>
        {
            [FatManFisob.FatManType] = typeof(Launcher),
            [MiniNukeFisob.NukeType] = typeof(MiniNuke),
            [RegionNukeFisob.NukeType] = typeof(RegionNuke),
            [GameNukeFisob.NukeType] = typeof(GameNuke)
        };
        foreach (var (type, realized) in kinds)
        {
            // A plain AbstractPhysicalObject is added at tile (4, 2) of the played room. Realizing
            // it is expected to swap it in the room's entities for a subclass instance with the
            // same ID and position.
            var plain = new AbstractPhysicalObject(room.world, type, null, new WorldCoordinate(room.abstractRoom.index, 4, 2), room.game.GetNewID());
            room.abstractRoom.AddEntity(plain);
            plain.RealizeInRoom();
            // Matching by ID number must find exactly one entity, so the plain object has left the
            // list and the replacement joined it.
            var made = Assert.Single(room.abstractRoom.entities, e => e.ID.number == plain.ID.number);
            Assert.NotSame(plain, made);
            Assert.Equal(plain.pos, made.pos);
            Assert.IsType(realized, made.realizedObject);
        }
        // A launcher made this way is expected to start with no shell loaded.
        Assert.Equal(AbstractFatMan.NukeType.None, room.abstractRoom.entities.OfType<AbstractFatMan>().Single().loadedNuke);

        var proper = Play.Place<MiniNuke>(room, new Vector2(50f, 50f), (w, p, id) => new AbstractMiniNuke(w, p, id));
        // Five entities are expected: four replacements from the loop plus the mini just placed.
        // This count shows that no plain object stayed behind.
        Assert.Equal(5, room.abstractRoom.entities.Count);
        // An object made as its own subclass is expected to be realized directly, without a
        // replacement abstract object.
        Assert.Same(proper, proper.Abstr.realizedObject);
    }
}
