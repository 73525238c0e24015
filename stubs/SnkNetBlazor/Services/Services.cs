// Stand-in for the maker's Blazor framework: HTTP, sign-in state, loading indicator, registration.
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using SnkNetBlazor.Modal;
using SnkNetBlazor.Notification;
using SnkNetShared.Models;

namespace SnkNetBlazor.Services;

/// <summary>What the application supplies to the framework: its lookups and its sign-out step.</summary>
public interface IApplicationService
{
    Task<bool> BindParamTypesAsync();
    Task<bool> BindAuthParamsAsync(bool isforce = false);
    void OnLogOut();
}

public class UserAuthInfo
{
    public int Id { get; set; }
    public string UserName { get; set; } = "";
    public string Token { get; set; } = "";
    public string OtherInfo { get; set; } = "{}";
}

/// <summary>The signed-in user, kept in the browser's localStorage so a reload stays signed in.</summary>
public class AuthService
{
    const string StorageKey = "snk-user";
    public static bool IsAuth { get; private set; }
    public static UserAuthInfo UserInfo { get; private set; } = new();
    /// <summary>Raised on sign-out, so the layout can drop the signed-in frame.</summary>
    public event Action Changed;

    readonly IJSRuntime jsRuntime;
    readonly IApplicationService applicationService;
    readonly NavigationManager navigationManager;

    public AuthService(IJSRuntime jsRuntime, IApplicationService applicationService, NavigationManager navigationManager)
    {
        this.jsRuntime = jsRuntime;
        this.applicationService = applicationService;
        this.navigationManager = navigationManager;
    }

    public async Task RestoreAsync()
    {
        if (IsAuth)
            return;
        var json = await jsRuntime.InvokeAsync<string>("localStorage.getItem", StorageKey);
        if (!string.IsNullOrEmpty(json))
            SetUser(JsonSerializer.Deserialize<UserAuthInfo>(json));
    }

    public async Task LoginAsync(UserAuthInfo user)
    {
        SetUser(user);
        await jsRuntime.InvokeVoidAsync("localStorage.setItem", StorageKey, JsonSerializer.Serialize(user));
        await applicationService.BindAuthParamsAsync(true);
        navigationManager.NavigateTo("/");
    }

    public async Task SetLogoutAsync()
    {
        SetUser(new UserAuthInfo());
        await jsRuntime.InvokeVoidAsync("localStorage.removeItem", StorageKey);
        applicationService.OnLogOut();
        Changed?.Invoke();
    }

    static void SetUser(UserAuthInfo user)
    {
        UserInfo = user;
        IsAuth = user.Token?.Length > 0;
    }
}

public class LoadingService
{
    public int Count { get; private set; }
    public event Action OnChange;

    public void Show()
    {
        Count++;
        OnChange?.Invoke();
    }

    public void Hide()
    {
        Count = Math.Max(0, Count - 1);
        OnChange?.Invoke();
    }
}

/// <summary>Posts JSON to the API with the signed-in token; failures come back as IsError answers.</summary>
public class HttpService
{
    public static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };
    readonly HttpClient httpClient;
    readonly LoadingService loadingService;

    public HttpService(HttpClient httpClient, LoadingService loadingService)
    {
        this.httpClient = httpClient;
        this.loadingService = loadingService;
    }

    /// <param name="flag">shows the loading indicator while the call runs</param>
    public Task<ServerResponse<T>> PostAsync<T>(string url, object data = null, bool flag = false)
        => SendAsync<ServerResponse<T>>(url, JsonContent.Create(data, options: JsonOptions), flag);

    public Task<ServerResponse<object>> PostAsync(string url, object data = null, bool flag = false)
        => PostAsync<object>(url, data, flag);

    public Task<GridResponse<T>> PostGridAsync<T>(string url, BindDataParam data)
        => SendAsync<GridResponse<T>>(url, JsonContent.Create(data, options: JsonOptions), false);

    public Task<ServerResponse<List<UploadResult>>> UploadAsync(MultipartFormDataContent content)
        => SendAsync<ServerResponse<List<UploadResult>>>("api/upload", content, true);

    async Task<TResponse> SendAsync<TResponse>(string url, HttpContent content, bool flag)
        where TResponse : ServerResponse, new()
    {
        if (flag)
            loadingService.Show();
        try
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = content };
            if (AuthService.IsAuth)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AuthService.UserInfo.Token);
            var response = await httpClient.SendAsync(request);
            if (!response.IsSuccessStatusCode)
            {
                var message = response.StatusCode == HttpStatusCode.Unauthorized
                    ? "Please sign in." : $"The server answered {(int)response.StatusCode} {response.ReasonPhrase}.";
                return new TResponse { IsError = true, ErrorMessage = message };
            }
            return await response.Content.ReadFromJsonAsync<TResponse>(JsonOptions);
        }
        catch (Exception ex)
        {
            return new TResponse { IsError = true, ErrorMessage = ex.Message };
        }
        finally
        {
            if (flag)
                loadingService.Hide();
        }
    }
}

public static class SnkNetBlazorServices
{
    /// <summary>Registers the framework's own services; the application adds its IApplicationService and AuthService.</summary>
    public static IServiceCollection AddSnkNetBlazor(this IServiceCollection services)
    {
        services.AddScoped<HttpService>();
        services.AddScoped<LoadingService>();
        services.AddScoped<NotificationService>();
        services.AddScoped<ModalDialogService>();
        return services;
    }
}
