using System;
using HarmonyLib;
using RimWorld;
using Verse;
using Verse.AI;

namespace YourModNamespace
{
    /// <summary>
    /// Prefix on Toils_Ingest.TryFindChairOrSpot. Returning true runs the original; returning false
    /// skips it, and the caller gets the cell and __result set here.
    /// </summary>
    [HarmonyPatch(typeof(Toils_Ingest))]
    [HarmonyPatch("TryFindChairOrSpot")]
    public static class TryFindChairOrSpot_Patch
    {
        [HarmonyPrefix]
        private static bool Prefix(Pawn pawn, Thing ingestible, ref IntVec3 cell, ref bool __result)
        {
            // Without a pawn or food there is nothing to judge, so the original decides.
            if (pawn == null || ingestible == null)
            {
                return true; // run vanilla code
            }

            // Determine the search radius the same way vanilla does.
            float chairSearchRadius = 0f;

            if (ingestible.def?.ingestible != null)
            {
                chairSearchRadius = ingestible.def.ingestible.chairSearchRadius;
            }
            else if (ingestible is Building_NutrientPasteDispenser dispenser)
            {
                var dispensableDef = dispenser.DispensableDef;
                if (dispensableDef?.ingestible != null)
                {
                    chairSearchRadius = dispensableDef.ingestible.chairSearchRadius;
                }
            }

            // Check sittable/spot as vanilla does – first priority.
            if (chairSearchRadius > 0f)
            {
                // Only the existence of a seat matters here. The found thing is discarded and
                // vanilla picks the seat itself.
                Thing chair = GenClosest.ClosestThingReachable(
                    pawn.Position,
                    pawn.Map,
                    ThingRequest.ForGroup(ThingRequestGroup.BuildingArtificial),
                    PathEndMode.OnCell,
                    TraverseParms.For(
                        pawn,
                        Danger.Deadly,
                        TraverseMode.ByPawn),
                    chairSearchRadius,
                    t =>
                    {
                        if (t == null || t.def.building == null || !t.def.building.isSittable)
                        {
                            return false;
                        }

                        // The path may cross Deadly cells, but the seat must have danger None.
                        return t.Position.GetDangerFor(pawn, t.Map) == Danger.None;
                    });

                if (chair != null)
                {
                    // Let vanilla use its normal chair selection path.
                    return true; // call original TryFindChairOrSpot
                }
            }

            // No suitable sittable/spot found.
            // If the pawn's current cell is safe for ingesting, just use it (standing still).
            IntVec3 here = pawn.Position;
            bool useCurrentCell = false;

            try
            {
                // Basic sanity checks: valid + walkable + not forbidden + reservable + currently safe
                if (here.IsValid &&
                    GenGrid.Walkable(here, pawn.Map) &&
                    !here.IsForbidden(pawn) &&
                    ReservationUtility.CanReserveSittableOrSpot(pawn, here, false))
                {
                    if (here.GetDangerFor(pawn, pawn.Map) == Danger.None)
                    {
                        useCurrentCell = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in these checks leaves the choice to the original.
                Log.Warning("Patch_ToilsIngest_PreferStandStill: exception while checking current cell suitability: " + ex);
                return true;
            }

            if (useCurrentCell)
            {
                // Safe: use it as a spot and stand still
                cell = here;
                __result = true;
                return false; // skip original TryFindChairOrSpot because we've handled it
            }

            // Otherwise, fall back to vanilla behavior.
            return true;
        }
    }
}
