// The setup pages: the landing list, global setups and the location setups.
namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Exercises the setup pages through the rendered App as the administrator: the /setup landing
/// list, the station page under /globalsetup/STATION, and the country, state and city pages. Tests
/// enter values, submit, and read the grid back. Some also seed parent rows or check stored rows
/// through the API. Names come from Unique, so Row and the list condition match only this test's
/// rows.
/// </summary>
public class SetupTests : PageTest
{
    [Fact]
    public async Task Setup_ListsThePages()
    {
        await SignInAsync();
        var cut = Open("/setup");
        WaitFor(cut, "Employees");
        // The administrator's landing page lists exactly twelve setup links.
        Assert.Equal(12, cut.FindAll("li a.nav-link").Count);
    }

    [Fact]
    public async Task Station_AddedThenEdited_ShowsInTheGrid()
    {
        await SignInAsync();
        var (code, name) = (Unique("S"), Unique("Station "));
        var cut = Open("/globalsetup/STATION");
        WaitFor(cut, "Stations");
        Click(cut, "Add New");
        Enter(cut, "Code", code);
        Enter(cut, "Name", name);
        Submit(cut);
        // Row takes the first tr containing the name; the code must sit in that same row.
        cut.WaitForAssertion(() => Assert.Contains(code, Row(cut, name).TextContent));

        ClickInRow(cut, name, "Edit");
        // Edit loads the saved Name back into the form.
        Assert.Equal(name, Field(cut, "Name").GetAttribute("value"));
        Enter(cut, "Name", name + " Jn");
        Submit(cut);
        WaitFor(cut, name + " Jn");
        // Editing updates in place: exactly one row still carries the code, so no second row was
        // added.
        Assert.Single(cut.FindAll("tr"), x => x.TextContent.Contains(code));
    }

    [Fact]
    public async Task Station_WithoutName_ShowsRequired_AndSavesNothing()
    {
        await SignInAsync();
        var code = Unique("S");
        var cut = Open("/globalsetup/STATION");
        WaitFor(cut, "Stations");
        Click(cut, "Add New");
        Enter(cut, "Code", code);
        Submit(cut);
        WaitFor(cut, "The Name field is required.");
        // Lists by Code through the API. An empty array proves the failed submit stored nothing.
        Assert.Empty((await ApiAsync("api/setupparam/list", new { Condition = $"Code = '{code}'" }))!.AsArray());
    }

    [Fact]
    public async Task CountryAndState_AddedThroughTheirPages_ShowInTheGrids()
    {
        await SignInAsync();
        var (country, state) = (Unique("Country "), Unique("State "));
        var cut = Open("/country");
        WaitFor(cut, "Countries");
        Click(cut, "Add New");
        Enter(cut, "Name", country);
        Submit(cut);
        WaitFor(cut, country);

        cut = Open("/state");
        Click(cut, "Add New");
        Enter(cut, "Name", state);
        // Choose waits until the new country appears among the options before selecting it.
        Choose(cut, "Country", country);
        Submit(cut);
        cut.WaitForAssertion(() => Assert.Contains(country, Row(cut, state).TextContent));
    }

    [Fact]
    public async Task City_StateListFollowsCountry_GridShowsBoth_AndEditRestoresThem()
    {
        await SignInAsync();
        var (country, state, city) = (Unique("Country "), Unique("State "), Unique("City "));
        var countryId = await SaveSetupAsync(1, country);
        // A state tied to a CountryId that no seeded country has, so it must not appear once the
        // new country is chosen.
        await SaveSetupAsync(2, Unique("Other "), "{\"CountryId\":1000000}");
        await SaveSetupAsync(2, state, $"{{\"CountryId\":{countryId}}}");
        var cut = Open("/city");
        WaitFor(cut, "Cities");
        Click(cut, "Add New");
        Enter(cut, "Name", city);
        Choose(cut, "Country", country);
        Choose(cut, "State", state);
        // State holds just two options, which leaves the "Other" state out.
        Assert.Equal(2, Field(cut, "State").Children.Length);
        Submit(cut);
        // Cell texts run together without separators, so the state name is directly followed by
        // the country name.
        cut.WaitForAssertion(() => Assert.Contains($"{state}{country}", Row(cut, city).TextContent));

        cut = Open("/city");
        cut.WaitForAssertion(() => Row(cut, city));
        ClickInRow(cut, city, "Edit");
        // The State selection is awaited because its options load only after Country is set. Then
        // both selections must match the saved city.
        cut.WaitForAssertion(() => Assert.Equal(state, Field(cut, "State").QuerySelector("option[selected]")?.TextContent));
        Assert.Equal(country, Field(cut, "Country").QuerySelector("option[selected]")!.TextContent);
    }
}
