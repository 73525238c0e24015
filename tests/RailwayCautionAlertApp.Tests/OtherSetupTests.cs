// Routes, OHE masts, signboard icons, signals and speed alerts, signed in as the administrator.
using System.Text.Json.Nodes;

namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Each test signs in, creates the rows it needs with fresh codes, works the form, and then reads
/// the grid or the stored JSON.
/// </summary>
public class OtherSetupTests : PageTest
{
    [Fact]
    public async Task Route_SavesDirectionEndsAndPassingStationsInOrder()
    {
        await SignInAsync();
        string a = Unique("A"), b = Unique("B"), code = Unique("R");
        var (ia, ib) = (await Station(a), await Station(b));
        var cut = OpenPage("/route");
        Click(cut, "Add New");
        Field(cut, "Route Code").Change(code);
        Field(cut, "Route Name").Change(code + " line");
        Tick(cut, "DOWN");
        Choose(cut, "From Station", $"{a} Jn ({a})");
        Choose(cut, "To Station", $"{b} Jn ({b})");
        Choose(cut, "Station", $"{b} Jn ({b})");
        // Stations are added above, added at the end and removed by index. The stored
        // PassStationInfo must end up as the first station, then the second.
        await cut.Find("[title='Add Station Above']").ClickAsync(new());
        Choose(cut, "Station", $"{a} Jn ({a})");
        Click(cut, "Add Station");
        await cut.FindAll("[title='Delete Station']")[2].ClickAsync(new());
        Submit(cut);
        Toast(cut, "Saved successfully!");
        Assert.Equal([code, code + " line", "Down"], RowOf(cut, code)[..3]);
        // The route's PrimaryInfo JSON is parsed to read the StationId of each passing station in
        // stored order.
        var info = JsonNode.Parse((await List("setupparam", $"Code = '{code}'"))[0]!["PrimaryInfo"]!.ToString())!;
        Assert.Equal([ia, ib], info["PassStationInfo"]!.AsArray().Select(x => (long)x!["StationId"]!));
    }

    [Fact]
    public async Task Mast_SavesMastsBetweenStations_GridShowsNameAndCode()
    {
        await SignInAsync();
        string a = Unique("A"), b = Unique("B");
        var ia = await Station(a);
        await Station(b);
        var cut = OpenPage("/mast");
        Click(cut, "Add New");
        // Stations are chosen by their "code Jn" text. The grid shows them with the code again in
        // brackets.
        Choose(cut, "From Station", $"{a} Jn");
        Choose(cut, "To Station", $"{b} Jn");
        Tick(cut, "UP");
        Field(cut, "OHE Mast No").Change("12/3");
        Field(cut, "Latitude").Change("28.5");
        Field(cut, "Longitude").Change("77.2");
        Submit(cut);
        Toast(cut, "Saved successfully!");
        Assert.Equal([$"{a} Jn ({a})", $"{b} Jn ({b})", "Up"], RowOf(cut, $"{a} Jn ({a})")[..3]);
        // The mast number is kept quoted in PrimaryInfo; the row is found by the FromStationId in
        // its RefIdInfo.
        Assert.Contains("\"12/3\"", (await List("setupparam", $"RefIdInfo ->> '$.FromStationId' = {ia}"))[0]!["PrimaryInfo"]!.ToString());
    }

    [Fact]
    public async Task Icon_SavesTypePositionAndImage_GridShowsTypeName()
    {
        await SignInAsync();
        var code = Unique("I");
        var cut = OpenPage("/icon");
        Click(cut, "Add New");
        Field(cut, "Code").Change(code);
        Field(cut, "Name").Change(code + " board");
        Choose(cut, "Type", "Caution");
        Field(cut, "Display Position").Change("2");
        Upload(cut, "image", "sign.png");
        Submit(cut);
        Toast(cut, "Saved successfully!");
        Assert.Equal([code, code + " board", "Caution", "2"], RowOf(cut, code)[..4]);
        // UploadedFile is a list. Its first entry keeps both the original file name and the stored
        // name.
        var stored = JsonNode.Parse((await List("setupparam", $"Code = '{code}'"))[0]!["PrimaryInfo"]!.ToString())!["UploadedFile"]![0]!;
        Assert.Equal("sign.png", stored["FileName"]!.ToString());
        // The stored name must match a real file in the server's Uploads folder.
        Assert.True(File.Exists(Path.Combine(Server.Uploads, stored["StoredFileName"]!.ToString())));
    }

    [Fact]
    public async Task Checkpoint_TickedDisplayPosition_IsTypedAndRequiredNonZero()
    {
        await SignInAsync();
        string a = Unique("A"), b = Unique("B"), icon = Unique("I");
        await Station(a);
        await Station(b);
        // The icon is saved with Position 3, which the checkpoint form shows once that icon is
        // chosen.
        await Save(8, icon, new { SignboardTypeId = 4 }, new { Position = 3 });
        var cut = OpenPage("/checkpoint");
        Click(cut, "Add New");
        Choose(cut, "From Station", $"{a} Jn");
        Choose(cut, "To Station", $"{b} Jn");
        Tick(cut, "UP");
        Field(cut, "Latitude").Change("28.6");
        Field(cut, "Longitude").Change("77.2");
        Choose(cut, "Icon", $"{icon} Jn");
        Assert.Equal("3", Field(cut, "Position").GetAttribute("value"));
        // After the tick, Position is editable and a value must be typed. Submitting without
        // typing shows the required message, even though 3 was shown.
        cut.Find("[title='Change Display Position'] input").Change(true);
        Assert.False(Field(cut, "Position").HasAttribute("readonly"));
        Submit(cut);
        WaitFor(cut, "The Position field is required.");
        Field(cut, "Position").Change("5");
        Submit(cut);
        Toast(cut, "Saved successfully!");
    }

    [Fact]
    public async Task SpeedAlert_TakesStationsAndDirectionFromRoute_GridSkipsAlertsWithoutSections()
    {
        await SignInAsync();
        string a = Unique("A"), b = Unique("B"), r = Unique("R"), e = Unique("E");
        var (ia, ib, ie) = (await Station(a), await Station(b), await Station(e));
        // The route runs from the first station to the second with direction D, which the grid
        // shows as Down.
        var route = await Save(11, r, new { FromStationId = ia, ToStationId = ib }, new { Direction = "D" });
        // A second alert is stored directly with an empty SpeedLimitInfo, and its station must not
        // appear in the grid.
        await Save(12, "~S~", new { RouteId = route, FromStationId = ie, ToStationId = ie }, new { SpeedLimitInfo = Array.Empty<int>() }, "transactionparam");
        var cut = OpenPage("/speedalert");
        Click(cut, "Add New");
        Choose(cut, "Route", $"{r} Jn");
        // The stations are chosen in reverse, yet the grid lists the route's own ends in the
        // route's order.
        Choose(cut, "From Station", $"{b} Jn");
        Choose(cut, "To Station", $"{a} Jn");
        Field(cut, "From OHE Mast").Change("1/2");
        Field(cut, "To OHE Mast").Change("1/4");
        Field(cut, "Speed Limit").Change("30");
        Submit(cut);
        Toast(cut, "Saved successfully!");
        Assert.Equal([$"{a} Jn ({a})", $"{b} Jn ({b})", "Down"], RowOf(cut, $"{a} Jn ({a})")[..3]);
        // Alerts without sections are left out of the grid, so the extra station's code never
        // appears in the table.
        Assert.DoesNotContain($"({e})", cut.Find("table").TextContent);
    }
}
