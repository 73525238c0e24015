// Stand-in for the maker's Blazor framework: a form page whose grid rows are edited in place.
using Microsoft.AspNetCore.Components.Forms;
using SnkNetShared.Services;

namespace SnkNetBlazor.Form;

/// <summary>Rows and model are one type; a row whose AdditionalData["IsEdit"] is true shows its inputs.</summary>
public abstract class SnkInlineFormBase<TModel> : SnkFormBase<TModel, TModel> where TModel : new()
{
    protected void OnInlineAddNew()
    {
        var item = new TModel();
        item.SetAdditionalData();
        SetEditMode(item);
        dataSource.Add(item);
        OnEdit(item);
    }

    protected void OnInlineEdit(TModel item)
    {
        item.SetFromAdditionalData();
        SetEditMode(item);
        OnEdit(item);
    }

    protected async Task OnInlineSave(TModel item)
    {
        if (editContext.Validate())
            await OnSubmitAsync();
    }

    protected Task HandleValidSubmit() => OnSubmitAsync();

    static void SetEditMode(TModel item)
    {
        if (typeof(TModel).GetProperty("AdditionalData")?.GetValue(item) is System.Text.Json.Nodes.JsonObject data)
            data["IsEdit"] = true;
    }
}
