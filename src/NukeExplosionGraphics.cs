/*
 * A cosmetic effect that draws a full-screen flash and builds a mushroom cloud from smoke
 * particles. For timeAlive ticks it adds width particles to each side of pos every tick. Each
 * particle rises, then is pulled to circle a target point cloudWidth to the side and cloudHeight
 * above. The flash strength (fade) rises for 15 ticks and holds until flashTime, then declines.
 * When endReality is set, it forces a fatal crash instead. The particles are separate room
 * objects, so they outlive the effect's own Destroy.
 */
using RWCustom;
using UnityEngine;

namespace FatMan
{
    public class NukeExplosionGraphics : CosmeticSprite
    {
        /// <summary>
        /// Previous tick's fade, blended with fade in DrawSprites for smooth alpha.
        /// </summary>
        public float lastFade;

        public float fade;

        /// <summary>
        /// Starts at -1 so the first Update brings it to 0.
        /// </summary>
        public int life;

        public float cloudHeight;

        public float cloudWidth;

        public float spacing;

        public float startVel;

        public int riseTime;

        public int lifeTime;

        /// <summary>
        /// Number of ticks during which particles are emitted. Once life reaches it, the effect
        /// destroys itself.
        /// </summary>
        public int timeAlive;

        public int flashTime;

        /// <summary>
        /// Particles added per side per tick.
        /// </summary>
        public int width;

        public bool endReality;

        public NukeExplosionGraphics(int flashTime, Vector2 pos, float cloudHeight, float cloudWidth, float spacing, int width, float startVel, int riseTime, int lifeTime, int timeAlive, bool endReality = false)
        {
            this.pos = pos;
            life = -1;
            this.cloudHeight = cloudHeight;
            this.cloudWidth = cloudWidth;
            this.spacing = spacing;
            this.width = width;
            this.startVel = startVel;
            this.riseTime = riseTime;
            this.lifeTime = lifeTime;
            this.timeAlive = timeAlive;
            this.flashTime = flashTime;
            this.endReality = endReality;
        }

