/*
 * A world process whose Update steps through every room of its world by absolute index, starting
 * at firstRoomIndex.
 */
using RWCustom;
using MonoMod.RuntimeDetour;
using BepInEx;
using System.Security.Permissions;
using System.Security;
using Fisobs;
using Fisobs.Sandbox;
using Fisobs.Core;
using UnityEngine;

namespace FatMan
{
    public class Radiation : World.WorldProcess
    {
        public Radiation(World world) : base(world)
        {
        }

        public override void Update()
        {
            for (int j = 0; j < world.NumberOfRooms; j++)
            {
                // World room indices start at firstRoomIndex, not 0, so the loop counter is
                // offset.
                int room = j + world.firstRoomIndex;
            }
        }
    }
}
