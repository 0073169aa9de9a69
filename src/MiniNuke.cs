/*
 * The mini shell as a room object, drawn as one sprite mirrored by facingDir. The launcher spawns
 * it, positions it and sets Shooting; from then on every Update calls RayCastAndHit on a 10-unit
 * segment ahead, sprays five sparks backward and points facingDir along its horizontal velocity.
 * Nothing here ends its life.
 */
namespace FatMan;

public partial class MiniNuke : PlayerCarryableItem, IDrawable
{
    public AbstractMiniNuke Abstr { get; }
    public int facingDir = 1;
    public bool Shooting;
    
    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        
    }

    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[1];
        // The same element name is used by the launcher's loaded-shell sprite, so both look alike.
        sLeaser.sprites[0] = new FSprite("FatManMiniNuke", true)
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
            // The segment runs 10 units in the facing direction from the chunk, using the facing
            // from the previous tick.
            RayCastAndHit(firstChunk.pos, firstChunk.pos + Vector2.right * 10 * facingDir);
            for (int i = 0; i < 5; i++)
            {
                
                // Sparks move 8 opposite the facing direction and between 3 and 4 upward.
                room.AddObject(new Spark(firstChunk.pos, Vector2.left * facingDir * 8f + Vector2.up * (3f + Random.value), Color.yellow, null, 40, 80));
            }

            // Facing follows horizontal velocity; exactly 0 counts as left.
            facingDir = firstChunk.vel.x > 0 ? 1 : -1;
        }
    }

    
}
