/*
 * Item rules for the launcher: it cannot be thrown, needs two hands, and scavengers value it only
 * while a shell is loaded, scoring 10 for collecting, picking up and using it, and 0 when empty.
 */
using Fisobs.Properties;

namespace FatMan;

public class FatManProperties : ItemProperties
{
    public FatMan forObject;
    public override void Throwable(Player player, ref bool throwable)
    {
        // The throw button is read by FatMan.Update to fire instead, so the launcher itself never
        // leaves the hand this way.
        throwable = false; 
    }

    public override void ScavCollectScore(Scavenger scavenger, ref int score)
    {
        score = forObject.Abstr.loadedNuke is AbstractFatMan.NukeType.None ? 0 : 10; // similar to weapons
    }

    public override void ScavWeaponPickupScore(Scavenger scav, ref int score)
    {
        score = forObject.Abstr.loadedNuke is AbstractFatMan.NukeType.None ? 0 : 10; // similar to weapons
    }

    public override void ScavWeaponUseScore(Scavenger scav, ref int score)
    {
        score = forObject.Abstr.loadedNuke is AbstractFatMan.NukeType.None ? 0 : 10;  // similar to weapons
    }

    public FatManProperties(FatMan fatMan)
    {
        forObject = fatMan;
    }
    
    public override void Grabability(Player player, ref Player.ObjectGrabability grabability)
    {
        grabability = Player.ObjectGrabability.TwoHands;
    }
}
