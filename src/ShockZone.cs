namespace FatMan;

/// <summary>
/// Shocks every creature in its room within rad of pos on its first update, stunning it for a
/// short while, then removes itself.
/// </summary>
public class ShockZone : UpdatableAndDeletable
{
    public Vector2 pos;
    public float rad;

    public ShockZone(Room room, Vector2 pos, float rad)
    {
        this.room = room;
        this.pos = pos;
        this.rad = rad;
    }

    public override void Update(bool eu)
    {
        base.Update(eu);
        foreach (var layer in room.physicalObjects)
        {
            foreach (var obj in layer)
            {
                if (obj is Creature creature && !creature.slatedForDeletetion && Vector2.Distance(creature.mainBodyChunk.pos, pos) <= rad)
                {
                    creature.Stun(40);
                }
            }
        }
        Destroy();
    }
}
