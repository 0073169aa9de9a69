/*
 * Tests the mini, region and game shells and their blast graphics. Each test builds a fresh room
 * with the Play helpers, places a shell through its abstract form, then drives it with room
 * updates, collisions, weapon hits or terrain impacts. Each test then checks what the blast added
 * to or removed from the room and the world. The helpers above the tests build a mini shell, hold
 * a shell still in mid-air, and check the shared signs of a blast.
 */
using DinoLib.Fire;
using FatMan;

public class ShellTests
{
    /// <summary>
    /// The lambda builds the abstract object from world, position and id, and Play.Place realizes
    /// it in the room.
    /// </summary>
    static MiniNuke Mini(Room room, Vector2 pos) => Play.Place<MiniNuke>(room, pos, (w, p, id) => new AbstractMiniNuke(w, p, id));

    /// <summary>
    /// Zero gravity keeps the shell where it was put during updates, so it only goes off through
    /// what the test does. It returns the same instance so calls can be chained.
    /// </summary>
    static T Flying<T>(T shell, Vector2 pos) where T : PhysicalObject
    {
        shell.firstChunk.pos = pos;
        shell.gravity = 0f;
        return shell;
    }

    /// <summary>
    /// Only creatures in physicalObjects[1] are checked for deafness; other layers are ignored.
    /// </summary>
    static void AssertWentOff(Room room, PhysicalObject shell, int explosions, int fires)
    {
        Assert.True(shell.slatedForDeletetion);
        Assert.Equal(explosions, Play.All<Explosion>(room).Count);
        Assert.Single(Play.All<ShockWave>(room));
        Assert.Contains(SoundID.Bomb_Explode, room.playedSounds);
        Assert.All(room.physicalObjects[1].OfType<Creature>(), c => Assert.True(c.deaf > 0));
        Assert.Equal(fires, Play.All<Fire>(room).Count);
        Assert.Single(Play.All<NukeExplosionGraphics>(room));
    }

    [Fact]
    public void ShotMiniShellTrailsSparksAndGoesOffOnContactTerrainOrWhatItsTraceMeets()
    {
        var room = Play.NewRoom();
        var far = Play.Add(room, new Vector2(1100f, 10f), a => new Creature(a));
        var shell = Flying(Mini(room, default), new Vector2(300f, 300f));
        shell.Shooting = true;
        room.Update();
        // The first update of a shot shell in open air gives 5 sparks and no blast yet.
        Assert.Equal(5, Play.All<Spark>(room).Count);
        Assert.Empty(Play.All<Explosion>(room));
        // Contact goes off even with a creature far from the shell's position.
        shell.Collide(far, 0, 0);
        AssertWentOff(room, shell, 2, 180);

        room = Play.NewRoom();
        shell = Mini(room, default);
        // The shell starts 12 units up and moves down 5 per tick, so it meets terrain within one
        // update.
        shell.firstChunk.pos = new Vector2(300f, 12f);
        shell.firstChunk.vel = new Vector2(0f, -5f);
        shell.Shooting = true;
        room.Update();
        AssertWentOff(room, shell, 2, 180);

        room = Play.NewRoom();
        // The creature is 15 units from the still shell, close enough for its trace to meet it in
        // one update.
        var met = Play.Add(room, new Vector2(315f, 300f), a => new Creature(a));
        shell = Flying(Mini(room, default), new Vector2(300f, 300f));
        shell.Shooting = true;
        room.Update();
        AssertWentOff(room, shell, 2, 180);
        // The met creature's deaf value must end at exactly 500.
        Assert.Equal(500, met.deaf);
    }

    [Fact]
    public void UnshotMiniShellGoesOffOnlyByAWeaponOrAnExplosionCreditingItsOwner()
    {
        var room = Play.NewRoom();
        var player = Play.Add(room, new Vector2(100f, 10f), a => new Player(a));
        var shell = Mini(room, new Vector2(300f, 11f));
        var neighbour = Mini(room, new Vector2(400f, 11f));
        Play.Ticks(room, 5);
        // After five idle ticks, touching the player does nothing because the shell was never
        // shot.
        shell.Collide(player, 0, 0);
        Assert.False(shell.slatedForDeletetion);
        Assert.Empty(Play.All<Explosion>(room));

        // A weapon hit records the thrower as shotBy and blows the shell up at once.
        shell.HitByWeapon(new Weapon(null) { thrownBy = player });
        Assert.Same(player, shell.shotBy);
        Assert.True(shell.slatedForDeletetion);
        // The neighbour 100 units away only goes off on the next update and is credited to the
        // same player.
        Assert.False(neighbour.slatedForDeletetion);
        room.Update();
        Assert.True(neighbour.slatedForDeletetion);
        Assert.Same(player, neighbour.shotBy);
    }

