/*
 * Checks that each of the four item types is registered in Fisobs content under its own type. It
 * also checks that realizing a plain abstract object of the launcher type leaves one
 * AbstractFatMan whose realized FatMan is in the room's update list.
 */
using Fisobs.Core;
using FatMan;

public class StartTests
{
    [Fact]
    public void OnEnableRegistersTheItemsAndJoinsTheRealizeHook()
    {
        var room = Play.NewRoom();
        foreach (var type in new[] { FatManFisob.FatManType, MiniNukeFisob.NukeType, RegionNukeFisob.NukeType, GameNukeFisob.NukeType })
        {
            Assert.Equal(type, Content.Registered[type].Type);
        }
        // A plain AbstractPhysicalObject at tile (3,1), not an AbstractFatMan, is what the realize
        // hook has to handle.
        var plain = new AbstractPhysicalObject(room.world, FatManFisob.FatManType, null, new WorldCoordinate(room.abstractRoom.index, 3, 1), room.game.GetNewID());
        room.abstractRoom.AddEntity(plain);
        plain.RealizeInRoom();

        var launcher = Assert.Single(room.abstractRoom.entities.OfType<AbstractFatMan>());
        Assert.IsType<FatMan.FatMan>(launcher.realizedObject);
        Assert.Contains(launcher.realizedObject, room.updateList);
    }
}
