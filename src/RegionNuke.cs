/*
 * The region shell as a room object, drawn as one mirrored sprite. Once Shooting is set by the
 * launcher, every Update calls RayCastAndHit ahead, sprays sparks and re-aims by velocity, like
 * the other shells. It also counts shooting ticks in life: at 40 it adds a ShockZone at its
 * position, and after 120 it destroys itself.
 */
namespace FatMan;

public partial class RegionNuke : PlayerCarryableItem, IDrawable
{
    public AbstractRegionNuke Abstr { get; }
    public int facingDir = 1;
    public bool Shooting;
    /// <summary>
    /// Counts shooting ticks only; it stays 0 while Shooting is false.
    /// </summary>
    public int life;
    
    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        
    }

    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[1];
        sLeaser.sprites[0] = new FSprite("FatManRegionNuke", true)
        {
            scale = 2,
            anchorX = 0.5f,
            anchorY = 0.15f
        };
        AddToContainer(sLeaser, rCam, null);
    }
    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        newContatiner ??= rCam.ReturnFContainer("Items");
        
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
        
        if (facingDir > 0)
        {
            sLeaser.sprites[0].scaleX = 2;
        }
        else
        {
            sLeaser.sprites[0].scaleX = -2;
        }
        
        // Sprites are released once the shell is deleted or leaves the camera's room.
        if (slatedForDeletetion || room != rCam.room)
        {
            sLeaser.CleanSpritesAndRemove();
        }
    }

    public override void Update(bool eu)
    {
        base.Update(eu);
        if (Shooting)
        {
            // The segment reaches 10 units ahead in the facing set on the previous tick.
            RayCastAndHit(firstChunk.pos, firstChunk.pos + Vector2.right * 10 * facingDir);
            for (int i = 0; i < 5; i++)
            {
                
                room.AddObject(new Spark(firstChunk.pos, Vector2.left * facingDir * 8f + Vector2.up * (3f + Random.value), Color.yellow, null, 40, 80));
            }

            // life is tested before it is incremented, so the ShockZone, built with 3000 as its
            // last argument, appears on the 41st shooting tick, only once.
            if (life == 40)
            {
                room.AddObject(new ShockZone(room, firstChunk.pos, 3000));
            }

            facingDir = firstChunk.vel.x > 0 ? 1 : -1;
            life++;
            // life passes 120 on the 121st shooting tick, when the shell is destroyed.
            if (life > 120)
            {
                Destroy();
            }
        }
    }
}
