/*
 * The carried launcher, which holds at most one shell, recorded in its abstract's loadedNuke. Each
 * Update reads the holder's input: a fresh pickup press either loads a shell lying within 45 units
 * (destroying it) or unloads the current one as a new object, and throw starts firing. A scavenger
 * reaches the same firing state through the mod's throw hook. While firing, spaceDownTube climbs
 * 0.33 per tick, the holder is pushed back and sparks fly; once it passes 1 the matching shell is
 * spawned at bombPos moving forward at 60 and the launcher empties.
 */
namespace FatMan;

public class FatMan : PlayerCarryableItem, IDrawable
{
    public AbstractFatMan Abstr { get; }
    /// <summary>
    /// Horizontal facing; positive means right. It mirrors both sprites and sets the direction of
    /// recoil, sparks and the launched shell.
    /// </summary>
    public int facingDir = 1;

    public Vector2 rocketPos = new();
    /// <summary>
    /// Where the loaded shell is drawn, recomputed at the end of every Update; lastBombPos is the
    /// previous tick's value for interpolation.
    /// </summary>
    public Vector2 bombPos;
    public Vector2 lastBombPos;
    /// <summary>
    /// Firing progress: 0 when idle, rising 0.33 per firing tick, and the shell is launched once it
    /// exceeds 1.
    /// </summary>
    public float spaceDownTube;
    public float lastSpaceDownTube;

    /// <summary>
    /// Set by a player's throw in Update or by the scavenger throw hook; cleared once the shell is
    /// launched.
    /// </summary>
    public bool firing;

