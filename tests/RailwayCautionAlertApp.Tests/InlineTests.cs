// The inline pages: rows added and edited in the grid itself.
using RailwayCautionAlertApp.Web;

namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Inline grids add and edit rows in place. Each test reopens the page after a save to check what
/// was actually stored.
/// </summary>
public class InlineTests : PageTest
{
    /// <summary>Fills the row in edit mode: its name (unless null), its list choice and, on countries, the country code.</summary>
    static void FillRow(IRenderedComponent<App> cut, string name, string option, string countryCode = null)
    {
        // A null name leaves the input empty, which the required-name test relies on.
        if (name != null)
            Enter(cut, () => cut.Find("tbody input"), name);
        // The select's options may arrive after rendering, so the test waits until the wanted text
        // is among them.
        cut.WaitForAssertion(() => Assert.Contains(cut.Find("tbody select").Children, x => x.TextContent == option));
        // The option is picked by its value attribute, which is found from the option's visible
        // text.
        Enter(cut, () => cut.Find("tbody select"), cut.Find("tbody select").Children.First(x => x.TextContent == option).GetAttribute("value"));
        // On countries, the country code is typed into the second input of the row.
        if (countryCode != null)
            Enter(cut, () => cut.FindAll("tbody input")[1], countryCode);
    }

    [Fact]
    public async Task InlineState_NewRowSaves_AndEditedNameStays()
    {
        var (country, state, old, renamed) = (Unique("Country "), Unique("State "), Unique("State "), Unique("State "));
        // The returned id is written into the state's JSON as its CountryId.
        var countryId = await SaveSetupAsync(1, country);
        await SaveSetupAsync(2, old, $"{{\"CountryId\":{countryId}}}");
        await SignInAsync();
        var cut = Open("/inlinestate");
        WaitFor(cut, old);
        Click(cut, "Add New");
        FillRow(cut, state, country);
        Click(cut, "Save");
        // Reopening renders the grid from the server again, so the check proves the row was
        // stored, not just shown.
        cut = Open("/inlinestate");
        cut.WaitForAssertion(() => Assert.Contains(country, Row(cut, state).TextContent));

        // Editing an existing row must replace its name: the old name may no longer appear
        // anywhere.
        ClickInRow(cut, old, "Edit");
        Enter(cut, () => cut.Find("tbody input"), renamed);
        Click(cut, "Save");
        cut = Open("/inlinestate");
        WaitFor(cut, renamed);
        Assert.DoesNotContain(old, cut.Markup);
    }

    [Fact]
    public async Task InlineCountry_NewRowSaves_AndEditedNameStays()
    {
        var (department, country, old, renamed) = (Unique("Dept "), Unique("Country "), Unique("Country "), Unique("Country "));
        var departmentId = await SaveSetupAsync(6, department);
        // The country is posted directly, so it has both its code in PrimaryInfo and its
        // department in RefIdInfo.
        await ApiAsync("api/setupparam/save", new { Id = 0, ParamTypeId = 1, Name = old, IsActive = true, PrimaryInfo = "{\"CountryCode\":\"CC\"}", RefIdInfo = $"{{\"DepartmentId\":{departmentId}}}" });
        await SignInAsync();
        var cut = Open("/inlinecountry");
        WaitFor(cut, old);
        Click(cut, "Add New");
        FillRow(cut, country, department, "CC");
        Click(cut, "Save");
        cut = Open("/inlinecountry");
        cut.WaitForAssertion(() => Assert.Contains(department, Row(cut, country).TextContent));

        ClickInRow(cut, old, "Edit");
        Enter(cut, () => cut.Find("tbody input"), renamed);
        Click(cut, "Save");
        cut = Open("/inlinecountry");
        WaitFor(cut, renamed);
        Assert.DoesNotContain(old, cut.Markup);
    }

    [Fact]
    public async Task InlineRows_WithoutName_ShowRequired_AndAreNotStored()
    {
        var (department, country) = (Unique("Dept "), Unique("Country "));
        await SaveSetupAsync(6, department);
        var countryId = await SaveSetupAsync(1, country);
        await SaveSetupAsync(2, Unique("State "), $"{{\"CountryId\":{countryId}}}");
        await SignInAsync();
        // Each page gets a row with only its list choice, plus a code on countries, but no name.
        foreach (var (url, option, code) in new[] { ("/inlinestate", country, null), ("/inlinecountry", department, "CC") })
        {
            var cut = Open(url);
            // The country name appears on both pages: as the state's country and as a country row.
            WaitFor(cut, country);
            Click(cut, "Add New");
            FillRow(cut, null, option, code);
            Click(cut, "Save");
            WaitFor(cut, "The Name field is required.");
        }
        // After both pages refused the save, no row with an empty name may be in the store.
        Assert.Empty((await ApiAsync("api/setupparam/list", new { Condition = "Name = ''" }))!.AsArray());
    }
}
