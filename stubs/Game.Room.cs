// Stand-in for the host game (part 3 of 3): the realized room and its update pass, the projectile
// trace, explosions, cosmetic sprites (shock waves, sparks) and the camera's draw pass.
using System;
using System.Collections.Generic;
using RWCustom;
using UnityEngine;

/// <summary>A realized room; tiles are 20 pixels square and its edges are solid.</summary>
public class Room
{
    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    public float PixelWidth, PixelHeight;
    public readonly List<UpdatableAndDeletable> updateList = new();
    /// <summary>Physical objects by collision layer.</summary>
    public readonly List<PhysicalObject>[] physicalObjects = { new(), new(), new() };
    public readonly List<IDrawable> drawableObjects = new();
    public readonly List<SoundID> playedSounds = new();
    private bool evenUpdate;

    public Room(RainWorldGame game, World world, AbstractRoom abstractRoom, int tilesWide = 60, int tilesHigh = 30)
    {
        this.game = game;
        this.world = world;
        this.abstractRoom = abstractRoom;
        abstractRoom.realizedRoom = this;
        // The game reads a room's size and tiles from its level file; here they come from the two
        // arguments, so the default 60 by 30 tiles gives 1200 by 600 pixels.
        PixelWidth = tilesWide * 20f;
        PixelHeight = tilesHigh * 20f;
    }

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
        if (obj is PhysicalObject physicalObject)
        {
            physicalObjects[physicalObject.collisionLayer].Add(physicalObject);
        }
        if (obj is IDrawable drawable)
        {
            drawableObjects.Add(drawable);
        }
    }

    /// <summary>
    /// Updates each live object once, those added during the pass included, then drops the
    /// deleted objects and abstract entities.
    /// </summary>
    public void Update()
    {
        evenUpdate = !evenUpdate;
        // No object-to-object collision runs in this pass, so nothing here calls Collide, unlike
        // the game's room update.
        for (int i = 0; i < updateList.Count; i++)
        {
            if (!updateList[i].slatedForDeletetion)
            {
                updateList[i].Update(evenUpdate);
            }
        }
        updateList.RemoveAll(obj => obj.slatedForDeletetion);
        foreach (var layer in physicalObjects)
        {
            layer.RemoveAll(obj => obj.slatedForDeletetion);
        }
        drawableObjects.RemoveAll(obj => obj is UpdatableAndDeletable { slatedForDeletetion: true });
        abstractRoom.entities.RemoveAll(ent => ent.slatedForDeletion);
        abstractRoom.creatures.RemoveAll(ent => ent.slatedForDeletion);
    }

    /// <summary>
    /// Ignores loop and uses the chunk's position once; the game's chunk sound follows the chunk
    /// and can loop.
    /// </summary>
    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch) => PlaySound(soundId, chunk.pos, vol, pitch);

    /// <summary>
    /// Only records and logs the sound, where the game plays it through the camera's microphone.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos, float vol, float pitch)
    {
        playedSounds.Add(soundId);
        Debug.Log($"sound {soundId} at {pos}");
    }

    public WorldCoordinate GetWorldCoordinate(Vector2 pos) =>
        new(abstractRoom.index, (int)Math.Floor(pos.x / 20f), (int)Math.Floor(pos.y / 20f));

    public Vector2 MiddleOfTile(IntVector2 pos) => new(pos.x * 20f + 10f, pos.y * 20f + 10f);
}

public static class SharedPhysics
{
    public interface IProjectileTracer
    {
        bool HitThisObject(PhysicalObject obj);
        bool HitThisChunk(BodyChunk chunk);
    }

    public struct CollisionResult
    {
        public PhysicalObject obj;
        public BodyChunk chunk;
        public Vector2 collisionPoint;
        public bool hitSomething;
    }

    /// <summary>
    /// Finds the first chunk of another live object in the layer whose circle, widened by rad, the
    /// path from lastPos to pos crosses; only then asks the tracer whether it hits, and if so ends
    /// pos there.
    /// </summary>
    public static CollisionResult TraceProjectileAgainstBodyChunks(IProjectileTracer projTracer, Room room, Vector2 lastPos, ref Vector2 pos, float rad, int collisionLayer, PhysicalObject exemptObject, bool hitAppendages)
    {
        // hitAppendages is ignored here; the game also traces creatures' appendages when it is
        // set.
        Vector2 path = pos - lastPos;
        float length2 = Vector2.Dot(path, path);
        BodyChunk first = null;
        float firstT = float.MaxValue;
        foreach (var obj in room.physicalObjects[collisionLayer])
        {
            if (obj == exemptObject || obj.slatedForDeletetion)
            {
                continue;
            }
            foreach (var chunk in obj.bodyChunks)
            {
                float t = length2 > 0f ? Mathf.Clamp01(Vector2.Dot(chunk.pos - lastPos, path) / length2) : 0f;
                if (t < firstT && Vector2.Distance(lastPos + path * t, chunk.pos) <= chunk.rad + rad)
                {
                    first = chunk;
                    firstT = t;
                }
            }
        }
        if (first is null || (projTracer is not null && !(projTracer.HitThisObject(first.owner) && projTracer.HitThisChunk(first))))
        {
            return default;
        }
        pos = lastPos + path * firstT;
        return new CollisionResult { obj = first.owner, chunk = first, collisionPoint = pos, hitSomething = true };
    }
}

public class Explosion : UpdatableAndDeletable
{
    public PhysicalObject sourceObject;
    public Vector2 pos;
    public int lifeTime, frame;
    public float rad, force, damage, stun, deafen, killTagHolderDmgFactor, minStun, backgroundNoise;
    public Creature killTagHolder;