    /// <summary>
    /// One 10-mass chunk with no connections; loudness 4 makes the item noisy when it moves.
    /// </summary>
    public FatMan(AbstractFatMan abstr, Vector2 pos, Vector2 vel) : base(abstr)
    {
        Abstr = abstr;

        bodyChunks = new BodyChunk[1];
        bodyChunks[0] = new BodyChunk(this, 0, new Vector2(0.0f, 0.0f), 10f, 0.5f);
        bodyChunkConnections = new PhysicalObject.BodyChunkConnection[0];
        airFriction = 0.999f;
        gravity = 0.9f;
        bounce = 0.0f;
        surfaceFriction = 0.4f;
        collisionLayer = 1;
        waterFriction = 0.98f;
        buoyancy = 0.4f;
        firstChunk.loudness = 4f;
        
        // Seeds bombPos and lastBombPos so the first draw has a value; the last lines of Update
        // overwrite both every tick.
        bombPos = firstChunk.pos + new Vector2(facingDir * Mathf.Lerp(-200, 100, spaceDownTube), 8);
        lastBombPos = bombPos;
        
        firstChunk.pos = pos;
        firstChunk.vel = vel;
    }

    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
    }

    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        // Sprite 0 is the tube, sprite 1 the loaded shell; DrawSprites swaps sprite 1's element to
        // match the loaded type.
        sLeaser.sprites = new FSprite[2];
        sLeaser.sprites[1] = new FSprite("FatManMiniNuke", true)
        {
            scale = 2,
            anchorY = 0,
            anchorX = 0
        };
        sLeaser.sprites[0] = new FSprite("FatMan", true)
        {
            scale = 2,
            anchorX = 0.75f,
            anchorY = 0.25f
        };
        AddToContainer(sLeaser, rCam, null);
    }
    
    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        newContatiner ??= rCam.ReturnFContainer("Items");
        
        // Sprites are added from last to first, so the shell goes in before the tube and the tube
        // is drawn over it.
        for (int i = sLeaser.sprites.Length - 1; i >= 0; i--)
        {
            sLeaser.sprites[i].RemoveFromContainer();
            newContatiner.AddChild(sLeaser.sprites[i]);
        }
    }
    
    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        sLeaser.sprites[0].x = Mathf.Lerp(firstChunk.lastPos.x, firstChunk.pos.x, timeStacker) - camPos.x;
        sLeaser.sprites[0].y = Mathf.Lerp(firstChunk.lastPos.y, firstChunk.pos.y, timeStacker) - camPos.y;

        // The shell sprite is hidden when empty; otherwise its element is "FatMan" + enum name +
        // "Nuke", e.g. Region gives "FatManRegionNuke", the same element RegionNuke draws with.
        if (Abstr.loadedNuke is AbstractFatMan.NukeType.None)
        {
            sLeaser.sprites[1].isVisible = false;
        }
        else
        {
            sLeaser.sprites[1].isVisible = true;
            sLeaser.sprites[1].element =
                Futile.atlasManager.GetElementWithName("FatMan" + Abstr.loadedNuke.ToString() + "Nuke");
        }
        
        sLeaser.sprites[1].x = Mathf.Lerp(lastBombPos.x, bombPos.x, timeStacker) - camPos.x;
        sLeaser.sprites[1].y = Mathf.Lerp(lastBombPos.y, bombPos.y, timeStacker) - camPos.y;

        // Scale 2 or -2 mirrors both sprites; any facingDir that is not positive draws facing
        // left.
        if (facingDir > 0)
        {
            sLeaser.sprites[0].scaleX = 2;
            sLeaser.sprites[1].scaleX = 2;

        }
        else
        {
            sLeaser.sprites[0].scaleX = -2;
            sLeaser.sprites[1].scaleX = -2;
        }
        
        // Sprites are released once the item is deleted or has left the camera's room.
        if (slatedForDeletetion || room != rCam.room)
        {
            sLeaser.CleanSpritesAndRemove();
        }
    }

    public override void Update(bool eu)
    {
        base.Update(eu);

        // Saved before the update so lastBombPos below can be interpolated from the previous tick.
        lastSpaceDownTube = spaceDownTube;
        if (firing)
        {
            // Four firing ticks launch the shell: 0.33, 0.66, 0.99, then 1.32 passes 1.
            spaceDownTube += 0.33f;
            // Recoil of 8 per tick against the facing direction goes to the holder's first chunk,
            // or to the launcher itself when nobody holds it.
            if (grabbedBy.Count > 0)
            {
                grabbedBy[0].grabber.firstChunk.vel -= Vector2.right * facingDir * 8;
            }
            else
            {
                firstChunk.vel -= Vector2.right * facingDir * 8;

            }

            for (int i = 0; i < 5; i++)
            {
                
                room.AddObject(new Spark(bombPos, Vector2.left * facingDir * 8f + Vector2.up * (3f + Random.value), Color.yellow, null, 40, 80));
            }
            // The shell is placed 20 units ahead of bombPos and raised by its own radius, then
            // given 60 forward plus a lift of a third of the launcher's vertical speed plus 1; a
            // launcher falling at -6 gives -1 upward. Shooting makes the shell start its own
            // flight logic, and shotBy is the holder, or null.
            if (spaceDownTube > 1)
            {
                switch (Abstr.loadedNuke)
                {
                    case AbstractFatMan.NukeType.None:
                        Debug.Log("how");
                        break;
                    case AbstractFatMan.NukeType.Mini:
                        var abstractMini = new AbstractMiniNuke(room.world, room.GetWorldCoordinate(bombPos), room.game.GetNewID());
                        room.abstractRoom.AddEntity(abstractMini);
                        abstractMini.RealizeInRoom();
                        MiniNuke mini = abstractMini.realizedObject as MiniNuke;
                        mini.firstChunk.pos = bombPos + Vector2.right * facingDir * 20 + Vector2.up * mini.firstChunk.rad;
                        mini.firstChunk.vel = Vector2.right * facingDir * 60 + (firstChunk.vel.y / 3 + 1) * Vector2.up;
                        mini.Shooting = true;
                        mini.gravity = 0.9f;
                        mini.facingDir = facingDir;
                        mini.shotBy = grabbedBy.Count > 0 ? grabbedBy[0].grabber : null;
                        break;
                    case AbstractFatMan.NukeType.Region:
                        
                        var abstractRegion = new AbstractRegionNuke(room.world, room.GetWorldCoordinate(bombPos), room.game.GetNewID());
                        room.abstractRoom.AddEntity(abstractRegion);
                        abstractRegion.RealizeInRoom();
                        RegionNuke region = abstractRegion.realizedObject as RegionNuke;
                        region.firstChunk.pos = bombPos + Vector2.right * facingDir * 20 + Vector2.up * region.firstChunk.rad;
                        region.firstChunk.vel = Vector2.right * facingDir * 60 + (firstChunk.vel.y / 3 + 1) * Vector2.up;
                        region.Shooting = true;
                        region.gravity = 0.9f;
                        region.facingDir = facingDir;
                        region.shotBy = grabbedBy.Count > 0 ? grabbedBy[0].grabber : null;
                        break;
                    case AbstractFatMan.NukeType.Game:
                        var abstractGame = new AbstractGameNuke(room.world, room.GetWorldCoordinate(bombPos), room.game.GetNewID());
                        room.abstractRoom.AddEntity(abstractGame);
                        abstractGame.RealizeInRoom();
                        GameNuke game = abstractGame.realizedObject as GameNuke;
                        game.firstChunk.pos = bombPos + Vector2.right * facingDir * 20 + Vector2.up * game.firstChunk.rad;
                        game.firstChunk.vel = Vector2.right * facingDir * 60 + (firstChunk.vel.y / 3 + 1) * Vector2.up;
                        game.Shooting = true;
                        game.gravity = 0.9f;
                        game.facingDir = facingDir;
                        game.shotBy = grabbedBy.Count > 0 ? grabbedBy[0].grabber : null;
                        break;
                }
                
                // Clearing all three values returns the launcher to idle and empty, so the next
                // throw does nothing until a new shell is loaded.
                firing = false;
                Abstr.loadedNuke = AbstractFatMan.NukeType.None;
                spaceDownTube = 0;
            }
            
        }
        else
        {
            // Outside firing the progress is pinned at 0, which keeps the shell sprite at the back
            // of the tube.
            spaceDownTube = 0f;
        }
        Debug.Log(facingDir);

        if (grabbedBy.Count > 0)
        {
            
            var player = grabbedBy[0].grabber as Player;
            if (player is not null)
            {
                Player.InputPackage input = player.input[0];
                // A zero horizontal input leaves the last facing as it was.
                if (input.x is not 0)
                {
                    facingDir = input.x;
                }

                // input[1] is the previous tick's input, so this acts only on the tick the pickup
                // button goes down, not while it is held.
                if (input.pckp && !player.input[1].pckp)
                {
                    switch (Abstr.loadedNuke)
                    {
                        case AbstractFatMan.NukeType.None:
                        {
                            // Scans the objects in the room for an undeleted shell within 45 of
                            // the player, until one is loaded.
                            for (int i = 0; i < room.physicalObjects.Length; i++)
                            {
                                for (int j = 0; j < room.physicalObjects[i].Count; j++)
                                {
                                    // Testing loadedNuke here makes the first shell in range the
                                    // only one loaded; later objects in the scan are skipped.
                                    if (!room.physicalObjects[i][j].slatedForDeletetion && Abstr.loadedNuke == AbstractFatMan.NukeType.None)
                                    {
                                        if (room.physicalObjects[i][j] is MiniNuke mini)
                                        {
                                            float dist = Vector2.Distance(player.mainBodyChunk.pos, room.physicalObjects[i][j].firstChunk.pos);
                                            // Distance is measured from the player's main body
                                            // chunk, so a shell within 45 units of the player
                                            // loads.
                                            if (dist <= 45)
                                            {
                                                Abstr.loadedNuke = AbstractFatMan.NukeType.Mini;
                                                room.PlaySound(SoundID.Gate_Clamp_Lock, player.mainBodyChunk, false, 0.5f, 2.5f);

                                                mini.Destroy();
                                            }
                                        }
                                        if (room.physicalObjects[i][j] is RegionNuke region)
                                        {
                                            float dist = Vector2.Distance(player.mainBodyChunk.pos, room.physicalObjects[i][j].firstChunk.pos);
                                            if (dist <= 45)
                                            {
                                                Abstr.loadedNuke = AbstractFatMan.NukeType.Region;
                                                room.PlaySound(SoundID.Gate_Clamp_Lock, player.mainBodyChunk, false, 0.5f, 2.5f);

                                                region.Destroy();
                                            }
                                        }
                                        if (room.physicalObjects[i][j] is GameNuke game)
                                        {
                                            float dist = Vector2.Distance(player.mainBodyChunk.pos, room.physicalObjects[i][j].firstChunk.pos);
                                            if (dist <= 45)
                                            {
                                                Abstr.loadedNuke = AbstractFatMan.NukeType.Game;
                                                room.PlaySound(SoundID.Gate_Clamp_Lock, player.mainBodyChunk, false, 0.5f, 2.5f);

                                                game.Destroy();
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                        }
                        // Unloading spawns a fresh shell of the loaded type at the launcher's
                        // position and leaves the launcher empty.
                        case AbstractFatMan.NukeType.Mini:
                        {
                            var nuke = new AbstractMiniNuke(room.world, room.GetWorldCoordinate(firstChunk.pos), room.game.GetNewID());
                            room.abstractRoom.entities.Add(nuke);
                            nuke.RealizeInRoom();
                            room.PlaySound(SoundID.Gate_Clamp_Lock, player.mainBodyChunk, false, 0.5f, 2.5f);
                            Abstr.loadedNuke = AbstractFatMan.NukeType.None;
                            break;
                        }
                        case AbstractFatMan.NukeType.Region:
                        {
                            var nuke = new AbstractRegionNuke(room.world, room.GetWorldCoordinate(firstChunk.pos), room.game.GetNewID());
                            room.abstractRoom.entities.Add(nuke);
                            nuke.RealizeInRoom();
                            room.PlaySound(SoundID.Gate_Clamp_Lock, player.mainBodyChunk, false, 0.5f, 2.5f);
                            Abstr.loadedNuke = AbstractFatMan.NukeType.None;
                            break;
                        }
                        case AbstractFatMan.NukeType.Game:
                        {
                            var nuke = new AbstractGameNuke(room.world, room.GetWorldCoordinate(firstChunk.pos), room.game.GetNewID());
                            room.abstractRoom.entities.Add(nuke);
                            nuke.RealizeInRoom();
                            room.PlaySound(SoundID.Gate_Clamp_Lock, player.mainBodyChunk, false, 0.5f, 2.5f);
                            Abstr.loadedNuke = AbstractFatMan.NukeType.None;
                            break;
                        }
                    }
                    
                }

                // Only a loaded launcher that is not already firing starts a shot; the counting
                // happens in the firing block on later ticks.
                if (input.thrw && Abstr.loadedNuke is not AbstractFatMan.NukeType.None && !firing)
                {
                    firing = true;
                    room.PlaySound(SoundID.Slugcat_Throw_Creature, firstChunk, false, 2f, 0.7f);
                }
            }
            else
            {
                var scavenger = grabbedBy[0].grabber as Scavenger;
                if (scavenger is not null)
                {
                    // A scavenger faces where its head looks; a look direction with x of 0 or less
                    // counts as left.
                    facingDir = scavenger.HeadLookDir.x > 0 ? 1 : -1;
                }
            }
        }

        // The shell slides from 100 units behind the chunk toward the chunk as firing progresses,
        // 8 up; facing right at spaceDownTube 0.66 it sits 34 units behind.
        lastBombPos = firstChunk.lastPos + new Vector2(facingDir * Mathf.Lerp(-100, 0, lastSpaceDownTube), 8);
        bombPos = firstChunk.pos + new Vector2(facingDir * Mathf.Lerp(-100, 0, spaceDownTube), 8);
    }
}
