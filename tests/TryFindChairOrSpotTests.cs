/*
 * Tests which cell a pawn is sent to eat at by comparing strings from TryFindChairOrSpot; the
 * static constructor builds the mod once before any test, and each case draws its map as one text
 * row.
 */
using System;
using System.IO;
using NewRatkin.Patch_AgeFix;
using RimWorld;
using Verse;
using Xunit;

public class TryFindChairOrSpotTests
{
    static TryFindChairOrSpotTests() => new NoWanderingBeforeEating_Mod(new ModContentPack());

    private static ThingDef Food(float radius) => new ThingDef { ingestible = new IngestibleProperties { chairSearchRadius = radius } };

    private static string Eat(Pawn pawn, Thing food) => Toils_Ingest.TryFindChairOrSpot(pawn, food, out IntVec3 cell) ? cell.ToString() : "none";

    [Theory]
    [InlineData("..C", 1f, "(0, 0, 0)")]
    [InlineData("..C", 3f, "(2, 0, 0)")]
    [InlineData("..c", 3f, "(0, 0, 0)")]
    [InlineData("F.C", 1f, "(2, 0, 0)")]
    [InlineData("R.C", 1f, "(2, 0, 0)")]
    [InlineData("D.C", 1f, "(2, 0, 0)")]
    [InlineData("#.C", 1f, "(2, 0, 0)")]
    public void EatsOnItsOwnCellOnlyWithNoSafeSeatInReach(string row, float radius, string expected)
    {
        // With '..C' the seat is two cells away, so radius 1 keeps the pawn at (0, 0, 0) and
        // radius 3 reaches the seat; when the pawn's own cell is unsafe, the seat is expected even
        // at radius 1.
        Assert.Equal(expected, Eat(new Map(row).pawn, new Thing { def = Food(radius) }));
    }

    [Fact]
    public void DispenserFoodTakesItsDispensableDefsRadius()
    {
        var map = new Map("..C");
        var dispenser = new Building_NutrientPasteDispenser { def = new ThingDef(), DispensableDef = Food(3f) };
        Assert.Equal("(2, 0, 0)", Eat(map.pawn, dispenser));
    }

    [Fact]
    public void CheckThatThrowsIsLoggedAndLeftToTheGame()
    {
        var map = new Map(".C");
        // Off the one-row map, any lookup of the pawn's cell throws IndexOutOfRangeException; the
        // exception's name must reach the console while the stub's first seat is still returned.
        map.pawn.Position = new IntVec3(5, 0, 5);
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Assert.Equal("(1, 0, 0)", Eat(map.pawn, new Thing { def = Food(1f) }));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("IndexOutOfRangeException", output.ToString());
    }
}
