// Stand-in for the maker's Blazor framework: the base of the app's layout; the page renders once the app's lookups are loaded.
using Microsoft.AspNetCore.Components;
using SnkNetBlazor.Services;

namespace SnkNetBlazor.Components;

public abstract class MainLayoutBase : LayoutComponentBase, IDisposable
{
    [Inject] protected AuthService authService { get; set; }
    [Inject] protected IApplicationService applicationService { get; set; }
    [Inject] protected NavigationManager navigationManager { get; set; }

    protected bool isLoaded;

    protected override async Task OnInitializedAsync()
    {
        authService.Changed += OnAuthChanged;
        await authService.RestoreAsync();
        await applicationService.BindParamTypesAsync();
        await applicationService.BindAuthParamsAsync();
        isLoaded = true;
        AfterLoaded();
        StateHasChanged();
    }

    protected virtual void AfterLoaded() { }

    void OnAuthChanged() => InvokeAsync(StateHasChanged);

    public virtual void Dispose() => authService.Changed -= OnAuthChanged;
}
