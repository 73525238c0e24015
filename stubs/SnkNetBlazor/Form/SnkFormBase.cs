// Stand-in for the maker's Blazor framework: the base of every input page (grid, modal form, save).
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using SnkNetBlazor.Modal;
using SnkNetBlazor.Models;
using SnkNetBlazor.Notification;
using SnkNetBlazor.Services;
using SnkNetShared.Models;
using SnkNetShared.Services;

namespace SnkNetBlazor.Form;

/// <summary>Where a page lists its rows and where it saves one.</summary>
public class SnkFormData
{
    public string GridApi { get; set; } = "";
    public string SaveApi { get; set; } = "";
}

/// <summary>
/// A page with a grid of <typeparamref name="TView"/> rows and a form for <typeparamref name="TModel"/>.
/// </summary>
public abstract class SnkFormBase<TView, TModel> : ComponentBase, IDisposable where TModel : new()
{
    [Inject] protected HttpService httpService { get; set; }
    [Inject] protected NotificationService notificationService { get; set; }
    [Inject] protected ModalDialogService modalDialogService { get; set; }

    protected string pageTitle = "";
    protected string inputModal = "inputModalWindow";
    protected TModel model = new();
    protected EditContext editContext;
    protected List<dynamic> dataSource = new();
    protected Dictionary<string, List<ValueText>> dataSourceList = new();
    protected BindDataParam gridParam = new() { PageNumber = 1, PageSize = 10 };
    protected int totalRecords;
    protected TView selectedItem;
    SnkFormData formData = new();

    protected abstract SnkFormData DefinePage();

    protected override async Task OnInitializedAsync()
    {
        formData = DefinePage() ?? new SnkFormData();
        SetModel(new TModel());
        if (formData.GridApi.Length > 0)
            await BindGridAsync();
    }

    protected virtual BindDataParam PrepareGridParam() => new();
    protected virtual Task AfterBindGridAsync() => Task.CompletedTask;
    protected virtual void AfterAddNew() { }
    protected virtual void AfterEdit() { }
    protected virtual void PrepareModelForSave() { }

    public async Task BindGridAsync(bool reset = false)
    {
        if (reset)
            gridParam.PageNumber = 1;
        var param = PrepareGridParam();
        param.PageNumber = gridParam.PageNumber;
        param.PageSize = gridParam.PageSize;
        var response = await httpService.PostGridAsync<JsonObject>(formData.GridApi, param);
        if (response.IsError)
            notificationService.ShowError(response.ErrorMessage);
        else
        {
            dataSource = response.Result.Select(ToRow).ToList();
            totalRecords = response.TotalRecords;
        }
        await AfterBindGridAsync();
        StateHasChanged();
    }

    /// <summary>A row as <typeparamref name="TView"/>, with its JSON columns merged into AdditionalData.</summary>
    static object ToRow(JsonObject raw)
    {
        var row = raw.Deserialize<TView>(HttpService.JsonOptions);
        var property = typeof(TView).GetProperty("AdditionalData");
        if (property != null)
        {
            var data = new JsonObject();
            foreach (var column in new[] { "PrimaryInfo", "RefIdInfo", "RefInfo" })
                SetAdditionalInfo.Merge(data, raw[column]?.GetValue<string>());
            property.SetValue(row, data);
        }
        return row;
    }

    public async Task OnGridParamChange(BindDataParam param)
    {
        gridParam.PageNumber = param.PageNumber;
        gridParam.PageSize = param.PageSize;
        await BindGridAsync();
    }

    public void OnAddNew()
    {
        selectedItem = default;
        SetModel(new TModel());
        AfterAddNew();
        StateHasChanged();
    }

    public void OnEdit(TView item)
    {
        selectedItem = item;
        var fresh = new TModel();
        CopyObjects.CopyTo(item, fresh);
        var data = RowData(item);
        foreach (var property in JsonProperties())
        {
            if (data[property.Name] is JsonNode node)
                property.SetValue(fresh, node.Deserialize(property.PropertyType, HttpService.JsonOptions));
        }
        SetModel(fresh);
        foreach (var property in typeof(TModel).GetProperties().Where(x => x.GetCustomAttribute<OnInputChangeAttribute>() != null))
        {
            var value = property.GetValue(model);
            if (value != null && !(property.PropertyType.IsValueType && value.Equals(Activator.CreateInstance(property.PropertyType))))
                RunInputChange(property.Name);
        }
        AfterEdit();
        StateHasChanged();
    }

    /// <summary>The row's JSON values; grid rows, and rows passed through SetAdditionalData, hold them in AdditionalData.</summary>
    static JsonObject RowData(TView item)
        => typeof(TView).GetProperty("AdditionalData")?.GetValue(item) as JsonObject ?? new JsonObject();

    public async Task OnSubmitAsync()
    {
        PrepareModelForSave();
        await OverrideSaveAsync();
    }

    protected virtual async Task OverrideSaveAsync()
    {
        var response = await httpService.PostAsync<object>(formData.SaveApi, PrepareForSave(), true);
        if (response.IsError)
        {
            notificationService.ShowError(response.ErrorMessage);
            return;
        }
        notificationService.ShowMessage("Saved successfully!");
        modalDialogService.Hide(inputModal);
        await BindGridAsync();
    }

    /// <summary>The model as posted: plain properties as they are, JsonPropInfo ones as the PrimaryInfo and RefIdInfo JSON texts.</summary>
    protected object PrepareForSave()
    {
        var result = new JsonObject();
        var primary = new JsonObject();
        var refIds = new JsonObject();
        foreach (var property in typeof(TModel).GetProperties().Where(x => x.CanRead && x.GetIndexParameters().Length == 0))
        {
            var node = JsonSerializer.SerializeToNode(property.GetValue(model), property.PropertyType, HttpService.JsonOptions);
            var info = property.GetCustomAttribute<JsonPropInfoAttribute>();
            var target = info == null ? result : info.IsReference ? refIds : primary;
            target[property.Name] = node;
        }
        result["PrimaryInfo"] = primary.ToJsonString();
        result["RefIdInfo"] = refIds.ToJsonString();
        return result;
    }

    public void OnReset()
    {
        if (selectedItem == null)
            OnAddNew();
        else
            OnEdit(selectedItem);
    }

    static IEnumerable<PropertyInfo> JsonProperties()
        => typeof(TModel).GetProperties().Where(x => x.CanWrite && x.GetCustomAttribute<JsonPropInfoAttribute>() != null);

    void SetModel(TModel value)
    {
        if (editContext != null)
            editContext.OnFieldChanged -= OnFieldChanged;
        model = value;
        editContext = new EditContext(model);
        editContext.OnFieldChanged += OnFieldChanged;
    }

    void OnFieldChanged(object sender, FieldChangedEventArgs e)
    {
        if (ReferenceEquals(e.FieldIdentifier.Model, model))
            RunInputChange(e.FieldIdentifier.FieldName);
    }

    /// <summary>Runs the page method that the field's [OnInputChange] names; a name the page lacks is skipped.</summary>
    async void RunInputChange(string fieldName)
    {
        var name = typeof(TModel).GetProperty(fieldName)?.GetCustomAttribute<OnInputChangeAttribute>()?.MethodName;
        var method = name == null ? null
            : GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
        if (method == null)
            return;
        if (method.Invoke(this, null) is Task task)
            await task;
        await InvokeAsync(StateHasChanged);
    }

    public virtual void Dispose()
    {
        if (editContext != null)
            editContext.OnFieldChanged -= OnFieldChanged;
    }
}
