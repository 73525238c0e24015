// Page tests: the Web project's App (router, MainLayout, page) rendered with the app's own
// services, talking to the API server stand-in hosted in-process.
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Components.Forms;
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
    protected readonly ApiServer Server = new();
    protected readonly HttpClient client;

    protected PageTest()
    {
        client = Server.CreateClient();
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

    /// <summary>Submits the first form, or the one in the modal of that id.</summary>
    protected static void Submit(IRenderedComponent<App> cut, string modal = null)
        => Act(cut, () => cut.Find(modal == null ? "form" : $"#{modal} form").SubmitAsync());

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
    protected async Task<string> SaveSetupAsync(int paramTypeId, string name, string refIdInfo = "{}")
        => (await ApiAsync("api/setupparam/save", new { Id = 0, ParamTypeId = paramTypeId, Code = "~R~K~", Name = name, IsActive = true, RefIdInfo = refIdInfo }))!["Id"]!.ToString();

    HttpClient admin;

    /// <summary>Posts to the API as the administrator and answers the Result; an error answer fails the test.</summary>
    protected async Task<JsonNode> ApiAsync(string url, object body)
    {
        if (admin == null)
        {
            var signIn = Server.CreateClient();
            var login = await signIn.PostAsJsonAsync("api/Account/login", new LoginModel { UserName = "admin", Password = "Admin@123" });
            signIn.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", JsonNode.Parse(await login.Content.ReadAsStringAsync())!["Result"]!["Token"]!.ToString());
            admin = signIn;
        }
        var response = await admin.PostAsJsonAsync(url, body);
        var answer = JsonNode.Parse(await response.Content.ReadAsStringAsync())!;
        Assert.False((bool)answer["IsError"]!, answer["ErrorMessage"]?.ToString());
        return answer["Result"];
    }

    /// <summary>Saves a row named "<paramref name="code"/> Jn" and answers its Id.</summary>
    protected async Task<long> Save(int typeId, string code, object refIds = null, object primary = null, string api = "setupparam")
        => (long)(await ApiAsync($"api/{api}/save", new
        {
            Id = 0, ParamTypeId = typeId, Code = code, Name = code + " Jn",
            RefIdInfo = Json(refIds), PrimaryInfo = Json(primary),
        }))!["Id"]!;

    static string Json(object value) => System.Text.Json.JsonSerializer.Serialize(value ?? new { });

    protected Task<long> Station(string code) => Save(4, code);

    /// <summary>The rows of a table's list API under a condition.</summary>
    protected async Task<JsonArray> List(string api, string condition)
        => (JsonArray)(await ApiAsync($"api/{api}/list", new BindDataParam { Condition = condition }))!;

    /// <summary>The Fileupload of the page's first file control takes a text file and waits until it is uploaded.</summary>
    protected static void Upload(IRenderedComponent<App> cut, string text, string name = "x.csv")
    {
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText(text, name));
        WaitFor(cut, name + "</a>");
    }

    /// <summary>Opens a URL and waits until the page shows <paramref name="text"/> and its render turn is over.</summary>
    protected IRenderedComponent<App> OpenPage(string url, string text = "Add New")
    {
        var cut = Open(url);
        WaitFor(cut, text);
        cut.InvokeAsync(() => { }).GetAwaiter().GetResult(); // lets the page's first-render work finish
        return cut;
    }

    /// <summary>Ticks the check box or radio button labelled <paramref name="label"/> once it is shown.</summary>
    protected static void Tick(IRenderedComponent<App> cut, string label)
        => cut.WaitForAssertion(() => Field(cut, label).Change(true), TimeSpan.FromSeconds(10));

    protected static void Toast(IRenderedComponent<App> cut, string text)
        => cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".toast-body"), x => x.TextContent == text), TimeSpan.FromSeconds(10));

    /// <summary>The cell texts of the grid row that holds <paramref name="text"/>.</summary>
    protected static string[] RowOf(IRenderedComponent<App> cut, string text)
    {
        string[] cells = null;
        cut.WaitForAssertion(() => cells = cut.FindAll("tbody tr").Single(x => x.TextContent.Contains(text))
            .QuerySelectorAll("td").Select(x => x.TextContent.Trim()).ToArray(), TimeSpan.FromSeconds(10));
        return cells;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Server.Dispose();
    }
}
