/*
 * Fisobs registration for the game shell: its object type and a white icon. Parse ignores custom
 * data and rebuilds a plain AbstractGameNuke at the saved position and ID. All game shells share
 * one NukeProperties instance, which holds no per-object state.
 */
using Fisobs.Core;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;

namespace FatMan;

public class GameNukeFisob : Fisob
{

    /// <summary>
    /// One shared instance is enough, because NukeProperties returns the same values for every
    /// object.
    /// </summary>
    private NukeProperties properties = new NukeProperties();
    public static readonly AbstractPhysicalObject.AbstractObjectType NukeType = new("FatManGameNuke", true);
    public static readonly MultiplayerUnlocks.SandboxUnlockID Unlock = new("FatManGameNukeUnlock", true);

    public GameNukeFisob() : base(NukeType)
    {
        Icon = new NukeIcon();
    }

    public override AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData,
        SandboxUnlock? unlock)
    {
        return new AbstractGameNuke(world, entitySaveData.Pos, entitySaveData.ID);
    }

    public override ItemProperties Properties(PhysicalObject forObject) => properties;
    
    public class NukeIcon : Icon // You can also create custom icon logic if needed
    {
        public override int Data(AbstractPhysicalObject apo)
            => 0;

        public override Color SpriteColor(int data)
            => Color.white;

        public override string SpriteName(int data)
            => "icon_FatManGameNuke"; // Name of the icon in the sprite atlas
    }
}
