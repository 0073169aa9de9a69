/*
 * Item rules shared by all three shells: they can be thrown, take two hands, and scavengers score
 * them 10 for collecting but 0 as weapons to pick up or use.
 */
using Fisobs.Properties;

namespace FatMan;

/// <summary>
/// Holds no state, so each shell Fisob keeps a single instance for all of its objects.
/// </summary>
public class NukeProperties : ItemProperties
{
    public override void Throwable(Player player, ref bool throwable)
    {
        throwable = true;
    }

    public override void ScavCollectScore(Scavenger scavenger, ref int score)
    {
        score = 10;
    }

    public override void ScavWeaponPickupScore(Scavenger scav, ref int score)
    {
        score = 0;
    }

    public override void ScavWeaponUseScore(Scavenger scav, ref int score)
    {
        score = 0;
    }

    public override void Grabability(Player player, ref Player.ObjectGrabability grabability)
    {
        grabability = Player.ObjectGrabability.TwoHands;
    }
}
