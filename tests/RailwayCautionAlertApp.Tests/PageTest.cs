// Page tests: the Web project's App (router, MainLayout, page) rendered with the app's own
// services, talking to the API server stand-in hosted in-process.
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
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
        cut.WaitForAssertion(() => Assert.Contains(Field(cut, label, index).Children, x => x.TextContent.StartsWith(text)));
        Act(cut, () =>
        {
            var select = Field(cut, label, index);
            return select.ChangeAsync(new ChangeEventArgs { Value = select.Children.First(x => x.TextContent.StartsWith(text)).GetAttribute("value") });
        });
    }

    /// <summary>Types <paramref name="text"/> into the field whose label reads <paramref name="label"/>.</summary>
    protected static void Enter(IRenderedComponent<App> cut, string label, string text)
        => Enter(cut, () => Field(cut, label), text);

    protected static void Enter(IRenderedComponent<App> cut, Func<IElement> find, string text)
        => Act(cut, () => find().ChangeAsync(new ChangeEventArgs { Value = text }));

    protected static void Click(IRenderedComponent<App> cut, string text, int index = 0)
        => Act(cut, () => cut.FindAll("button, .btn").Where(x => x.TextContent.Trim() == text).ElementAt(index).ClickAsync(new()));

    /// <summary>Clicks the button reading <paramref name="text"/> in the table row that shows <paramref name="rowText"/>.</summary>
    protected static void ClickInRow(IRenderedComponent<App> cut, string rowText, string text)
        => Act(cut, () => Row(cut, rowText).QuerySelectorAll("button").First(x => x.TextContent.Trim() == text).ClickAsync(new()));

    protected static void Submit(IRenderedComponent<App> cut) => Act(cut, () => cut.Find("form").SubmitAsync());

    /// <summary>
    /// Finds an element and raises its event in one step on the renderer's thread, so no render comes
    /// between (a render drops the found element's handler), then waits until the app has handled it.
    /// </summary>
    static void Act(IRenderedComponent<App> cut, Func<Task> action) => cut.InvokeAsync(action).GetAwaiter().GetResult();

    protected static void WaitFor(IRenderedComponent<App> cut, string text)
        => cut.WaitForAssertion(() => Assert.Contains(text, cut.Markup), TimeSpan.FromSeconds(10));

    /// <summary>The table row that shows <paramref name="text"/>.</summary>
    protected static IElement Row(IRenderedComponent<App> cut, string text)
        => cut.FindAll("tr").First(x => x.TextContent.Contains(text));

    /// <summary>Saves a setup row (Code generated) through the API and answers its Id.</summary>
    protected static async Task<string> SaveSetupAsync(int paramTypeId, string name, string refIdInfo = "{}")
        => (await ApiAsync("api/setupparam/save", new { Id = 0, ParamTypeId = paramTypeId, Code = "~R~K~", Name = name, IsActive = true, RefIdInfo = refIdInfo }))!["Id"]!.ToString();

    static HttpClient admin;

    /// <summary>Posts to the API as the administrator and answers the Result.</summary>
    protected static async Task<JsonNode> ApiAsync(string url, object body)
    {
        if (admin == null)
        {
            var signIn = Server.CreateClient();
            var answer = await signIn.PostAsJsonAsync("api/Account/login", new LoginModel { UserName = "admin", Password = "Admin@123" });
            signIn.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", JsonNode.Parse(await answer.Content.ReadAsStringAsync())!["Result"]!["Token"]!.ToString());
            admin = signIn;
        }
        var response = await admin.PostAsJsonAsync(url, body);
        return JsonNode.Parse(await response.Content.ReadAsStringAsync())!["Result"];
    }

}
