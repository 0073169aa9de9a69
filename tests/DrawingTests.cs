/*
 * Checks how the launcher and its shells draw through a room camera. The tests cover which atlas
 * names load once mods initialise, which sprite each object shows for its loaded shell and facing,
 * and that its sprites leave their containers and the camera once the object is destroyed or
 * leaves the camera's room.
 */
using FatMan;

public class DrawingTests
{
    [Fact]
    public void AtlasesLoadAfterModsInitialiseAndEveryNameTheCodeDrawsResolves()
    {
        // Play's static constructor, run on first use, enables the plug-in and runs PostModsInit,
        // so the atlases are loaded before any sprite is made.
        Play.NewRoom();
        foreach (var name in new[] { "FatMan", "FatManMiniNuke", "FatManRegionNuke", "FatManGameNuke", "icon_FatMan", "icon_FatManMiniNuke", "icon_FatManRegionNuke", "icon_FatManGameNuke" })
        {
            Assert.Equal(name, new FSprite(name).element.name);
        }
        // A name outside the loaded atlases is expected to throw rather than give a blank sprite.
        Assert.Throws<FutileException>(() => new FSprite("FatManTinyNuke"));
    }

    [Fact]
    public void LauncherDrawsItsLoadedShellMirroredByFacingAndLetsGoWhenDeleted()
    {
        var room = Play.NewRoom();
        var launcher = Play.Launcher(room, new Vector2(100f, 10f));
        var camera = new RoomCamera(room.game, room);
        camera.DrawUpdate(0f);
        var sprites = Assert.Single(camera.spriteLeasers).sprites;
        Assert.Equal("FatMan", sprites[0].element.name);
        // The second sprite is the loaded shell; with nothing loaded it is expected to be hidden.
        Assert.False(sprites[1].isVisible);
        Assert.Same(camera.ReturnFContainer("Items"), sprites[0].container);

        launcher.Abstr.loadedNuke = AbstractFatMan.NukeType.Region;
        launcher.facingDir = -1;
        camera.DrawUpdate(1f);
        Assert.True(sprites[1].isVisible);
        Assert.Equal("FatManRegionNuke", sprites[1].element.name);
        // Facing -1 is expected to mirror both sprites to scaleX -2, the negative of the 2 the
        // shell test expects unmirrored.
        Assert.Equal(new[] { -2f, -2f }, sprites.Select(s => s.scaleX));

        // Once destroyed, each sprite must lose its container and the camera must drop its leaser
        // on the next draw.
        launcher.Destroy();
        camera.DrawUpdate(1f);
        Assert.All(sprites, s => Assert.Null(s.container));
        Assert.Empty(camera.spriteLeasers);
    }

    [Fact]
    public void ShellDrawsItsKindAndLetsGoWhenItLeavesTheCamerasRoom()
    {
        var room = Play.NewRoom();
        var shell = Play.Place<GameNuke>(room, new Vector2(100f, 22f), (w, p, id) => new AbstractGameNuke(w, p, id));
        var camera = new RoomCamera(room.game, room);
        camera.DrawUpdate(0f);
        var sprite = Assert.Single(Assert.Single(camera.spriteLeasers).sprites);
        Assert.Equal("FatManGameNuke", sprite.element.name);
        Assert.Equal(2f, sprite.scaleX);

        // Moving the shell into another room is enough for the camera, which stays on the first
        // room, to let its sprite go.
        shell.room = Play.NewRoom();
        camera.DrawUpdate(0f);
        Assert.Null(sprite.container);
        Assert.Empty(camera.spriteLeasers);
    }
}
