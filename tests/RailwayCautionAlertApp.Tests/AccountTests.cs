// Sign-in, sign-out and the signed-in frame.
using Microsoft.AspNetCore.Components;
using SnkNetBlazor.Services;

namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Each test drives pages through the shared page base, then checks the rendered markup, the
/// navigation URI and AuthService.IsAuth.
/// </summary>
public class AccountTests : PageTest
{
    /// <summary>
    /// The URI is read on each use, so it reflects any navigation the page has made since the last
    /// read.
    /// </summary>
    string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    [Fact]
    public void Login_SignsInTheAdministratorIntoTheFrame()
    {
        var cut = Open("/login");
        WaitFor(cut, "LOGIN");
        Field(cut, "User Name").Change("admin");
        Field(cut, "Password").Change("Admin@123");
        cut.Find("form").Submit();
        WaitFor(cut, "Hi admin!");
        // A successful sign-in lands on the root URI, and the frame's menu then includes Setups.
        Assert.EndsWith("/", Uri);
        Assert.Contains("Setups", cut.Markup);
    }

    [Fact]
    public void Login_EmptyFieldsAreRequired_AndWrongPasswordIsRefused()
    {
        var cut = Open("/login");
        WaitFor(cut, "LOGIN");
        // An empty submit shows both required messages but no toast, so validation stops it before
        // any server answer is shown.
        Submit(cut);
        WaitFor(cut, "The User Name field is required.");
        Assert.Contains("The Password field is required.", cut.Markup);
        Assert.Empty(cut.FindAll(".toast-body"));

        Enter(cut, "User Name", "admin");
        Enter(cut, "Password", "wrong");
        Submit(cut);
        // A refused password surfaces as exactly one toast and leaves the session signed out.
        cut.WaitForAssertion(() => Assert.Equal("Invalid Username or Password", Assert.Single(cut.FindAll(".toast-body")).TextContent));
        Assert.False(AuthService.IsAuth);
    }

    [Fact]
    public void Login_ServerDown_ShowsTheErrorAndHidesTheOverlay()
    {
        // Both sign-in pages are run through the same failure.
        foreach (var url in new[] { "/login", "/logincopy" })
        {
            var cut = Open(url);
            WaitFor(cut, "LOGIN");
            // The in-process API server is disposed only after the form has loaded, so the failure
            // comes from the submit call itself. The spinner check confirms the overlay is hidden
            // again afterwards.
            Server.Dispose();
            Enter(cut, "User Name", "admin");
            Enter(cut, "Password", "Admin@123");
            Submit(cut);
            cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".toast-body")));
            Assert.Empty(cut.FindAll(".spinner-border"));
            Assert.False(AuthService.IsAuth);
        }
    }

    [Fact]
    public async Task LoginCopyAndLogout_SignOut()
    {
        await SignInAsync();
        var cut = Open("/logincopy");
        WaitFor(cut, "LOGIN");
        // Opening /logincopy while signed in signs the user out, so the greeting must be gone.
        Assert.False(AuthService.IsAuth);
        Assert.DoesNotContain("Hi admin!", cut.Markup);

        await SignInAsync();
        cut = Open("/logout");
        cut.WaitForAssertion(() => Assert.EndsWith("/login", Uri));
        WaitFor(cut, "LOGIN");
        Assert.False(AuthService.IsAuth);
    }

    [Fact]
    public async Task PrintUrl_DrawsOnlyTheBody()
    {
        await SignInAsync();
        var cut = Open("/print/1");
        // The print route draws the page body without the frame, so the frame title is absent.
        WaitFor(cut, "pagenotfound");
        Assert.DoesNotContain("Railway Caution Alert", cut.Markup);
    }

    [Fact]
    public async Task PlainPages_RenderInTheFrame()
    {
        await SignInAsync();
        // An unknown path falls back to the pagenotfound page inside the frame, like the real
        // pagenotfound route.
        foreach (var (url, text) in new[] { ("/dashboard", "bg-white fs-120"), ("/report", "Reports"), ("/setting", "Walthrough Video"), ("/pagenotfound", "pagenotfound"), ("/no/such/page", "pagenotfound") })
        {
            var cut = Open(url);
            WaitFor(cut, text);
            Assert.Contains("Railway Caution Alert", cut.Markup);
        }
    }

    [Fact]
    public async Task UserWithoutAdminRole_SeesNoAdminLinks_AndIsSentAwayFromEmployees()
    {
        // The role is saved with an empty MenuList and is then given to the new user through
        // RoleIds.
        var role = await ApiAsync("api/basicparam/save", new { Id = 0, ParamTypeId = 15, Code = Unique("RL"), Name = "Clerk", PrimaryInfo = "{\"MenuList\":[]}" });
        var user = Unique("clerk");
        await ApiAsync("api/personparam/customsave", new { Id = 0, ParamTypeId = 14, Code = "~R~K~", Name = "Clerk " + user, IsActive = true,
            PrimaryInfo = $"{{\"FirstName\":\"\",\"LastName\":\"\",\"UserName\":\"{user}\",\"Password\":\"Clerk@123\",\"RoleIds\":[{role!["Id"]}]}}", RefIdInfo = "{}" });
        await SignInAsync(user, "Clerk@123");

        var cut = Open("/setup");
        WaitFor(cut, $"Hi Clerk {user}!");
        Assert.Equal("AD", cut.Find(".fs-110").TextContent);
        // Without those menu codes, the dashboard, setup and employee links are left out of the
        // frame.
        Assert.Empty(cut.FindAll("a[href=dashboard], a[href=setup], a[href=employee]"));

        cut = Open("/employee");
        // Opening the employee page directly sends the user back to the root.
        cut.WaitForAssertion(() => Assert.EndsWith("/", Uri));
    }
}
