// Stands in for the parts of the game that the mod calls, on a map built from rows of text; it is not the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RimWorld;
using Verse;
using Verse.AI;

namespace Verse
{
    public static class Root
    {
        public static void Main(string[] args)
        {
            foreach (string dll in Directory.GetFiles("Assemblies", "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(dll).GetTypes().Where(t => t.IsSubclassOf(typeof(Mod))))
                {
                    Activator.CreateInstance(type, new ModContentPack());
                }
            }
            var map = new Map(File.ReadAllLines(args[0]));
            var food = new Thing { def = new ThingDef { ingestible = new IngestibleProperties { chairSearchRadius = float.Parse(args[1]) } } };
            Console.WriteLine(Toils_Ingest.TryFindChairOrSpot(map.pawn, food, out IntVec3 cell) ? "Eats at " + cell : "The pawn found no place.");
        }
    }

    public class ModContentPack { }
    public abstract class Mod { protected Mod(ModContentPack content) { } }
    public class Thing { public ThingDef def; public IntVec3 Position; public Map Map; }
    public class Pawn : Thing { }
    public class ThingDef { public IngestibleProperties ingestible; public BuildingProperties building; }
    public class IngestibleProperties { public float chairSearchRadius; }
    public class BuildingProperties { public bool isSittable; }
    public enum Danger { None, Deadly }
    public enum TraverseMode { ByPawn }
    public enum ThingRequestGroup { BuildingArtificial }
    public struct ThingRequest { public static ThingRequest ForGroup(ThingRequestGroup group) => new ThingRequest(); }
    public struct TraverseParms { public static TraverseParms For(Pawn pawn, Danger maxDanger, TraverseMode mode) => new TraverseParms(); }
    public static class Log { public static void Warning(string text) => Console.WriteLine(text); }

    public struct IntVec3
    {
        public int x, y, z;
        public IntVec3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public bool IsValid => y >= 0;
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public static class GenGrid
    {
        public static bool Walkable(this IntVec3 c, Map map) => map[c] != '#';
        public static bool IsForbidden(this IntVec3 c, Pawn pawn) => pawn.Map[c] == 'F';
        public static Danger GetDangerFor(this IntVec3 c, Pawn pawn, Map map) => "Dc".Contains(map[c]) ? Danger.Deadly : Danger.None;
    }

    public static class GenClosest
    {
        /// <summary>
        /// Unlike the game, this ignores the request, path end mode and traverse parameters and
        /// checks no path; it measures only straight-line distance on x and z.
        /// </summary>
        public static Thing ClosestThingReachable(IntVec3 root, Map map, ThingRequest thingReq, PathEndMode peMode, TraverseParms traverseParams, float maxDistance, Predicate<Thing> validator)
        {
            Func<Thing, double> distance = t => Math.Sqrt(Math.Pow(t.Position.x - root.x, 2) + Math.Pow(t.Position.z - root.z, 2));
            return map.things.Where(t => distance(t) <= maxDistance && validator(t)).OrderBy(distance).FirstOrDefault();
        }
    }

    // Rows of text, x along a row and z down the rows: '#' wall, 'F' forbidden, 'R' reserved, 'D' deadly,
    // 'C' a seat, 'c' a seat on a deadly cell, any other character safe floor. The pawn stands on the first cell.
    public class Map
    {
        private readonly string[] rows;
        public readonly List<Thing> things = new List<Thing>();
        public readonly Pawn pawn;

        public Map(params string[] rows)
        {
            this.rows = rows;
            pawn = new Pawn { Position = new IntVec3(0, 0, 0), Map = this };
            for (int z = 0; z < rows.Length; z++)
            {
                for (int x = 0; x < rows[z].Length; x++)
                {
                    if (char.ToUpper(rows[z][x]) == 'C')
                    {
                        var seat = new ThingDef { building = new BuildingProperties { isSittable = true } };
                        things.Add(new Thing { def = seat, Position = new IntVec3(x, 0, z), Map = this });
                    }
                }
            }
        }

        public char this[IntVec3 c] => rows[c.z][c.x];
    }
}

namespace Verse.AI
{
    public enum PathEndMode { OnCell }

    public static class ReservationUtility
    {
        public static bool CanReserveSittableOrSpot(Pawn pawn, IntVec3 exactSittingPos, bool ignoreOtherReservations) => ignoreOtherReservations || pawn.Map[exactSittingPos] != 'R';
    }
}

namespace RimWorld
{
    public class Building_NutrientPasteDispenser : Thing { public ThingDef DispensableDef; }

    public static class Toils_Ingest
    {
        public static bool TryFindChairOrSpot(Pawn pawn, Thing ingestible, out IntVec3 cell)
        {
            // Unlike the game's method, which searches within the food's chair search radius for a
            // reachable, reservable, unforbidden seat, this stub ignores the food and its radius
            // and returns the first seat on the map with no checks, or an invalid cell when there
            // is none.
            Thing seat = pawn.Map.things.FirstOrDefault();
            cell = seat?.Position ?? new IntVec3(0, -1, 0);
            return seat != null;
        }
    }
}