        public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
        }

        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            sLeaser.sprites = new FSprite[]
            {
                new FSprite("Futile_White", true)
                {
                    // Scale 999 makes the flat light cover the whole view.
                    scale = 999f,
                    shader = rCam.room.game.rainWorld.Shaders["FlatLight"]
                }
            };
            AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("ForegroundLights"));
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            sLeaser.sprites[0].x = pos.x - camPos.x;
            sLeaser.sprites[0].y = pos.y - camPos.y;
            sLeaser.sprites[0].alpha = Mathf.Lerp(lastFade, fade, timeStacker);
            // The shader is assigned again on every frame, not only at sprite creation.
            sLeaser.sprites[0].shader = rCam.room.game.rainWorld.Shaders["FlatLight"];
            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            life++;
            lastFade = fade;
            // For example, the small shell passes timeAlive 500 and width 5, which emits 10
            // particles per tick for 500 ticks.
            if (life < timeAlive)
            {
                for (int i = 0; i < width; i++)
                {
                    // Particle i starts i*spacing to the right and targets the point offset by
                    // (cloudWidth, cloudHeight), shifted by the same amount. With spacing 20 and
                    // cloudWidth 50, i = 2 starts 40 to the right and circles a point 90 to the
                    // right.
                    room.AddObject(new NukeSmokeParticle(pos + Vector2.right * i * spacing, Vector2.up * startVel, pos + new Vector2(cloudWidth, cloudHeight) + Vector2.right * i * spacing, Color.yellow, Color.red, Color.grey, riseTime, lifeTime, cloudWidth));
                }
                for (int i = 0; i < width; i++)
                {
                    // A mirror of the right row, with offsets and target to the left.
                    room.AddObject(new NukeSmokeParticle(pos - Vector2.right * i * spacing, Vector2.up * startVel, pos + new Vector2(-cloudWidth, cloudHeight) - Vector2.right * i * spacing, Color.yellow, Color.red, Color.grey, riseTime, lifeTime, cloudWidth));
                }
            } else
            {
                Destroy();
            }
            // Adds 0.1 per tick for ticks 0 to 14, so fade reaches 1.5. At the 0.01 decline below,
            // it takes 150 ticks to return to 0.
            if (life < 15)
            {
                fade += 0.1f;
            } else if (endReality)
            {
                UnityEngine.Diagnostics.Utils.ForceCrash(UnityEngine.Diagnostics.ForcedCrashCategory.FatalError);
                Debug.Log("");
                Debug.Log("");
                Debug.Log("What did you expect to happen when you fired it, really?");
                Debug.Log("");
                Debug.Log("");
            } else if (life > flashTime)
            {
                // Clamped so fade stays at 0 once gone.
                fade = Mathf.Max(0f, fade - 0.01f);
            }
        }

        public override void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            base.AddToContainer(sLeaser, rCam, newContatiner);
        }

        /// <summary>
        /// One smoke puff. It rises in colours from startRisingColor to endRisingColor for riseTime
        /// ticks, then turns to cloudColor and curls around circlePos until lifeTime.
        /// </summary>
        public class NukeSmokeParticle : CosmeticSprite
        {
            public Vector2 circlePos;

            public Color startRisingColor;

            public Color endRisingColor;

            public Color cloudColor;

            public Color lastColor;

            public Color color;

            public int life;

            public int riseTime;

            public int lifeTime;

            public float circleRad;

            public float startVel;

            private bool updateLayer;

            public NukeSmokeParticle(Vector2 pos, Vector2 vel, Vector2 circlePos, Color startRisingColor, Color endRisingColor, Color cloudColor, int riseTime, int lifeTime, float circleRad)
            {
                this.circlePos = circlePos;
                this.pos = pos;
                lastPos = pos;
                this.vel = vel;
                this.startRisingColor = startRisingColor;
                this.endRisingColor = endRisingColor;
                this.cloudColor = cloudColor;
                this.riseTime = riseTime;
                this.lifeTime = lifeTime;
                color = startRisingColor;
                this.circleRad = circleRad;
                // The launch speed is kept for the pull toward circlePos.
                startVel = vel.magnitude;
            }

            public override void Update(bool eu)
            {
                base.Update(eu);
                lastColor = color;
                life++;
                // A small random nudge each tick stops the puffs from moving in lockstep.
                vel += Custom.RNV() / 80f;
                if (life > riseTime)
                {
                    // The shift to cloudColor completes a quarter of the way through the post-rise
                    // span, and up to half white is mixed in. With riseTime 150 and lifeTime 750,
                    // life 300 gives 150/600*4 = 1, which is full cloud colour.
                    color = Color.Lerp(Color.Lerp(endRisingColor, cloudColor, Mathf.Min(1f, (float)(life - riseTime) / (lifeTime - riseTime) * 4f)), Color.white, Random.value / 2f);
                    // The pull is startVel squared over circleRad, the acceleration needed to
                    // circle at that speed and radius. Speed 2 and radius 50 give 0.08 per tick.
                    vel += Custom.DirVec(pos, circlePos) * Mathf.Pow(startVel, 2f) / circleRad;
                } else
                {
                    color = Color.Lerp(Color.Lerp(startRisingColor, endRisingColor, (float)life / riseTime), Color.white, Random.value / 2f);
                }
                // On the first tick after rising, the layer switch is flagged. lastColor is
                // matched so drawing does not blend across the colour jump.
                if (life == riseTime + 1)
                {
                    updateLayer = true;
                    lastColor = color;

                }
                if (life > lifeTime)
                    Destroy();
            }

            public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
            {
                sLeaser.sprites = new FSprite[1];
                sLeaser.sprites[0] = new FSprite("Futile_White", true);
                sLeaser.sprites[0].shader = rCam.game.rainWorld.Shaders["FireSmoke"];
                sLeaser.sprites[0].scale = 5f;
                sLeaser.sprites[0].color = startRisingColor;
                AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("Midground"));
            }

            public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
            {
                sLeaser.sprites[0].x = Mathf.Lerp(lastPos.x, pos.x, timeStacker) - camPos.x;
                sLeaser.sprites[0].y = Mathf.Lerp(lastPos.y, pos.y, timeStacker) - camPos.y;
                sLeaser.sprites[0].color = Color.Lerp(lastColor, color, timeStacker);
                // InverseLerp gives 1 up to riseTime and 0 at lifeTime. Times 8, clamped to 1, the
                // puff fades only in the last eighth of that span, for example over 75 ticks when
                // riseTime is 150 and lifeTime is 750.
                sLeaser.sprites[0].alpha = Mathf.Min(1f, Mathf.InverseLerp(lifeTime, riseTime, life - 1 + timeStacker) * 8f);
                // The move to Foreground happens here because it needs the sprite leaser and
                // camera, which Update does not have.
                if (updateLayer)
                {
                    updateLayer = false;
                    AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("Foreground"));
                }
                base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
            }
        }
    }
}
