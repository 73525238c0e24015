// Stand-in for the maker's Blazor framework: opens and closes SnkModal dialogs through Bootstrap.
using Microsoft.JSInterop;

namespace SnkNetBlazor.Modal;

public class ModalDialogService
{
    readonly IJSRuntime jsRuntime;

    public ModalDialogService(IJSRuntime jsRuntime) => this.jsRuntime = jsRuntime;

    public void Show(string name) => _ = jsRuntime.InvokeVoidAsync("snkModal", name, true).AsTask();

    public void Hide(string name) => _ = jsRuntime.InvokeVoidAsync("snkModal", name, false).AsTask();
}