    public Explosion(Room room, PhysicalObject sourceObject, Vector2 pos, int lifeTime, float rad, float force, float damage, float stun, float deafen, Creature killTagHolder, float killTagHolderDmgFactor, float minStun, float backgroundNoise)
    {
        this.room = room;
        this.sourceObject = sourceObject;
        this.pos = pos;
        this.lifeTime = lifeTime;
        this.rad = rad;
        this.force = force;
        this.damage = damage;
        this.stun = stun;
        this.deafen = deafen;
        this.killTagHolder = killTagHolder;
        this.killTagHolderDmgFactor = killTagHolderDmgFactor;
        this.minStun = minStun;
        this.backgroundNoise = backgroundNoise;
    }

    /// <summary>Its first update hits each live object but its source with a chunk in reach.</summary>
    public override void Update(bool eu)
    {
        // Only calls HitByExplosion; force, damage, stun and deafen are kept but not applied,
        // whereas the game's explosion pushes chunks and hurts and stuns creatures itself.
        if (frame++ == 0)
        {
            foreach (var layer in room.physicalObjects)
            {
                for (int i = 0; i < layer.Count; i++)
                {
                    var obj = layer[i];
                    if (obj == sourceObject || obj.slatedForDeletetion)
                    {
                        continue;
                    }
                    for (int c = 0; c < obj.bodyChunks.Length; c++)
                    {
                        float dist = Vector2.Distance(obj.bodyChunks[c].pos, pos);
                        if (dist <= rad)
                        {
                            obj.HitByExplosion(1f - dist / rad, this, c);
                            break;
                        }
                    }
                }
            }
        }
        if (frame >= lifeTime)
        {
            Destroy();
        }
    }
}

public struct RoomPalette
{
}

/// <summary>A drawable effect that moves by its velocity; it has no sprites of its own.</summary>
public class CosmeticSprite : UpdatableAndDeletable, IDrawable
{
    public Vector2 pos, lastPos, vel;

    public override void Update(bool eu)
    {
        lastPos = pos;
        pos += vel;
    }

    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) => sLeaser.sprites = new FSprite[0];

    /// <summary>Lets the sprites go once it is deleted or has left the camera's room.</summary>
    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        if (slatedForDeletetion || room != rCam.room)
        {
            sLeaser.CleanSpritesAndRemove();
        }
    }

    public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
    }

    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        newContatiner ??= rCam.ReturnFContainer("Foreground");
        foreach (var sprite in sLeaser.sprites)
        {
            sprite.RemoveFromContainer();
            newContatiner.AddChild(sprite);
        }
    }
}

public class ShockWave : CosmeticSprite
{
    public float size, intensity;
    public int lifeTime, life;
    public bool highLayer;

    /// <summary>
    /// Has no sprites in this stub, unlike the game's shock wave, which draws an expanding ring.
    /// </summary>
    public ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer)
    {
        this.pos = pos;
        lastPos = pos;
        this.size = size;
        this.intensity = intensity;
        this.lifeTime = lifeTime;
        this.highLayer = highLayer;
    }

    public override void Update(bool eu)
    {
        base.Update(eu);
        if (++life >= lifeTime)
        {
            Destroy();
        }
    }
}

/// <summary>A falling spark that lives between its two lives.</summary>
public class Spark : CosmeticSprite
{
    public Color color;
    public object owner;
    public int life;

    public Spark(Vector2 pos, Vector2 vel, Color color, object owner, int standardLife, int exceptionalLife)
    {
        this.pos = pos;
        lastPos = pos;
        this.vel = vel;
        this.color = color;
        this.owner = owner;
        life = UnityEngine.Random.Range(standardLife, exceptionalLife + 1);
    }

    public override void Update(bool eu)
    {
        vel.y -= 0.9f;
        base.Update(eu);
        if (--life <= 0)
        {
            Destroy();
        }
    }
}

public class RoomCamera
{
    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;
        public bool deleteMeNextFrame;

        public SpriteLeaser(IDrawable drawableObject, RoomCamera rCam)
        {
            this.drawableObject = drawableObject;
            drawableObject.InitiateSprites(this, rCam);
        }

        public void CleanSpritesAndRemove()
        {
            deleteMeNextFrame = true;
            foreach (var sprite in sprites)
            {
                sprite.RemoveFromContainer();
            }
        }
    }

    public Room room;
    public RainWorldGame game;
    public Vector2 pos;
    public readonly List<SpriteLeaser> spriteLeasers = new();
    private readonly HashSet<IDrawable> leased = new();
    private readonly Dictionary<string, FContainer> containers = new();

    public RoomCamera(RainWorldGame game, Room room)
    {
        this.game = game;
        this.room = room;
    }

    public FContainer ReturnFContainer(string layerName) =>
        containers.TryGetValue(layerName, out var container) ? container : containers[layerName] = new FContainer();

    /// <summary>
    /// Gives each new drawable of its room its sprites once, then draws every leaser and lets go
    /// of those that cleaned up.
    /// </summary>
    public void DrawUpdate(float timeStacker)
    {
        foreach (var drawable in room.drawableObjects)
        {
            if (leased.Add(drawable))
            {
                spriteLeasers.Add(new SpriteLeaser(drawable, this));
            }
        }
        foreach (var sLeaser in spriteLeasers)
        {
            sLeaser.drawableObject.DrawSprites(sLeaser, this, timeStacker, pos);
        }
        spriteLeasers.RemoveAll(sLeaser => sLeaser.deleteMeNextFrame);
    }
}
