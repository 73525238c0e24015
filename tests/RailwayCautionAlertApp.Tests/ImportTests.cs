// CSV imports of signals, OHE masts and speed alerts, signed in as the administrator.
namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Each import test creates its own stations and codes, then uploads CSV text through the page's
/// Import dialog.
/// </summary>
public class ImportTests : PageTest
{
    [Theory]
    [InlineData("/checkpoint", "signals.csv")]
    [InlineData("/mast", "masts.csv")]
    [InlineData("/speedalert", "speedalerts.csv")]
    public async Task Import_ReadmeExample_ShowsItsRowInTheGrid(string url, string file)
    {
        await SignInAsync();
        string a = Unique("A"), b = Unique("B"), icon = Unique("I"), route = Unique("R");
        var (ia, ib) = (await Station(a), await Station(b));
        // Signals name an icon and speed alerts name a route, so those rows must exist before the
        // CSV refers to them.
        if (url == "/checkpoint") await Save(8, icon, new { SignboardTypeId = 4 }, new { Position = 3 });
        if (url == "/speedalert") await Save(11, route, new { FromStationId = ia, ToStationId = ib }, new { Direction = "U" });
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "docs", file))) dir = Path.GetDirectoryName(dir)!;
        var cut = OpenPage(url);
        Click(cut, "Import");
        // The sample file's own codes are swapped for the fresh ones, so its row points at rows
        // this test made.
        Upload(cut, File.ReadAllText(Path.Combine(dir, "docs", file)).Replace("NDLS", a).Replace("AGC", b).Replace("WB", icon).Replace("R1", route));
        Submit(cut, "importModalWindow");
        Toast(cut, "Data imported successfuly!");
        // The first three cells show both stations with their codes in brackets, and the direction
        // as Up.
        Assert.Equal([$"{a} Jn ({a})", $"{b} Jn ({b})", "Up"], RowOf(cut, $"({a})")[..3]);
    }

    [Theory]
    [InlineData("/checkpoint", "F,T,D,I,La,Lo,P\n{0},{0},U,{1},28.6,77.2,\n{0},{0},U,NOPE,28.6,77.2,", "Line 3: unknown icon code NOPE")]
    [InlineData("/mast", "F,T,D,M,La,Lo\n{0},{0},U,1/2,28.6,77.2\n{0},NOPE,U,1/4,28.6,77.2", "Line 3: unknown station code NOPE")]
    [InlineData("/speedalert", "R,F,T,FM,TM,S,W,D\n{2},{0},{0},1/2,1/4,30,true,x\nNOPE,{0},{0},1/2,1/4,30,true,x", "Line 3: unknown route code NOPE")]
    public async Task Import_AsksForAFile_AndAnUnknownCodeImportsNothing(string url, string csv, string error)
    {
        await SignInAsync();
        string a = Unique("A"), icon = Unique("I"), route = Unique("R");
        var ia = await Station(a);
        if (url == "/checkpoint") await Save(8, icon, new { SignboardTypeId = 4 });
        if (url == "/speedalert") await Save(11, route, new { FromStationId = ia, ToStationId = ia }, new { Direction = "U" });
        var cut = OpenPage(url);
        Click(cut, "Import");
        // Submitting with no file must first show the required message.
        Submit(cut, "importModalWindow");
        WaitFor(cut, "The CSV File field is required.");
        Upload(cut, string.Format(csv, a, icon, route));
        Submit(cut, "importModalWindow");
        Toast(cut, error);
        Assert.Single(cut.FindAll(".toast-body"));
        // Rows from any of the three imports are found by the FromStationId in their RefIdInfo
        // JSON, using SQLite's ->> operator.
        var imported = $"ParamTypeId in (7, 10, 12) and RefIdInfo ->> '$.FromStationId' = {ia}";
        Assert.Empty(await List("setupparam", imported));
        Assert.Empty(await List("transactionparam", imported));
    }
}
