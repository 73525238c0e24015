/*
 * Shows a login page at /login: a SnkLogin form inside layout markup, whose submit sends the
 * credentials to the server. OnLoginAsync shows a loading overlay and posts the LoginModel as JSON
 * to api/Account/login. It reads a ServerResponse<ViewUser> and, on success, hides the page body,
 * builds a UserAuthInfo from the result and passes it to authService. After the first render, a
 * user who is already authenticated is sent to the site root. Failed requests and rejected
 * credentials appear as error notifications.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using RailwayCautionAlertApp.Shared.DbModels;
using SnkNetBlazor.Components;
using SnkNetBlazor.Models;
using SnkNetBlazor.Notification;
using SnkNetBlazor.Services;
using SnkNetShared.Models;
using System.Net.Http.Json;

namespace RailwayCautionAlertApp.UI.Pages.Account;

[Route("/login")]
public class Login : ComponentBase
{

    [Inject] private NotificationService notificationService { set; get; } = null!;
    [Inject] private LoadingService loadingService { set; get; } = null!;
    [Inject] private AuthService authService { set; get; } = null!;
    [Inject] private NavigationManager navigationManager { set; get; } = null!;
    [Inject] private HttpClient Http { set; get; } = null!;

    /// <summary>
    /// Gates everything except the page title. It starts true and is set false only after a
    /// successful login, so the form disappears while authService.LoginAsync runs.
    /// </summary>
    bool load = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The title is added before the load check, so it stays on the page even when the body is
        // suppressed.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Login")));
        builder.CloseComponent();

        if (!load)
            return;

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "page-container");
        builder.OpenComponent<PageAnimation>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "this-container w-100 d-flex justify-content-between align-items-center  welcome-container");
            content.AddMarkupContent(9,
                "<div class=\"text-center p-5 vh-90 vw-70 d-none d-lg-block\"></div>\r\n" +
                "<div class=\"text-center p-5 vh-90 vw-10 d-none d-xl-block\"></div>\r\n" +
                "<div class=\"text-center px-2 vh-90 d-lg-none\"></div>\r\n");
            content.AddMarkupContent(10,
                "<div class=\"d-none d-lg-block justify-content-center align-items-center\"><div></div></div>\r\n");

            content.OpenElement(11, "div");
            content.AddAttribute(12, "class", "d-flex login-box");
            content.OpenElement(13, "div");
            content.AddMarkupContent(14,
                "<div class=\"text-center py-4\"></div>\r\n" +
                "<div class=\"text-center py-4\"></div>\r\n");

            content.OpenElement(15, "div");
            content.AddAttribute(16, "class", "login-container front-container shadow-lg rounded-4 py-3 px-4");
            content.OpenElement(17, "div");
            content.AddAttribute(18, "class", "px-4");
            content.AddMarkupContent(19,
                "<div class=\"d-flex justify-content-center align-items-center\"><div class=\"px-4\"></div>\r\n" +
                "<div class=\"pos-rel\"><div class=\"pos-abs stamp\"><img src=\"/_content/RailwayCautionAlertApp.UI/images/stamp.png\"></div></div>\r\n" +
                "<div class=\"px-5\"></div></div>\r\n" +
                "<div class=\"py-3 py-lg-4\"></div>\r\n" +
                "<div class=\"py-2 fs-200 text-app\">LOGIN</div>\r\n" +
                "<div class=\"py-3\"></div>\r\n");

            content.OpenComponent<SnkLogin>(20);
            // The callback is created with this component as receiver, so Blazor re-renders this
            // page once OnLoginAsync completes.
            content.AddComponentParameter(21, "OnClickLogin", EventCallback.Factory.Create<LoginModel>(this, OnLoginAsync));
            content.CloseComponent();

            content.AddMarkupContent(22,
                "\r\n<div class=\"d-flex justify-content-between pt-2 flex-wrap b-600\"><div></div>\r\n" +
                "<div></div>\r\n" +
                "<div class=\"py-2 text-center w-100 text-dark fs-110\"></div></div>\r\n" +
                "<div class=\"py-3\"></div>");
            content.CloseElement();
            content.CloseElement();

            content.AddMarkupContent(23,
                "\r\n<div class=\"py-5\"></div>\r\n" +
                "<div class=\"text-center px-2 vh-40 d-lg-none\"><br><br><br><br><br><br></div>");
            content.CloseElement();

            content.AddMarkupContent(24, "\r\n<div class=\"vw-5\"></div>");
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected async override Task OnInitializedAsync()
    {

        await base.OnInitializedAsync();
    }
    protected override void OnAfterRender(bool firstRender)
    {
        base.OnAfterRender(firstRender);
        if (firstRender)
        {
            // The static AuthService.IsAuth is read here, not the injected instance. The check
            // runs only on the first render, and NavigateTo with forceLoad and replace both false
            // does client-side routing that adds a history entry.
            if (AuthService.IsAuth)
                navigationManager.NavigateTo("/", false, false);
        }
    }
    async Task OnLoginAsync(LoginModel model)
    {
        loadingService.Show();
        try
        {
            var resposne = await Http.PostAsJsonAsync("api/Account/login", model);
            // A non-2xx status throws HttpRequestException here, so the catch below turns HTTP
            // failures into a notification showing the exception message.
            resposne.EnsureSuccessStatusCode();

            var result = await resposne.Content.ReadFromJsonAsync<ServerResponse<ViewUser>>();

            // A false IsError means the server accepted the credentials. The null-forgiving
            // operators assume the body deserialized and, on success, carries a Result.
            if (!result!.IsError!)
            {
                load = false;
                // Forces a re-render with load false before the awaited login, so only the title
                // is shown while the user is being signed in.
                StateHasChanged();

                var user = new UserAuthInfo();
                // Fills the new UserAuthInfo from the returned ViewUser, since
                // authService.LoginAsync takes UserAuthInfo, not the server model.
                CopyObjects.CopyTo(result.Result!, user);
                await authService.LoginAsync(user);
            }
            else
            {
                // Any error the server reports gets this one fixed message, whatever its actual
                // cause.
                notificationService.ShowError("Invalid Username or Password");
            }
        }
        catch (Exception ex)
        {
            // A failed request or a non-success status is shown, and the overlay still goes.
            notificationService.ShowError(ex.Message);
        }
        loadingService.Hide();
    }
}
