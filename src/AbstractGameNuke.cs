/*
 * Stored form of the game shell; realizing it builds a GameNuke at the middle of its tile with
 * zero velocity, and it saves no custom data.
 */
using Fisobs.Core;

namespace FatMan;

public class AbstractGameNuke : AbstractPhysicalObject
{
    public AbstractGameNuke(World world, WorldCoordinate pos, EntityID ID) : base(world, GameNukeFisob.NukeType, null, pos, ID) {
    }

    public override void Realize()
    {
        base.Realize();
        realizedObject ??= new GameNuke(this, Room.realizedRoom.MiddleOfTile(pos.Tile), Vector2.zero);
    }

    public override string ToString()
    {
        return this.SaveToString();
    }
    
}
