/*
 * A carryable shell that blows up when it hits something while flying as a shot, and blows up in
 * any state when a weapon or explosion strikes it. Explode adds a large explosion, a shockwave and
 * a sound at the shell. It then kills and removes every creature in each non-shelter room of the
 * world. Last it adds a NukeExplosionGraphics with endReality set and destroys the shell. shotBy
 * carries kill credit into the explosion and the creature deaths.
 */
using RWCustom;
using MonoMod.RuntimeDetour;
using BepInEx;
using System.Security.Permissions;
using System.Security;
using Fisobs;
using Fisobs.Sandbox;
using Fisobs.Core;
using UnityEngine;
using DinoLib.Fire;

namespace FatMan
{
    public partial class GameNuke : PlayerCarryableItem, IDrawable, SharedPhysics.IProjectileTracer
    {
        /// <summary>
        /// Creature credited with the kills. In this file it is set only by HitByWeapon and
        /// HitByExplosion. While it is null, no kill tag is set on the creatures that die.
        /// </summary>
        public Creature shotBy;

        public GameNuke(AbstractGameNuke abstr, Vector2 pos, Vector2 vel) : base(abstr)
        {
            Abstr = abstr;
            // One chunk with radius 22 and mass 0.6. firstChunk refers to it, and RayCastAndHit
            // uses its radius as the trace width.
            bodyChunks = new[] {
                new BodyChunk(this, 0, new Vector2(0f, 0f), 22f, 0.6f)
            };
            // With a single chunk there is nothing to connect, so the array is empty.
            bodyChunkConnections = new PhysicalObject.BodyChunkConnection[0];
            airFriction = 0.999f;
            gravity = 0.9f;
            bounce = 0.4f;
            surfaceFriction = 0.4f;
            collisionLayer = 1;
            waterFriction = 0.98f;
            buoyancy = 0.1f;
            firstChunk.loudness = 4f;

            // Set after bodyChunks exists, because firstChunk reads from that array.
            firstChunk.pos = pos;
            firstChunk.vel = vel;
        }

        /// <summary>
        /// Traces the shell from one point to the next, so anything it meets reaches HitThisObject and
        /// HitThisChunk.
        /// </summary>
        public void RayCastAndHit(Vector2 from, Vector2 to) => SharedPhysics.TraceProjectileAgainstBodyChunks(this, room, from, ref to, firstChunk.rad, collisionLayer, this, true);

        /// <summary>
        /// Gated on Shooting, so a carried or resting shell can touch things without going off.
        /// </summary>
        public override void Collide(PhysicalObject otherObject, int myChunk, int otherChunk)
        {
            if (Shooting)
            {
                Explode();
            }
        }

        public bool HitThisObject(PhysicalObject obj)
        {
            if (Shooting)
            {
                Explode();
            }
            // Returns true for every object, so the trace accepts whatever it meets.
            return true;
        }

        public bool HitThisChunk(BodyChunk chunk)
        {
            if (Shooting)
            {
                Explode();
            }
            return true;
        }

        /// <summary>
        /// Unlike the Shooting-gated triggers, this detonates even when the shell is idle, and it
        /// credits the weapon's thrower.
        /// </summary>
        public override void HitByWeapon(Weapon weapon)
        {
            base.HitByWeapon(weapon);
            shotBy = weapon.thrownBy;
            Explode();
        }

        public override void HitByExplosion(float hitFac, Explosion explosion, int hitChunk)
        {
            base.HitByExplosion(hitFac, explosion, hitChunk);
            shotBy = explosion.killTagHolder;
            Explode();
        }

        public override void TerrainImpact(int chunk, IntVector2 direction, float speed, bool firstContact)
        {
            base.TerrainImpact(chunk, direction, speed, firstContact);
            if (Shooting)
            {
                Explode();
            }
        }

        public void Explode()
        {
            // Destroy marks the item for deletion, so a second trigger in the same tick (for
            // example Collide and then TerrainImpact) does not repeat the blast.
            if (slatedForDeletetion)
                return;
            room.AddObject(new Explosion(room, this, firstChunk.pos, 900, 9999f, 60f, 500f, 100f, 30f, shotBy, 1f, 50f, 500f));
            room.AddObject(new ShockWave(firstChunk.pos, 9999f, 1f, 200, true));
            room.PlaySound(SoundID.Bomb_Explode, firstChunk.pos, 180f, 0.1f);
            // Room indices run from firstRoomIndex for NumberOfRooms entries. Shelter rooms are
            // skipped, so their creatures survive.
            for (int j = 0; j < room.world.NumberOfRooms; j++)
            {
                var nextRoom = room.world.GetAbstractRoom(room.world.firstRoomIndex + j);
                if (nextRoom.shelter)
                    continue;

                // Looping over a copy keeps the loop valid if destroying a creature changes the
                // room's list.
                foreach (var abstractCreature in nextRoom.creatures.ToArray())
                {
                    // Creatures that are not realized have no physical body, so only their
                    // abstract form is destroyed.
                    if (abstractCreature.realizedCreature is not null)
                    {
                        // The tag is set before Die so each death is credited to the shooter.
                        if (shotBy is not null)
                            abstractCreature.realizedCreature.SetKillTag(shotBy.abstractCreature);
                        abstractCreature.realizedCreature.Deafen(9999);
                        abstractCreature.realizedCreature.Die();
                        abstractCreature.realizedCreature.Destroy();
                    }
                    abstractCreature.Destroy();
                }
            }
            // endReality is true here, so about 15 ticks after the cloud appears, its Update
            // forces a fatal crash.
            room.AddObject(new NukeExplosionGraphics(2000, firstChunk.pos, 900f, 150f, 20f, 15, 6f, 150, 2700, 1500, true));
            // Destroy comes last so room and firstChunk are still valid for everything added
            // above.
            Destroy();
        }
    }
}