    [Fact]
    public void RegionShellKillsEveryCreatureOutsideShelters()
    {
        var room = Play.NewRoom();
        var shooter = Play.Add(room, new Vector2(100f, 10f), a => new Player(a));
        var victim = Play.Add(room, new Vector2(900f, 10f), a => new Creature(a));
        // The next two abstract rooms each hold exactly one creature: the first must be removed,
        // the second (sheltered) must survive.
        var outside = room.world.GetAbstractRoom(room.world.firstRoomIndex + 1).creatures.Single();
        var sheltered = room.world.GetAbstractRoom(room.world.firstRoomIndex + 2).creatures.Single();
        var shell = Play.Place<RegionNuke>(room, new Vector2(500f, 14f), (w, p, id) => new AbstractRegionNuke(w, p, id));
        shell.Shooting = true;
        shell.shotBy = shooter;
        shell.Collide(victim, 0, 0);

        Assert.True(victim.dead && victim.slatedForDeletetion && victim.abstractCreature.slatedForDeletion);
        Assert.Same(shooter.abstractCreature, victim.killTag);
        Assert.True(outside.slatedForDeletion);
        Assert.False(sheltered.slatedForDeletion);
        // This blast leaves 900 fires but only one Explosion.
        Assert.Equal(900, Play.All<Fire>(room).Count);
        Assert.Single(Play.All<Explosion>(room));
    }

    [Fact]
    public void FlyingRegionShellMakesAShockZoneAt40TicksAndIsRemovedWithoutBlastAfter120()
    {
        var room = Play.NewRoom();
        var stunned = Play.Add(room, new Vector2(900f, 10f), a => new Creature(a));
        var shell = Flying(Play.Place<RegionNuke>(room, default, (w, p, id) => new AbstractRegionNuke(w, p, id)), new Vector2(300f, 300f));
        shell.Shooting = true;
        // After 40 ticks there is no stun yet. The 41st update stuns the creature 600 units away,
        // and no ShockZone object is left behind.
        Play.Ticks(room, 40);
        Assert.Equal(0, stunned.stun);
        room.Update();
        Assert.True(stunned.stun > 0);
        Assert.Empty(Play.All<ShockZone>(room));
        // 79 more ticks make 120 in all and the shell still exists. The 121st update removes it
        // with no Explosion.
        Play.Ticks(room, 79);
        Assert.False(shell.slatedForDeletetion);
        room.Update();
        Assert.True(shell.slatedForDeletetion);
        Assert.Empty(Play.All<Explosion>(room));
    }

    [Fact]
    public void GameShellKillsTheRegionThenCrashesTheGameAfterItsFlash()
    {
        var room = Play.NewRoom();
        var outside = room.world.GetAbstractRoom(room.world.firstRoomIndex + 1).creatures.Single();
        var shell = Play.Place<GameNuke>(room, new Vector2(500f, 22f), (w, p, id) => new AbstractGameNuke(w, p, id));
        shell.Shooting = true;
        // A downward terrain impact sets the shell off at once: the creature in the next room is
        // removed and no Fire is spawned.
        shell.TerrainImpact(0, new RWCustom.IntVector2(0, -1), 5f, true);
        Assert.True(outside.slatedForDeletion);
        Assert.Empty(Play.All<Fire>(room));
        Play.Ticks(room, 15);
        // The 16th update after the blast throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(room.Update);
    }

    [Fact]
    public void ExplosionGraphicsFlashAndRaiseACloudOfSmokeThatCurlsIntoItsCap()
    {
        var room = Play.NewRoom();
        var graphics = new NukeExplosionGraphics(16, new Vector2(300f, 100f), 100f, 50f, 10f, 2, 2f, 3, 8, 20);
        room.AddObject(graphics);
        room.Update();
        // The first update spawns 4 smoke particles.
        Assert.Equal(4, Play.All<NukeExplosionGraphics.NukeSmokeParticle>(room).Count);
        Play.Ticks(room, 14);
        // Fade is 1.5 after 15 updates and 1.49 after 18.
        Assert.Equal(1.5f, graphics.fade, 3);
        Play.Ticks(room, 3);
        Assert.Equal(1.49f, graphics.fade, 3);
        Play.Ticks(room, 2);
        // After 20 updates all four particles have life 1. The 21st update deletes the graphics,
        // and no particle keeps life 1.
        Assert.Equal(4, Play.All<NukeExplosionGraphics.NukeSmokeParticle>(room).Count(p => p.life == 1));
        room.Update();
        Assert.True(graphics.slatedForDeletetion);
        Assert.DoesNotContain(Play.All<NukeExplosionGraphics.NukeSmokeParticle>(room), p => p.life == 1);

        room = Play.NewRoom();
        var camera = new RoomCamera(room.game, room);
        var puff = new NukeExplosionGraphics.NukeSmokeParticle(new Vector2(300f, 100f), Vector2.up * 2f, new Vector2(400f, 200f), Color.yellow, Color.red, Color.grey, 3, 8, 10f);
        room.AddObject(puff);
        camera.DrawUpdate(0f);
        var sprite = Assert.Single(camera.spriteLeasers).sprites[0];
        // For ticks 1–3 the sprite sits in Midground with horizontal velocity under 0.1. For ticks
        // 4–8 it is in Foreground with vel.x at least 0.1.
        for (int tick = 1; tick <= 8; tick++)
        {
            room.Update();
            camera.DrawUpdate(1f);
            Assert.Same(camera.ReturnFContainer(tick <= 3 ? "Midground" : "Foreground"), sprite.container);
            Assert.Equal(tick <= 3, puff.vel.x < 0.1f);
        }
        // The 9th update deletes the particle, and the next draw detaches its sprite from any
        // container.
        room.Update();
        camera.DrawUpdate(1f);
        Assert.True(puff.slatedForDeletetion);
        Assert.Null(sprite.container);
    }
}
