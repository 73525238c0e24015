// Sign-in, sign-out and the signed-in frame.
using Microsoft.AspNetCore.Components;

namespace RailwayCautionAlertApp.Tests;

public class AccountTests : PageTest
{
    [Fact]
    public void Login_SignsInTheAdministratorIntoTheFrame()
    {
        var cut = Open("/login");
        WaitFor(cut, "LOGIN");
        Field(cut, "User Name").Change("admin");
        Field(cut, "Password").Change("Admin@123");
        cut.Find("form").Submit();
        WaitFor(cut, "Hi admin!");
        Assert.EndsWith("/", Services.GetRequiredService<NavigationManager>().Uri);
        Assert.Contains("Setups", cut.Markup);
    }
}
