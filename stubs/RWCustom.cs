// Stand-in for the game's RWCustom helpers: angles to vectors, random unit vectors, directions
// and integer tile vectors.
using System;
using UnityEngine;

namespace RWCustom
{
    public struct IntVector2
    {
        public int x, y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public static class Custom
    {
        /// <summary>0 degrees points up, 90 right.</summary>
        public static Vector2 DegToVec(float ang)
        {
            double rad = ang * Math.PI / 180.0;
            return new Vector2((float)Math.Sin(rad), (float)Math.Cos(rad));
        }

        /// <summary>A random vector of length 1.</summary>
        public static Vector2 RNV() => DegToVec(UnityEngine.Random.value * 360f);

        public static Vector2 DirVec(Vector2 from, Vector2 to) => (to - from).normalized;
    }
}
