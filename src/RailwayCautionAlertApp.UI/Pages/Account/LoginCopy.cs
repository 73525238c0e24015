/*
 * Hand-written Blazor login page at /logincopy. It renders a page title and a layout around the
 * library's SnkLogin component, whose OnClickLogin callback posts the credentials to
 * api/Account/login. A user who is still signed in is logged out during initialization, so opening
 * this page starts a fresh sign-in. On a successful answer the page collapses to its title, copies
 * the returned ViewUser into a UserAuthInfo and passes it to AuthService.LoginAsync. An error
 * answer or a thrown exception shows a notification instead, and a loading overlay covers the
 * request.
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

[Route("/logincopy")]
public class LoginCopy : ComponentBase
{

    [Inject] private NotificationService notificationService { set; get; } = null!;
    [Inject] private LoadingService loadingService { set; get; } = null!;
    [Inject] private AuthService authService { set; get; } = null!;
    [Inject] private NavigationManager navigationManager { set; get; } = null!;
    [Inject] private HttpClient Http { set; get; } = null!;

    /// <summary>
    /// While true the full layout renders; once false only the page title does.
    /// </summary>
    bool load = true;

    /// <summary>
    /// Builds the markup directly with RenderTreeBuilder. The sequence numbers are fixed literals
    /// at each call site, so Blazor's diff can match frames between renders. They must stay
    /// constant, and a newly inserted element needs numbers of its own.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Login")));
        builder.CloseComponent();

        // The title is added before this check, so it keeps rendering after load turns false.
        if (!load)
            return;

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "page-container");
        builder.OpenComponent<PageAnimation>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "this-container w-100 d-flex justify-content-between align-items-center");
            // Empty spacer divs: Bootstrap's d-none d-lg-block shows the first only on large
            // screens, and d-lg-none shows the second only below that size.
            content.AddMarkupContent(9,
                "<div class=\"text-center p-5 vh-90 vw-20 d-none d-lg-block\"></div>\r\n" +
                "<div class=\"text-center px-2 vh-90 d-lg-none\"></div>\r\n");

            content.OpenElement(10, "div");
            content.AddAttribute(11, "class", "d-none d-lg-block justify-content-center align-items-center");
            content.OpenElement(12, "div");
            content.OpenElement(13, "div");
            content.AddAttribute(14, "class", "text-start p-4 vw-55");
            // The welcome fragment goes into this large-screen container and again into a
            // small-screen one further down, so each layout gets its own copy.
            content.AddContent(15, welcomContent());
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(16, "div");
            content.AddAttribute(17, "class", "d-flex login-box");
            content.OpenElement(18, "div");

            content.OpenElement(19, "div");
            content.AddAttribute(20, "class", "text-start p-0 d-lg-none");
            content.AddContent(21, welcomContent());
            content.CloseElement();

            content.AddMarkupContent(22,
                "<div class=\"text-center py-4\"></div>\r\n" +
                "<div class=\"text-center py-4\"></div>\r\n");

            content.OpenElement(23, "div");
            content.AddAttribute(24, "class", "login-container front-container shadow-lg rounded-4 py-3 px-3");
            content.OpenElement(25, "div");
            content.AddAttribute(26, "class", "px-4");
            content.AddMarkupContent(27,
                "<div class=\"d-flex justify-content-center align-items-center\"><div class=\"px-4\"></div>\r\n" +
                "<div class=\"pos-rel\"><div class=\"pos-abs stamp\"><img src=\"/_content/RailwayCautionAlertApp.UI/images/stamp.png\"></div></div>\r\n" +
                "<div class=\"px-5\"></div></div>\r\n" +
                "<div class=\"py-3 py-lg-4\"></div>\r\n" +
                "<div class=\"py-2 fs-200 text-app\">LOGIN</div>\r\n" +
                "<div class=\"py-3\"></div>\r\n");

            // SnkLogin raises OnClickLogin with its LoginModel. Creating the callback with this as
            // receiver makes the page re-render after OnLoginAsync finishes.
            content.OpenComponent<SnkLogin>(28);
            content.AddComponentParameter(29, "OnClickLogin", EventCallback.Factory.Create<LoginModel>(this, OnLoginAsync));
            content.CloseComponent();

            content.AddMarkupContent(30,
                "\r\n<div class=\"d-flex justify-content-between pt-2 flex-wrap b-600\"><div></div>\r\n" +
                "<div class=\"py-2 text-secondary\">Forgot password ?</div>\r\n" +
                "<div></div></div>\r\n" +
                "<div class=\"py-3\"></div>");
            // These close the px-4 wrapper and then the login-container card. The closes that
            // follow end the inner column, the login-box and the outer this-container, in the
            // reverse of their opening order, as the builder requires.
            content.CloseElement();
            content.CloseElement();

            content.AddMarkupContent(31, "\r\n<div class=\"py-5\"></div>");
            content.CloseElement();

            content.AddMarkupContent(32, "\r\n<div class=\"vw-5\"></div>");
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The static IsAuth flag is checked so that a leftover session is logged out before the first
    /// render; the base initialization runs afterwards.
    /// </summary>
    protected async override Task OnInitializedAsync()
    {
        if (AuthService.IsAuth)
            await authService.SetLogoutAsync();
        await base.OnInitializedAsync();
    }

    async Task OnLoginAsync(LoginModel model)
    {
        loadingService.Show();
        try
        {
            // The model is posted as JSON. EnsureSuccessStatusCode turns any non-2xx status into
            // an HttpRequestException, which reaches the catch.
            var resposne = await Http.PostAsJsonAsync("api/Account/login", model);
            resposne.EnsureSuccessStatusCode();

            var result = await resposne.Content.ReadFromJsonAsync<ServerResponse<ViewUser>>();

            // A 2xx body is read as ServerResponse<ViewUser>, and IsError false means the
            // credentials were accepted. If the body deserialized to null, the access here would
            // throw and also land in the catch.
            if (!result!.IsError!)
            {
                // The flag is cleared and the page re-rendered before the hand-off, so the form is
                // gone while AuthService.LoginAsync runs.
                load = false;
                StateHasChanged();
                var user = new UserAuthInfo();
                // The ViewUser answer, which includes the token and the OtherInfo JSON, is copied
                // into a new UserAuthInfo, the type AuthService takes.
                CopyObjects.CopyTo(result.Result!, user);
                await authService.LoginAsync(user);
            }
            else
            {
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

    /// <summary>
    /// Returns a fragment that adds nothing. It is placed in both the large-screen and the
    /// small-screen welcome containers.
    /// </summary>
    private RenderFragment welcomContent() => builder => { };
}
