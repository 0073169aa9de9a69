/*
 * Fisobs registration for the launcher: its object type, a sandbox unlock with a performance cost,
 * and a white icon. Parse rebuilds an AbstractFatMan from save data, restoring loadedNuke from the
 * integer that AbstractFatMan.ToString wrote.
 */
using Fisobs.Core;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;

namespace FatMan;

public class FatManFisob : Fisob
{
    public static readonly AbstractPhysicalObject.AbstractObjectType FatManType = new("FatMan", true);
    public static readonly MultiplayerUnlocks.SandboxUnlockID FatManUnlock = new("FatManUnlock", true);

    public FatManFisob() : base(FatManType)
    {
        SandboxPerformanceCost = new SandboxPerformanceCost(0.35f, 0f);
        RegisterUnlock(FatManUnlock, parent: null);
        Icon = new FatManIcon();
    }

    public override AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData,
        SandboxUnlock? unlock)
    {
        string customData = entitySaveData.CustomData;
        // Missing custom data, or text that is not an integer, both load an empty launcher; "2"
        // loads a Region shell.
        if (string.IsNullOrEmpty(customData)) customData = "0";
        
        var abs = new AbstractFatMan(world, entitySaveData.Pos, entitySaveData.ID);
        abs.loadedNuke = (AbstractFatMan.NukeType)(int.TryParse(customData, out int v) ? v : 0);
        return abs;
    }

    /// <summary>
    /// Each realized launcher gets its own properties object, since the scores depend on that
    /// launcher's loaded shell.
    /// </summary>
    public override ItemProperties Properties(PhysicalObject forObject) => new FatManProperties(forObject as FatMan);
    
    public class FatManIcon : Icon // You can also create custom icon logic if needed
    {
        public override int Data(AbstractPhysicalObject apo)
            => 0;

        public override Color SpriteColor(int data)
            => Color.white;

        public override string SpriteName(int data)
            => "icon_FatMan"; // Name of the icon in the sprite atlas
    }
}
