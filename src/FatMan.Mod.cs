/*
 * Plugin entry point: OnEnable registers the launcher and the three shell types with Fisobs and
 * installs three hooks. Once mods have initialised, two Futile atlases are loaded. Realize is
 * patched so that an abstract object with one of the four types, but not of the matching subclass,
 * is swapped for one that is. A scavenger holding a loaded launcher starts it firing instead of
 * throwing.
 */
using System.Security.Permissions;
using BepInEx;
using Fisobs.Core;

namespace FatMan;

[BepInDependency("fisobs", BepInDependency.DependencyFlags.SoftDependency)]
[BepInDependency("Dino.DinoLib", BepInDependency.DependencyFlags.SoftDependency)]
[BepInPlugin(GUID, Name, Version)]
public class FatManMain : BaseUnityPlugin
{
	public const string GUID = "Dino.FatMan";
	public const string Name = "Fat Man";
	public const string Version = "1.0.0";
	public static bool test;
	/// <summary>
	/// Hooks are attached and Fisobs types registered once, when the plugin is enabled.
	/// </summary>
	public void OnEnable()
	{
		On.RainWorld.PostModsInit += PostModsInitHook;
		On.AbstractPhysicalObject.Realize += RealizeHook;
        On.Scavenger.Throw += ScavThrowHook;
		
		Content.Register(new FatManFisob());
		Content.Register(new MiniNukeFisob());
		Content.Register(new RegionNukeFisob());
		Content.Register(new GameNukeFisob());
	}
	

	/// <summary>
	/// A throw only becomes a shot when the first grasp holds a FatMan with a shell loaded that is
	/// not already firing; FatMan.Update then runs the shot. Any other throw falls through to the
	/// vanilla code.
	/// </summary>
	public void ScavThrowHook(On.Scavenger.orig_Throw orig, Scavenger self, Vector2 throwDir)
	{
		if (self.grasps[0] is not null && self.grasps[0].grabbed is FatMan item && item.Abstr.loadedNuke != AbstractFatMan.NukeType.None && !item.firing)
		{
			self.room.PlaySound(SoundID.Slugcat_Throw_Creature, item.firstChunk, false, 2f, 0.7f);
			item.firing = true;
		}
		else
		{
			orig(self, throwDir);
		}
	}
    

    /// <summary>
    /// After a vulture grub has called a vulture, spawns one MiniNuke 3000 units above it and sets
    /// it shooting; the static test flag limits this to the first time per session.
    /// </summary>
    void TestMemeHook(On.VultureGrub.orig_Update orig, VultureGrub self, bool eu)
    {
	    orig(self, eu);
	    if (self.vultureCalled && !test)
	    {
		    test = true;
		    var abstractMini = new AbstractMiniNuke(self.room.world, self.room.GetWorldCoordinate(self.firstChunk.pos + Vector2.up * 3000), self.room.game.GetNewID());
		    self.room.abstractRoom.AddEntity(abstractMini);
		    abstractMini.RealizeInRoom();
		    MiniNuke mini = abstractMini.realizedObject as MiniNuke;
		    mini.Shooting = true;
	    }
    }
	
	/// <summary>
	/// orig runs first, so the atlases load after every mod has initialised.
	/// </summary>
	private void PostModsInitHook(On.RainWorld.orig_PostModsInit orig, RainWorld self)
	{
		orig(self);
		Futile.atlasManager.LoadAtlas("Atlases/FatManAtlas");
		Futile.atlasManager.LoadAtlas("Atlases/FatManIcons");
	}
	/// <summary>
	/// Runs after the vanilla Realize. If nothing was realized and the object carries one of the
	/// four types but is a plain AbstractPhysicalObject, it is removed from its room and replaced
	/// by the matching subclass with the same world, position and ID, which then realizes itself.
	/// An object's type equals at most one of the four, so at most one branch acts.
	/// </summary>
	private void RealizeHook(On.AbstractPhysicalObject.orig_Realize orig, AbstractPhysicalObject self)
	{
		orig(self);
		if (self.realizedObject is null && self.type == FatManFisob.FatManType && self is not AbstractFatMan)
		{
			self.Room.RemoveEntity(self);
			var replacement = new AbstractFatMan(self.world, self.pos, self.ID);
			self.Room.AddEntity(replacement);
			replacement.RealizeInRoom();
		}
		if (self.realizedObject is null && self.type == MiniNukeFisob.NukeType && self is not AbstractMiniNuke)
		{
			self.Room.RemoveEntity(self);
			var replacement = new AbstractMiniNuke(self.world, self.pos, self.ID);
			self.Room.AddEntity(replacement);
			replacement.RealizeInRoom();
		}
		if (self.realizedObject is null && self.type == RegionNukeFisob.NukeType && self is not AbstractRegionNuke)
		{
			self.Room.RemoveEntity(self);
			var replacement = new AbstractRegionNuke(self.world, self.pos, self.ID);
			self.Room.AddEntity(replacement);
			replacement.RealizeInRoom();
		}
		if (self.realizedObject is null && self.type == GameNukeFisob.NukeType && self is not AbstractGameNuke)
		{
			self.Room.RemoveEntity(self);
			var replacement = new AbstractGameNuke(self.world, self.pos, self.ID);
			self.Room.AddEntity(replacement);
			replacement.RealizeInRoom();
		}
	}
}
