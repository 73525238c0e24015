// Page tests: the Web project's App (router, MainLayout, page) rendered with the app's own
// services, talking to the API server stand-in hosted in-process.
using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using RailwayCautionAlertApp.Web;
using SnkNetBlazor.Models;
using SnkNetBlazor.Services;
using SnkNetShared.Models;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RailwayCautionAlertApp.Tests;

public abstract class PageTest : BunitContext
{
    protected static readonly ApiServer Server = new();
    protected readonly HttpClient client = Server.CreateClient();

    protected PageTest()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton(client);
        Services.AddSnkNetBlazor();
        Services.ConfigAppServices();
        Services.GetRequiredService<AuthService>().SetLogoutAsync().GetAwaiter().GetResult();
        StaticValueService.UserInfo = new();
    }

    /// <summary>Signs in as the Login page does: the login API, then AuthService.</summary>
    protected async Task SignInAsync(string userName = "admin", string password = "Admin@123")
    {
        var response = await client.PostAsJsonAsync("api/Account/login", new LoginModel { UserName = userName, Password = password });
        var answer = await response.Content.ReadFromJsonAsync<ServerResponse<ViewUser>>();
        var user = new UserAuthInfo();
        CopyObjects.CopyTo(answer!.Result, user);
        await Services.GetRequiredService<AuthService>().LoginAsync(user);
    }

    /// <summary>Opens a URL as the browser does: the router picks the page and MainLayout frames it.</summary>
    protected IRenderedComponent<App> Open(string url)
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        return Render<App>();
    }

    protected static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..6];

    /// <summary>The input, select or textarea whose label reads <paramref name="label"/>.</summary>
    protected static IElement Field(IRenderedComponent<App> cut, string label, int index = 0)
    {
        var id = cut.FindAll("label").Where(x => x.TextContent.Trim().TrimEnd('*', ' ') == label).ElementAt(index).GetAttribute("for");
        return cut.Find("#" + id);
    }

    /// <summary>Chooses the option whose text starts with <paramref name="text"/>.</summary>
    protected static void Choose(IRenderedComponent<App> cut, string label, string text, int index = 0)
    {
        var select = Field(cut, label, index);
        cut.WaitForAssertion(() => Assert.Contains(Field(cut, label, index).Children, x => x.TextContent.StartsWith(text)));
        select = Field(cut, label, index);
        select.Change(select.Children.First(x => x.TextContent.StartsWith(text)).GetAttribute("value"));
    }

    protected static void Click(IRenderedComponent<App> cut, string text, int index = 0)
        => cut.FindAll("button, .btn").Where(x => x.TextContent.Trim() == text).ElementAt(index).Click();

    protected static void WaitFor(IRenderedComponent<App> cut, string text)
        => cut.WaitForAssertion(() => Assert.Contains(text, cut.Markup), TimeSpan.FromSeconds(10));

}
