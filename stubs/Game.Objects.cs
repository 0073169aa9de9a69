// Stand-in for the host game (part 2 of 3): what lives in a room and updates there, the physical
// objects with their plain physics, and the creatures with their grasps, input and throws.
using System;
using System.Collections.Generic;
using RWCustom;
using UnityEngine;

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;

    public virtual void Update(bool eu)
    {
    }

    /// <summary>Only flags it; the room drops it after its update pass.</summary>
    public virtual void Destroy() => slatedForDeletetion = true;
}

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
    void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public class BodyChunk
{
    public PhysicalObject owner;
    public int index;
    public Vector2 pos, lastPos, vel;
    public float rad, mass, loudness;
    /// <summary>The side of the terrain it touched on its last tick; zero when free.</summary>
    public IntVector2 contactPoint;

    public BodyChunk(PhysicalObject owner, int index, Vector2 pos, float rad, float mass)
    {
        this.owner = owner;
        this.index = index;
        this.pos = pos;
        lastPos = pos;
        this.rad = rad;
        this.mass = mass;
    }
}

public class PhysicalObject : UpdatableAndDeletable
{
    public class BodyChunkConnection
    {
    }

    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public BodyChunkConnection[] bodyChunkConnections;
    public float airFriction, gravity, bounce, surfaceFriction, waterFriction, buoyancy;
    public int collisionLayer;
    public readonly List<Creature.Grasp> grabbedBy = new();

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject) => this.abstractPhysicalObject = abstractPhysicalObject;

    public BodyChunk firstChunk => bodyChunks[0];

    /// <summary>
    /// Held, it rides its holder's main chunk. Free, gravity, air friction and velocity move each
    /// chunk, and the room's edges are terrain.
    /// </summary>
    public override void Update(bool eu)
    {
        foreach (var chunk in bodyChunks)
        {
            chunk.lastPos = chunk.pos;
        }
        if (grabbedBy.Count > 0)
        {
            var holder = grabbedBy[0].grabber.mainBodyChunk;
            foreach (var chunk in bodyChunks)
            {
                chunk.pos = holder.pos;
                chunk.vel = holder.vel;
            }
            return;
        }
        for (int i = 0; i < bodyChunks.Length; i++)
        {
            var chunk = bodyChunks[i];
            chunk.vel.y -= gravity;
            chunk.vel *= airFriction;
            chunk.pos += chunk.vel;
            var contact = new IntVector2(0, 0);
            float speed = 0f;
            // Only the room's edges stop a chunk here, while the game's chunks also collide with
            // its solid tiles and slopes.
            if (chunk.pos.x < chunk.rad || chunk.pos.x > room.PixelWidth - chunk.rad)
            {
                contact.x = chunk.pos.x < chunk.rad ? -1 : 1;
                chunk.pos.x = chunk.pos.x < chunk.rad ? chunk.rad : room.PixelWidth - chunk.rad;
                speed = Math.Abs(chunk.vel.x);
                chunk.vel.x *= -bounce;
            }
            if (chunk.pos.y < chunk.rad || chunk.pos.y > room.PixelHeight - chunk.rad)
            {
                contact.y = chunk.pos.y < chunk.rad ? -1 : 1;
                chunk.pos.y = chunk.pos.y < chunk.rad ? chunk.rad : room.PixelHeight - chunk.rad;
                speed = Math.Max(speed, Math.Abs(chunk.vel.y));
                chunk.vel.y *= -bounce;
            }
            bool firstContact = (contact.x != 0 && chunk.contactPoint.x != contact.x) || (contact.y != 0 && chunk.contactPoint.y != contact.y);
            chunk.contactPoint = contact;
            if (contact.x != 0 || contact.y != 0)
            {
                TerrainImpact(i, contact, speed, firstContact);
            }
        }
    }

    /// <summary>The game calls this when two objects touch.</summary>
    public virtual void Collide(PhysicalObject otherObject, int myChunk, int otherChunk)
    {
    }

    public virtual void HitByWeapon(Weapon weapon)
    {
    }

    public virtual void HitByExplosion(float hitFac, Explosion explosion, int hitChunk)
    {
    }

    public virtual void TerrainImpact(int chunk, IntVector2 direction, float speed, bool firstContact)
    {
    }
}

