// Farm registration with an OTP, signed out.
using RailwayCautionAlertApp.Server;
using RailwayCautionAlertApp.Web;

namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Registration runs signed out. Fresh names and phone numbers keep each test's rows apart from
/// those of other tests.
/// </summary>
public class FarmTests : PageTest
{
    [Fact]
    public async Task Register_WithoutRequiredFields_ShowsTheirMessagesAndSendsNoSms()
    {
        var cut = OpenPage("/farmregistration", "Register");
        await cut.Find("form").SubmitAsync();
        WaitFor(cut, "The Farm Name field is required.");
        WaitFor(cut, "The City field is required.");
        WaitFor(cut, "The Farm Owner Name field is required.");
        WaitFor(cut, "The Mob Number field is required.");
        // An empty submit must stop at validation, so no SMS toast appears.
        Assert.Empty(cut.FindAll(".toast-body"));
    }

    [Fact]
    public async Task Register_WrongOtpIsRefused_AndBackReturnsToTheFilledForm()
    {
        var name = Unique("Farm");
        var (cut, phone) = await RegisterAsync(name);
        // This picks a code that surely differs from the stored OTP: 1001 when the real one is
        // 1000, otherwise 1000.
        cut.Find(".otpinput").Change(Otp(phone) == "1000" ? "1001" : "1000");
        Click(cut, "Verify");
        Toast(cut, "Invalid Otp!");
        Assert.DoesNotContain("Success!", cut.Markup);
        // Back on the OTP step returns to the form with the typed farm name still in place.
        await cut.FindAll(".cursor-pointer").Single(x => x.TextContent.Trim() == "Back").ClickAsync(new());
        Assert.Equal(name, Field(cut, "Farm Name").GetAttribute("value"));
    }

    [Fact]
    public async Task Register_RightOtp_ShowsSuccess_AndListsTheFarm()
    {
        var name = Unique("Farm");
        var (cut, phone) = await RegisterAsync(name);
        cut.Find(".otpinput").Change(Otp(phone));
        Click(cut, "Verify");
        WaitFor(cut, "Success!");
        // Verifying the right OTP stores exactly one farm row with that name.
        Assert.Single(await List("itemparam", $"ParamTypeId = 17 and Name = '{name}'"));
    }

    /// <summary>Fills the form with a new state, city and phone number and registers, up to the OTP step.</summary>
    async Task<(IRenderedComponent<App>, string)> RegisterAsync(string name)
    {
        // The phone number is 9 followed by nine random digits, since Next's upper bound is
        // exclusive, e.g. 9123456789.
        string state = Unique("S"), city = Unique("T"), phone = "9" + Random.Shared.Next(100000000, 999999999);
        // The id returned for the new state becomes the city's StateId, so the city is offered
        // once that state is chosen.
        await Save(3, city, new { StateId = await Save(2, state, new { CountryId = 1 }) });
        var cut = OpenPage("/farmregistration", "Register");
        Field(cut, "Farm Name").Change(name);
        Choose(cut, "State", state);
        Choose(cut, "City", city);
        Field(cut, "Farm Owner").Change("Owner");
        Field(cut, "Phone No").Change(phone);
        await cut.Find("form").SubmitAsync();
        Toast(cut, "SMS is sent to your mobile!");
        return (cut, phone);
    }

    /// <summary>The phone's latest OTP, as the SMS stand-in sent it.</summary>
    string Otp(string phone)
    {
        // The OTP is read straight from the server's store, newest row first, in place of a real
        // SMS.
        using var c = Server.Services.GetRequiredService<Store>().Open();
        return (string)Store.Scalar(c, "select Otp from otp where PhoneNo = @p0 order by Id desc", phone)!;
    }
}
