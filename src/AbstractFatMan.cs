/*
 * Stored, off-screen form of the launcher; it realizes into a FatMan at the middle of its tile and
 * saves loadedNuke, which FatManFisob.Parse reads back.
 */
using Fisobs.Core;

namespace FatMan;

public class AbstractFatMan : AbstractPhysicalObject
{
    public enum NukeType
    {
        None,
        Mini,
        Region,
        Game
        
    }
    public AbstractFatMan(World world, WorldCoordinate pos, EntityID ID) : base(world, FatManFisob.FatManType, null, pos, ID) {
    }

    public override void Realize()
    {
        base.Realize();
        // ??= keeps any object that base.Realize already built, so only a missing one is created.
        realizedObject ??= new FatMan(this, Room.realizedRoom.MiddleOfTile(pos.Tile), Vector2.zero);
    }

    public override string ToString()
    {
        // Saves the loaded shell as a plain integer: None=0, Mini=1, Region=2, Game=3.
        return this.SaveToString($"{(int)loadedNuke}");
    }
    
    public NukeType loadedNuke;
}
