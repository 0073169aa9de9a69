/*
 * Checks what the launcher and the three shells register with Fisobs. It covers how their abstract
 * objects save and parse back through SaveState, what item properties Fisobs reports for them, and
 * what sandbox icons, unlocks and costs they get. Each test first builds a room through Play,
 * which also makes sure the plug-in is loaded.
 */
using Fisobs.Core;
using FatMan;

public class ItemTests
{
    /// <summary>
    /// The three shell types, shared by the tests that treat every shell alike.
    /// </summary>
    static readonly AbstractPhysicalObject.AbstractObjectType[] Shells = { MiniNukeFisob.NukeType, RegionNukeFisob.NukeType, GameNukeFisob.NukeType };

    [Fact]
    public void LauncherSavesItsLoadedShellAndParsesItBackWhileShellsSaveNoData()
    {
        var room = Play.NewRoom();
        var launcher = Play.Launcher(room, new Vector2(60f, 10f)).Abstr;
        launcher.loadedNuke = AbstractFatMan.NukeType.Region;
        // SaveState finds the launcher's type in Content.Registered and hands the string to its
        // fisob, so an AbstractFatMan coming back proves the fisob parsed it.
        var parsed = Assert.IsType<AbstractFatMan>(SaveState.AbstractPhysicalObjectFromString(room.world, launcher.ToString()));
        Assert.Equal(AbstractFatMan.NukeType.Region, parsed.loadedNuke);
        Assert.Equal((launcher.ID, launcher.pos), (parsed.ID, parsed.pos));

        // Both empty and unreadable custom data are expected to parse into a launcher with no
        // shell loaded, not to fail.
        foreach (var data in new[] { "", "abc" })
        {
            var plain = new AbstractPhysicalObject(room.world, FatManFisob.FatManType, null, launcher.pos, launcher.ID);
            Assert.Equal(AbstractFatMan.NukeType.None, ((AbstractFatMan)SaveState.AbstractPhysicalObjectFromString(room.world, plain.SaveToString(data))).loadedNuke);
        }

        var shells = new AbstractPhysicalObject[] { new AbstractMiniNuke(room.world, launcher.pos, launcher.ID), new AbstractRegionNuke(room.world, launcher.pos, launcher.ID), new AbstractGameNuke(room.world, launcher.pos, launcher.ID) };
        foreach (var shell in shells)
        {
            // A shell's save string is expected to end right after the separator, because it
            // writes no custom data.
            Assert.EndsWith(SaveExtensions.Separator, shell.ToString());
            Assert.IsType(shell.GetType(), SaveState.AbstractPhysicalObjectFromString(room.world, shell.ToString()));
        }
    }

    [Fact]
    public void PropertiesMakeTheLauncherATwoHandedNonThrowableScoredByItsShellAndShellsPlainCargo()
    {
        var room = Play.NewRoom();
        var launcher = Play.Launcher(room, new Vector2(60f, 10f));
        var properties = Content.Registered[FatManFisob.FatManType].Properties(launcher);
        // Each value starts opposite to the expected one, so a passing assertion proves the
        // properties set it rather than leaving it alone.
        bool throwable = true;
        var grab = Player.ObjectGrabability.OneHand;
        properties.Throwable(null, ref throwable);
        properties.Grabability(null, ref grab);
        Assert.False(throwable);
        Assert.Equal(Player.ObjectGrabability.TwoHands, grab);
        // An empty launcher is expected to score 0 on all three scavenger scores; loading a mini
        // shell raises all three to 10.
        Assert.Equal(new[] { 0, 0, 0 }, Scores(properties));
        launcher.Abstr.loadedNuke = AbstractFatMan.NukeType.Mini;
        Assert.Equal(new[] { 10, 10, 10 }, Scores(properties));

        foreach (var type in Shells)
        {
            var shell = Content.Registered[type].Properties(null);
            // Reset before each shell so one shell's result can't carry into the next check.
            throwable = false;
            grab = Player.ObjectGrabability.OneHand;
            shell.Throwable(null, ref throwable);
            shell.Grabability(null, ref grab);
            Assert.True(throwable);
            Assert.Equal(Player.ObjectGrabability.TwoHands, grab);
            Assert.Equal(new[] { 10, 0, 0 }, Scores(shell));
        }
    }

    /// <summary>
    /// Each score starts at -1, so a score the properties never set shows as -1 rather than passing
    /// as 0.
    /// </summary>
    static int[] Scores(Fisobs.Properties.ItemProperties properties)
    {
        int collect = -1, pickup = -1, use = -1;
        properties.ScavCollectScore(null, ref collect);
        properties.ScavWeaponPickupScore(null, ref pickup);
        properties.ScavWeaponUseScore(null, ref use);
        return new[] { collect, pickup, use };
    }

    [Fact]
    public void SandboxIconsNameTheirSpritesInWhiteAndOnlyLauncherAndMiniUnlock()
    {
        Play.NewRoom();
        foreach (var type in Shells.Prepend(FatManFisob.FatManType))
        {
            var fisob = Content.Registered[type];
            // The icon's sprite name is "icon_" followed by the type's value, which matches the
            // icon names DrawingTests expects the atlases to hold.
            Assert.Equal("icon_" + type, fisob.Icon.SpriteName(fisob.Icon.Data(null)));
            Assert.Equal(Color.white, fisob.Icon.SpriteColor(0));
            // Only the launcher and the mini shell are expected to have one sandbox unlock and a
            // linear cost of 0.35; the region and game shells have no unlock and a cost of 0.
            bool unlocks = type == FatManFisob.FatManType || type == MiniNukeFisob.NukeType;
            Assert.Equal(unlocks ? 1 : 0, fisob.SandboxUnlocks.Count);
            Assert.Equal(unlocks ? 0.35f : 0f, fisob.SandboxPerformanceCost.Linear);
        }
    }
}
