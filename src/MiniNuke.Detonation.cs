/*
 * A smaller carryable shell with the same trigger rules as the other shells: collisions, traced
 * hits and terrain only count while Shooting, while weapon and explosion hits always detonate it.
 * Its blast stays in the current room. It adds two explosions and a shockwave, deafens every
 * creature in the room, and throws a ring of fire. Then it adds a cloud without endReality, so its
 * flash simply fades out.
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
    public partial class MiniNuke : PlayerCarryableItem, IDrawable, SharedPhysics.IProjectileTracer
    {
        /// <summary>
        /// Kill credit passed to the explosions and to the fire. In this file it is set only by
        /// weapon or explosion hits.
        /// </summary>
        public Creature shotBy;

        public MiniNuke(AbstractMiniNuke abstr, Vector2 pos, Vector2 vel) : base(abstr)
        {
            Abstr = abstr;
            bodyChunks = new[] {
                new BodyChunk(this, 0, new Vector2(0f, 0f), 11.0f, 0.2f)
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
            // Credits the thrower before detonating. This path ignores Shooting.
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

        /// <summary>
        /// Every trigger path calls this; once the item is deleted, further calls do nothing. The
        /// blast objects are added before Destroy.
        /// </summary>
        public void Explode()
        {
            if (slatedForDeletetion)
                return;
            Debug.Log("Kaboom");
            // A close blast with radius 1200 and force 60.
            room.AddObject(new Explosion(room, this, firstChunk.pos, 40, 1200f, 60f, 500f, 100f, 30f, shotBy, 1f, 50f, 500f));
            // A second blast reaching 4000 but with damage 0.1, so beyond the first one's reach it
            // mostly pushes and stuns.
            room.AddObject(new Explosion(room, this, firstChunk.pos, 20, 4000f, 30f, 0.1f, 50f, 30f, shotBy, 1f, 50f, 200f));
            room.AddObject(new ShockWave(firstChunk.pos, 4000f, 1f, 40, true));
            room.PlaySound(SoundID.Bomb_Explode, firstChunk.pos, 30f, 0.25f);
            // physicalObjects holds one list per collision layer. Walking every layer reaches all
            // creatures in this room, and only this room.
            for(int i = 0; i < room.physicalObjects.Length; i++)
            {
                foreach (var obj in room.physicalObjects[i])
                {
                    if (obj is Creature creature)
                    {
                        creature.Deafen(500);
                    }
                }
            }
            // 180 fires at i*2 degrees cover the full circle in 2-degree steps. For example, i =
            // 45 points at 90 degrees. Each fire starts at speed 50.
            for (int i = 0; i < 180; i++)
            {
                room.AddObject(new Fire(shotBy, firstChunk.pos, Custom.DegToVec(i * 2) * 50f, Color.yellow, Color.red, 500, 1000, true, false));
            }
            // endReality is left at false, so the flash starts fading after tick 80.
            room.AddObject(new NukeExplosionGraphics(80, firstChunk.pos, 300f, 50f, 20f, 5, 2f, 150, 750, 500));
            Destroy();
        }
    }
}
