// Customers, employees and roles, signed in as the administrator.
using System.Text.Json.Nodes;
using SnkNetBlazor.Services;

namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Drives the customer, employee and role pages through the rendered App as the administrator. Each
/// test first seeds the setup rows its page needs through the API, using Unique codes so lookups
/// match only its own rows. It then fills and submits the form and checks the toast, the grid or
/// the saved JSON. The employee test also signs out and signs back in as the new user to see what
/// that user's role leaves on the home page.
/// </summary>
public class PersonTests : PageTest
{
    [Fact]
    public async Task Customer_CountryStateCityListsFillInTurn_AndACustomerWithoutFarmIsListed()
    {
        await SignInAsync();
        string country = Unique("C"), state = Unique("S"), city = Unique("T"), name = Unique("Cust");
        // Builds the chain the dropdowns depend on: a country (type 1), then a state (type 2)
        // whose RefIdInfo holds that CountryId, then a city (type 3) with the state's Id. Save
        // names each row code + " Jn", and Choose matches by prefix, so the bare code still finds
        // it.
        var stateId = await Save(2, state, new { CountryId = await Save(1, country) });
        await Save(3, city, new { StateId = stateId });
        var cut = OpenPage("/customer");
        Click(cut, "Add New");
        Field(cut, "Name").Change(name);
        Field(cut, "Contact Number").Change("98765");
        Choose(cut, "Country", country);
        Choose(cut, "State", state);
        Choose(cut, "City", city);
        Submit(cut);
        Toast(cut, "Saved successfully!");
        // Only the first three cells are compared: an empty first cell, then Name and Contact
        // Number.
        Assert.Equal(["", name, "98765"], RowOf(cut, name)[..3]);
    }

    [Fact]
    public async Task Employee_PasswordRules_ThenSavedEmployeeSignsInWithoutSetups()
    {
        await SignInAsync();
        string role = Unique("Role"), user = Unique("u"), name = Unique("Emp");
        // A role (basicparam type 15) whose MenuList grants only DASHBOARD. This is what keeps
        // Setups away from the new employee later.
        await Save(15, role, primary: new { MenuList = new[] { "DASHBOARD" } }, api: "basicparam");
        var cut = OpenPage("/employee");
        Click(cut, "Add New");
        Field(cut, "Name").Change(name);
        Field(cut, "Username").Change(user);
        // "abc" is too short and lacks uppercase, digit and special character, so both rule
        // messages must appear.
        Field(cut, "Password").Change("abc");
        Submit(cut);
        WaitFor(cut, "Password must contain at least 7 letters");
        WaitFor(cut, "Password must contain at least 1 uppercase, lowercase, number, and special char.");
        Assert.DoesNotContain("Super Admin", Field(cut, "Role").TextContent);
        Tick(cut, role + " Jn");
        Field(cut, "Password").Change("Abc@1234");
        Field(cut, "Phone Number").Change("98765");
        Field(cut, "Email").Change(user + "@example.com");
        Submit(cut);
        Toast(cut, "Saved successfully!");
        // Logs out first so AuthService holds the new employee rather than the administrator.
        await Services.GetRequiredService<AuthService>().SetLogoutAsync();
        await SignInAsync(user, "Abc@1234");
        cut = Open("/");
        WaitFor(cut, $"Hi {name}!");
        Assert.DoesNotContain("Setups", cut.Markup);
    }

    [Fact]
    public async Task Role_SavesTickedMenuCodes_EditShowsThem_AndSuperAdminIsNotListed()
    {
        await SignInAsync();
        var code = Unique("RL");
        var cut = OpenPage("/setup/role");
        Click(cut, "Add New");
        Field(cut, "Code").Change(code);
        Field(cut, "Name").Change(code + " role");
        Tick(cut, "Routes");
        Tick(cut, "Signals");
        Submit(cut);
        Toast(cut, "Saved successfully!");
        Assert.DoesNotContain("Super Admin", cut.Find("table").TextContent);
        var saved = JsonNode.Parse((await List("basicparam", $"Code = '{code}'"))[0]!["PrimaryInfo"]!.ToString())!["MenuList"]!;
        Assert.Equal(["SETUP", "ROUTE", "CHECKPOINT"], saved.AsArray().Select(x => x!.ToString()));
        // The row's first button opens it for editing.
        await cut.FindAll("tbody tr").Single(x => x.TextContent.Contains(code)).QuerySelector("button")!.ClickAsync(new());
        // Editing must restore the ticks: Routes checked, the unticked Stations not.
        Assert.True(Field(cut, "Routes").HasAttribute("checked"));
        Assert.False(Field(cut, "Stations").HasAttribute("checked"));
        WaitFor(cut, "Setup (some)");
    }
}
