/*
 * Fisobs registration for the mini shell: its object type, a sandbox unlock with a performance
 * cost of 0.35, and a white icon. Parse ignores custom data and rebuilds an AbstractMiniNuke at
 * the saved position and ID. All mini shells share one NukeProperties instance.
 */
using Fisobs.Core;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;

namespace FatMan;

public class MiniNukeFisob : Fisob
{

    private NukeProperties properties = new NukeProperties();
    public static readonly AbstractPhysicalObject.AbstractObjectType NukeType = new("FatManMiniNuke", true);
    public static readonly MultiplayerUnlocks.SandboxUnlockID Unlock = new("FatManMiniNukeUnlock", true);

    public MiniNukeFisob() : base(NukeType)
    {
        SandboxPerformanceCost = new SandboxPerformanceCost(0.35f, 0f);
        // With no parent the unlock does not depend on any other unlock being earned first.
        RegisterUnlock(Unlock, parent: null);
        Icon = new NukeIcon();
    }

    public override AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData,
        SandboxUnlock? unlock)
    {
        return new AbstractMiniNuke(world, entitySaveData.Pos, entitySaveData.ID);
    }

    public override ItemProperties Properties(PhysicalObject forObject) => properties;
    
    public class NukeIcon : Icon // You can also create custom icon logic if needed
    {
        public override int Data(AbstractPhysicalObject apo)
            => 0;

        public override Color SpriteColor(int data)
            => Color.white;

        public override string SpriteName(int data)
            => "icon_FatManMiniNuke"; // Name of the icon in the sprite atlas
    }
}