public class PlayerCarryableItem : PhysicalObject
{
    public PlayerCarryableItem(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }
}

public class Weapon : PlayerCarryableItem
{
    public Creature thrownBy;

    public Weapon(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }
}

public class Creature : PhysicalObject
{
    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed;

        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
            this.graspUsed = graspUsed;
        }
    }

    public AbstractCreature abstractCreature;
    public Grasp[] grasps = new Grasp[2];
    public bool dead;
    public int deaf, stun;
    public AbstractCreature killTag;

    /// <summary>Realizes its abstract creature as one round chunk of radius 10.</summary>
    public Creature(AbstractCreature abstractCreature) : base(abstractCreature)
    {
        this.abstractCreature = abstractCreature;
        abstractCreature.realizedCreature = this;
        abstractCreature.realizedObject = this;
        bodyChunks = new[] { new BodyChunk(this, 0, default, 10f, 1f) };
        bodyChunkConnections = new BodyChunkConnection[0];
        gravity = 0.9f;
        airFriction = 0.999f;
        collisionLayer = 1;
    }

    public BodyChunk mainBodyChunk => bodyChunks[0];

    public override void Update(bool eu)
    {
        base.Update(eu);
        if (stun > 0)
        {
            stun--;
        }
        if (deaf > 0)
        {
            deaf--;
        }
    }

    /// <summary>
    /// The game's Grab also takes the chunk grabbed, shareability, dominance and pacifying
    /// arguments and returns whether it took hold; this one takes no such arguments and always
    /// takes hold.
    /// </summary>
    public void Grab(PhysicalObject obj, int graspUsed)
    {
        ReleaseGrasp(graspUsed);
        grasps[graspUsed] = new Grasp(this, obj, graspUsed);
        obj.grabbedBy.Add(grasps[graspUsed]);
    }

    public void ReleaseGrasp(int grasp)
    {
        if (grasps[grasp] is not null)
        {
            grasps[grasp].grabbed.grabbedBy.Remove(grasps[grasp]);
            grasps[grasp] = null;
        }
    }

    public virtual void Die() => dead = true;

    public void Deafen(int df) => deaf = Math.Max(deaf, df);

    public void Stun(int st) => stun = Math.Max(stun, st);

    public void SetKillTag(AbstractCreature killer) => killTag = killer;
}

public class Player : Creature
{
    public struct InputPackage
    {
        public int x, y;
        public bool jmp, thrw, pckp;
    }

    public enum ObjectGrabability
    {
        CantGrab,
        OneHand,
        TwoHands
    }

    /// <summary>The input history: [0] this tick, [1] the last, and so on.</summary>
    public InputPackage[] input = new InputPackage[10];
    /// <summary>What the controls give; taken into the history at the start of each tick.</summary>
    public InputPackage controls;

    /// <summary>
    /// The game's creature constructors also take the World as a second argument.
    /// </summary>
    public Player(AbstractCreature abstractCreature) : base(abstractCreature)
    {
    }

    /// <summary>
    /// Only shifts the input history; the game's Player.Update also moves the player and picks up
    /// and throws by this input, none of which happens here.
    /// </summary>
    public override void Update(bool eu)
    {
        for (int i = input.Length - 1; i > 0; i--)
        {
            input[i] = input[i - 1];
        }
        input[0] = controls;
        base.Update(eu);
    }
}

public class Scavenger : Creature
{
    public Vector2 HeadLookDir = Vector2.right;

    public Scavenger(AbstractCreature abstractCreature) : base(abstractCreature)
    {
    }

    /// <summary>The game's own throw lets go of grasp 0 and sends it along throwDir.</summary>
    public void Throw(Vector2 throwDir) => On.Scavenger.CallThrow(this, throwDir, (self, dir) =>
    {
        var grasp = self.grasps[0];
        if (grasp is not null)
        {
            self.ReleaseGrasp(0);
            grasp.grabbed.firstChunk.vel = dir.normalized * 20f;
        }
    });
}

public class VultureGrub : Creature
{
    public bool vultureCalled;

    public VultureGrub(AbstractCreature abstractCreature) : base(abstractCreature)
    {
    }
}
