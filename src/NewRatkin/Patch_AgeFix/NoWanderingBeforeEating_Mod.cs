/*
 * Applies the assembly's Harmony patches once, when the game constructs this mod during loading.
 */
using HarmonyLib;
using Verse;

namespace NewRatkin.Patch_AgeFix
{
    // Initializes Harmony when the mod loads
    public class NoWanderingBeforeEating_Mod : Mod
    {
        public NoWanderingBeforeEating_Mod(ModContentPack content)
            : base(content)
        {
            // The ID marks which patches belong to this mod, so they can be found or removed
            // later.
            var harmony = new Harmony("NoWanderingBeforeEating");
            harmony.PatchAll();
        }
    }
}
