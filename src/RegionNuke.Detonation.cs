/*
 * A mid-size carryable shell with the same trigger rules: collisions, traced hits and terrain only
 * count while Shooting, while weapon and explosion hits always detonate it. Its Explode adds a
 * large explosion, a shockwave and a sound. It then kills and removes every creature in each
 * non-shelter room of the world, crediting shotBy when set. It adds 900 fires and a mushroom cloud
 * with endReality left false, so the flash fades after tick 200. It destroys itself last.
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
    public partial class RegionNuke : PlayerCarryableItem, IDrawable, SharedPhysics.IProjectileTracer
    {
        /// <summary>
        /// Kill credit for the blast, the fires and the creature deaths. It is set here by weapon
        /// or explosion hits.
        /// </summary>
        public Creature shotBy;

        public RegionNuke(AbstractRegionNuke abstr, Vector2 pos, Vector2 vel) : base(abstr)
        {
            Abstr = abstr;
            bodyChunks = new[] {
                new BodyChunk(this, 0, new Vector2(0f, 0f), 14f, 0.3f)
            };
            bodyChunkConnections = new PhysicalObject.BodyChunkConnection[0];
            airFriction = 0.999f;
            gravity = 0.9f;
            bounce = 0.4f;
            surfaceFriction = 0.4f;
            collisionLayer = 1;
            waterFriction = 0.98f;
            buoyancy = 0.1f;
            firstChunk.loudness = 4f;

            firstChunk.pos = pos;
            firstChunk.vel = vel;
        }

        /// <summary>
        /// Traces the shell from one point to the next, so anything it meets reaches HitThisObject and
        /// HitThisChunk.
        /// </summary>
        public void RayCastAndHit(Vector2 from, Vector2 to) => SharedPhysics.TraceProjectileAgainstBodyChunks(this, room, from, ref to, firstChunk.rad, collisionLayer, this, true);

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
            // Accepts every object the trace meets.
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

        public override void HitByWeapon(Weapon weapon)
        {
            base.HitByWeapon(weapon);
            // Credits the thrower, then detonates whether or not the shell was flying.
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
            // Destroy marks the item for deletion, so a repeat trigger in the same tick returns
            // here.
            if (slatedForDeletetion)
                return;
            Debug.Log("BIG KABOOM");
            room.AddObject(new Explosion(room, this, firstChunk.pos, 900, 9999f, 60f, 500f, 100f, 30f, shotBy, 1f, 50f, 500f));
            room.AddObject(new ShockWave(firstChunk.pos, 9999f, 1f, 120, true));
            room.PlaySound(SoundID.Bomb_Explode, firstChunk.pos, 60f, 0.15f);
            // Every non-shelter room of the world is cleared, not only the room of the blast.
            for (int j = 0; j < room.world.NumberOfRooms; j++)
            {
                var nextRoom = room.world.GetAbstractRoom(room.world.firstRoomIndex + j);
                if (nextRoom.shelter)
                    continue;

                // Looping over a copy keeps the loop valid if destroying a creature changes the
                // room's list.
                foreach (var abstractCreature in nextRoom.creatures.ToArray())
                {
                    if (abstractCreature.realizedCreature is not null)
                    {
                        // The tag is set before Die so the deaths are credited to the shooter.
                        if (shotBy is not null)
                            abstractCreature.realizedCreature.SetKillTag(shotBy.abstractCreature);
                        abstractCreature.realizedCreature.Deafen(9999);
                        abstractCreature.realizedCreature.Die();
                        abstractCreature.realizedCreature.Destroy();
                    }
                    abstractCreature.Destroy();
                }
            }
            // i*2 degrees for i from 0 to 899 spans 0 to 1798 degrees. That wraps the circle five
            // times, so each 2-degree direction gets five overlapping fires.
            for (int i = 0; i < 900; i++)
            {
                room.AddObject(new Fire(shotBy, firstChunk.pos, Custom.DegToVec(i * 2) * 50f, Color.yellow, Color.red, 500, 1000, true, false));
            }
            // The cloud is anchored 200 units below the impact point, which puts its visual base
            // lower than the blast.
            room.AddObject(new NukeExplosionGraphics(200, firstChunk.pos - Vector2.up * 200f, 900f, 150f, 20f, 15, 6f, 150, 2700, 1500));
            // Destroy comes last so room and firstChunk stay valid for the additions above.
            Destroy();
        }
    }
}
