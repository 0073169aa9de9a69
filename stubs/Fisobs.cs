// Stand-in for the Fisobs library: it keeps each registered item type (its fisob), the fisob's
// icon, sandbox unlocks and properties, and writes and reads items' save strings, handing a
// registered type to its fisob's Parse as Fisobs makes the game do.
using System.Collections.Generic;
using Fisobs.Items;
using Fisobs.Sandbox;
using UnityEngine;

namespace Fisobs.Core
{
    public static class Content
    {
        /// <summary>Each registered fisob by the item type it serves.</summary>
        public static readonly Dictionary<AbstractPhysicalObject.AbstractObjectType, Fisob> Registered = new();

        public static void Register(Fisob fisob) => Registered[fisob.Type] = fisob;
    }

    public abstract class Icon
    {
        public abstract int Data(AbstractPhysicalObject apo);
        public abstract Color SpriteColor(int data);
        public abstract string SpriteName(int data);
    }

    public struct EntitySaveData
    {
        public AbstractPhysicalObject.AbstractObjectType Type;
        public EntityID ID;
        public WorldCoordinate Pos;
        public string CustomData;

        public EntitySaveData(AbstractPhysicalObject.AbstractObjectType type, EntityID id, WorldCoordinate pos, string customData)
        {
            Type = type;
            ID = id;
            Pos = pos;
            CustomData = customData;
        }
    }

    public static class SaveExtensions
    {
        public const string Separator = "<oA>";

        /// <summary>ID, type, position and custom data in one string.</summary>
        public static string SaveToString(this AbstractPhysicalObject self, string customData = "") =>
            string.Join(Separator, self.ID, self.type, self.pos, customData);
    }
}

namespace Fisobs.Sandbox
{
    public struct SandboxPerformanceCost
    {
        public float Linear;
        public float Exponential;

        public SandboxPerformanceCost(float linear, float exponential)
        {
            Linear = linear;
            Exponential = exponential;
        }
    }

    public class SandboxUnlock
    {
        public MultiplayerUnlocks.SandboxUnlockID Type;
        public MultiplayerUnlocks.SandboxUnlockID? Parent;

        public SandboxUnlock(MultiplayerUnlocks.SandboxUnlockID type, MultiplayerUnlocks.SandboxUnlockID? parent)
        {
            Type = type;
            Parent = parent;
        }
    }
}

namespace Fisobs.Properties
{
    /// <summary>Each answer is left as the game had it unless an item's properties change it.</summary>
    public abstract class ItemProperties
    {
        public virtual void Throwable(Player player, ref bool throwable) { }
        public virtual void ScavCollectScore(Scavenger scavenger, ref int score) { }
        public virtual void ScavWeaponPickupScore(Scavenger scav, ref int score) { }
        public virtual void ScavWeaponUseScore(Scavenger scav, ref int score) { }
        public virtual void Grabability(Player player, ref Player.ObjectGrabability grabability) { }
    }
}

namespace Fisobs.Items
{
    using Fisobs.Core;
    using Fisobs.Properties;

    public abstract class Fisob
    {
        public AbstractPhysicalObject.AbstractObjectType Type { get; }
        public Icon Icon { get; set; }
        public SandboxPerformanceCost SandboxPerformanceCost { get; set; }
        public List<SandboxUnlock> SandboxUnlocks { get; } = new();

        protected Fisob(AbstractPhysicalObject.AbstractObjectType type) => Type = type;

        public void RegisterUnlock(MultiplayerUnlocks.SandboxUnlockID type, MultiplayerUnlocks.SandboxUnlockID? parent = null) =>
            SandboxUnlocks.Add(new SandboxUnlock(type, parent));

        public abstract AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData, SandboxUnlock? unlock);

        public virtual ItemProperties Properties(PhysicalObject forObject) => null;
    }
}
