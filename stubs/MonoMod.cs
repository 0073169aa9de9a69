// Stand-in for MonoMod: the hook events that HookGen generates into the On namespace, and the
// helper that chains added hooks around a method's own body, as the runtime detours do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MonoMod.RuntimeDetour
{
    public static class HookChain
    {
        /// <summary>
        /// Wraps body in every hook, in the order they were added, so the last added runs first
        /// and each hook's orig calls the one added before it.
        /// </summary>
        public static TOrig Chain<THook, TOrig>(IEnumerable<THook> hooks, TOrig body, Func<THook, TOrig, TOrig> wrap)
        {
            foreach (var hook in hooks)
            {
                body = wrap(hook, body);
            }
            return body;
        }
    }
}

namespace On
{
    using MonoMod.RuntimeDetour;

    public static class RainWorld
    {
        public delegate void orig_PostModsInit(global::RainWorld self);
        public delegate void hook_PostModsInit(orig_PostModsInit orig, global::RainWorld self);

        private static readonly List<hook_PostModsInit> postModsInit = new();

        public static event hook_PostModsInit PostModsInit { add => postModsInit.Add(value); remove => postModsInit.Remove(value); }

        internal static void CallPostModsInit(global::RainWorld self, orig_PostModsInit body) =>
            HookChain.Chain(postModsInit, body, (hook, orig) => s => hook(orig, s))(self);
    }

    public static class AbstractPhysicalObject
    {
        public delegate void orig_Realize(global::AbstractPhysicalObject self);
        public delegate void hook_Realize(orig_Realize orig, global::AbstractPhysicalObject self);

        private static readonly List<hook_Realize> realize = new();

        public static event hook_Realize Realize { add => realize.Add(value); remove => realize.Remove(value); }

        internal static void CallRealize(global::AbstractPhysicalObject self, orig_Realize body) =>
            HookChain.Chain(realize, body, (hook, orig) => s => hook(orig, s))(self);
    }

    public static class Scavenger
    {
        public delegate void orig_Throw(global::Scavenger self, Vector2 throwDir);
        public delegate void hook_Throw(orig_Throw orig, global::Scavenger self, Vector2 throwDir);

        private static readonly List<hook_Throw> throwHooks = new();

        public static event hook_Throw Throw { add => throwHooks.Add(value); remove => throwHooks.Remove(value); }

        internal static void CallThrow(global::Scavenger self, Vector2 throwDir, orig_Throw body) =>
            HookChain.Chain(throwHooks, body, (hook, orig) => (s, dir) => hook(orig, s, dir))(self, throwDir);
    }

    public static class VultureGrub
    {
        public delegate void orig_Update(global::VultureGrub self, bool eu);
    }
}
