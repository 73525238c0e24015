/*
 * An admin-only Blazor page that lists and edits employee records, stored as person parameters of
 * the "EMPLOYEE" parameter type. DefinePage runs the admin check, resolves the type's id and
 * title, starts loading the dropdown lists, and returns the grid and save endpoints.
 * PrepareGridParam filters the grid to that type id and joins in department and designation names.
 * PrepareModelForSave stamps the same id on the record before it is saved. The render tree is
 * built by hand: a grid whose Edit buttons open a modal, and the modal holds the edit form.
 * paramTypeId is set in DefinePage and read by the grid filter and the save step, so DefinePage
 * must run before either of them.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using RailwayCautionAlertApp.UI.Pages.Shared;
using SnkNetBlazor.Components;
using SnkNetBlazor.Controls;
using SnkNetBlazor.Form;
using SnkNetBlazor.Grid;
using SnkNetBlazor.Modal;
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.Models;

namespace RailwayCautionAlertApp.UI.Pages.Setup.PersonSetup;

[Route("/employee")]
public class EmployeePage : SnkFormBase<ViewPersonParam, EmployeeModel>
{
    [Inject] private RouterAuthService routerAuthService { get; set; } = default;
    [Inject] private ApplicationService applicationService { get; set; } = default;

    /// <summary>
    /// Stays 0 until DefinePage sets it from the "EMPLOYEE" parameter type.
    /// </summary>
    private int paramTypeId = 0;

    protected override SnkFormData DefinePage()
    {
        // The admin route check runs first, before any lookup or data loading starts.
        routerAuthService.AuthRoute_IsAdminOnly();

        // If no parameter type has the code "EMPLOYEE", an empty instance is used instead of null.
        // The id and title then take that instance's default values rather than throwing.
        var paramType = StaticValueService.ParamTypeList.Find(x => x.Code == "EMPLOYEE") ?? new();
        paramTypeId = paramType.Id;
        this.pageTitle = paramType.Name;

        // BindControls is async void and is not awaited, so DefinePage returns while the lists are
        // still loading. The form first renders against the empty lists and is filled in later.
        BindControls();

        return new SnkFormData
        {
            GridApi = "api/personparam/grid",
            SaveApi = "api/personparam/customsave"
        };
    }

    protected override BindDataParam PrepareGridParam()
    {
        var joinInfo = new List<JoinInfoParam>();

        // RefIdInfo holds JSON, and ->> with the path '$.DepartmentId' reads that key out of it.
        // LEFT JOIN keeps employees that have no department, and their DepartmentName comes back
        // null.
        joinInfo.Add(new JoinInfoParam
        {
            TableName = "setup_param dp",
            JoinCondition = "dp.Id = vt.RefIdInfo ->> '$.DepartmentId'",
            RefInfoColumns = new Dictionary<string, string> { { "DepartmentName", "dp.Name" } },
            JoinType = "LEFT JOIN"
        });

        // A second alias, ds, lets the same setup_param table be joined again, this time for the
        // designation name.
        joinInfo.Add(new JoinInfoParam
        {
            TableName = "setup_param ds",
            JoinCondition = "ds.Id = vt.RefIdInfo ->> '$.DesignationId'",
            RefInfoColumns = new Dictionary<string, string> { { "DesignationName", "ds.Name" } },
            JoinType = "LEFT JOIN"
        });

        // The filter is built by string concatenation from an integer. For example, a paramTypeId
        // of 7 gives "ParamTypeId = 7".
        return new BindDataParam
        {
            Condition = "ParamTypeId = " + paramTypeId,
            JoinInfo = joinInfo
        };
    }

    protected override void PrepareModelForSave()
    {
        // The type id is set here on every save, so the record is stored under the employee type
        // whatever the form held.
        model.ParamTypeId = paramTypeId;
        model.Code = model.Code.Trim();
        // Only surrounding whitespace is removed; for example, "  abc " becomes "abc".
        model.Name = model.Name.Trim();
    }

    private async void BindControls()
    {
        // Every key the form reads by indexer must exist before the first render, or the lookup
        // would throw. Empty entries fill that need until the loads finish.
        dataSourceList = new()
        {
            { nameof(model.CountryId), new() },
            { nameof(model.FarmId), new() },
            { nameof(model.ShedId), new() },
            { nameof(model.StateId), new() },
            { nameof(model.CityId), new() },
            { nameof(model.RoleIds), new() },
            { nameof(model.DepartmentId), new() },
            { nameof(model.DesignationId), new() }
        };

        // The four loads run at the same time, and each continuation writes its result into its
        // own slot. Roles leave out the code 'SA', and every list is sorted by name in ascending
        // order.
        await Task.WhenAll(
            applicationService.GetValueTextAsync<SetupParam>("COUNTRY", orderBy: "Name asc")
                .ContinueWith(res => dataSourceList[nameof(model.CountryId)] = res.Result),

            applicationService.GetValueTextAsync<BasicParam>("ROLE", "Code not in ('SA')", orderBy: "Name asc")
                .ContinueWith(res => dataSourceList[nameof(model.RoleIds)] = res.Result),

            applicationService.GetValueTextAsync<SetupParam>("DEPARTMENT", orderBy: "Name asc")
                .ContinueWith(res => dataSourceList[nameof(model.DepartmentId)] = res.Result),

            applicationService.GetValueTextAsync<SetupParam>("DESIGNATION", orderBy: "Name asc")
                .ContinueWith(res => dataSourceList[nameof(model.DesignationId)] = res.Result)
        );

        // The lists arrive outside the normal lifecycle, so this call forces one re-render once
        // all four slots are filled.
        StateHasChanged();
    }

    /// <summary>
    /// The modal's Name is the same inputModal value that the Edit buttons use as "#" + inputModal
    /// in data-bs-target. That is how the buttons find and open this modal.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, pageTitle)));
        builder.CloseComponent();

        builder.OpenComponent<PageAnimation>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();

        builder.OpenComponent<SnkModal>(5);
        builder.AddAttribute(6, "Name", inputModal);
        builder.AddAttribute(7, "Title", pageTitle);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildInputForm);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BreadCrum>(0);
        builder.AddAttribute(1, "Title", pageTitle);
        builder.AddAttribute(2, "BackUrl", "/setup");
        builder.AddAttribute(3, "InputModal", inputModal);
        // "Add New" in the breadcrumb and each row's Edit button open the same inputModal.
        builder.AddAttribute(4, "OnAddNewClick", EventCallback.Factory.Create(this, OnAddNew));
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "py-3");
        builder.OpenComponent<SnkGrid>(7);
        builder.AddAttribute(8, "DataSource", dataSource);
        builder.AddAttribute(9, "GridParam", gridParam);
        builder.AddAttribute(10, "TotalRecord", totalRecords);
        // When the grid reports new bind parameters, they go to OnGridParamChange.
        builder.AddAttribute(11, "OnBindParamChange", EventCallback.Factory.Create<BindDataParam>(this, OnGridParamChange));
        builder.AddAttribute(12, "SnkColumns", (RenderFragment)BuildGridColumns);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        AddColumn(builder, 0, "Name");
        // DepartmentName and DesignationName are the result columns named in PrepareGridParam's
        // RefInfoColumns. These properties must match those names.
        AddColumn(builder, 1, "DepartmentName", "Department");
        AddColumn(builder, 2, "DesignationName", "Designation");
        AddColumn(builder, 3, "PhoneNo", "Phone No");
        AddColumn(builder, 4, "Email");
        AddColumn(builder, 5, "Address");

        builder.OpenComponent<Column>(6);
        builder.AddAttribute(7, "Property", "IsActive");
        builder.AddAttribute(8, "Title", "Active");
        builder.AddAttribute(9, "PropertyInfo", new ColumnInfo(ColumnDataType.Boolean));
        builder.AddAttribute(10, "Alignment", ColumnAlignment.Center);
        builder.CloseComponent();

        builder.OpenComponent<Column>(11);
        builder.AddAttribute(12, "Title", "Action");
        builder.AddAttribute(13, "Alignment", ColumnAlignment.Center);
        // The template receives each row as object and casts it to ViewPersonParam. The click
        // calls OnEdit with that row, while the Bootstrap data attributes open the modal.
        // Sequences restart at 0 because this is a separate fragment.
        builder.AddAttribute(14, "Template", (RenderFragment<object>)(item => button =>
        {
            button.OpenElement(0, "button");
            button.AddAttribute(1, "class", "btn btn-outline-app");
            button.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEdit((ViewPersonParam)item)));
            button.AddAttribute(3, "data-bs-toggle", "modal");
            button.AddAttribute(4, "data-bs-target", "#" + inputModal);
            button.AddMarkupContent(5, "<i class=\"fa-solid fa-edit me-3\"></i> Edit");
            button.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Like AddField, this wraps each column in a region so that every column can reuse inner
    /// sequences 0 to 2. When title is null the attribute is left off, and the column falls back to
    /// its own title.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, string property, string title = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Column>(0);
        builder.AddAttribute(1, "Property", property);
        if (title != null)
            builder.AddAttribute(2, "Title", title);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void BuildInputForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "EditContext", editContext);
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmitAsync));
        // The lambda ignores the form's EditContext argument and returns BuildFormFields as the
        // form's content.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
        builder.CloseComponent();
    }

    private void BuildFormFields(RenderTreeBuilder builder)
    {
        // This validator also checks properties of nested objects, not only the top-level model.
        builder.OpenComponent<ObjectGraphDataAnnotationsValidator>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "row");

        // Each call passes one expression as both ValidationFor and ValueExpression, along with
        // the current value and a setter. Together these give two-way binding and per-field
        // messages.
        AddField<SnkTextBox<string>, string>(builder, 3, () => model.Name, model.Name, value => model.Name = value);
        AddField<SnkTextBox<string>, string>(builder, 4, () => model.UserName, model.UserName, value => model.UserName = value);
        // The extra attribute sets Type to "password", so the input is masked.
        AddField<SnkTextBox<string>, string>(builder, 5, () => model.Password, model.Password, value => model.Password = value, "Type", "password");
        AddField<SnkMultiSelectDropDown<int>, List<int>>(builder, 6, () => model.RoleIds, model.RoleIds, value => model.RoleIds = value, "DataSource", dataSourceList[nameof(model.RoleIds)]);
        AddField<SnkDropDown<int?>, int?>(builder, 7, () => model.DepartmentId, model.DepartmentId, value => model.DepartmentId = value, "DataSource", dataSourceList[nameof(model.DepartmentId)]);
        AddField<SnkDropDown<int?>, int?>(builder, 8, () => model.DesignationId, model.DesignationId, value => model.DesignationId = value, "DataSource", dataSourceList[nameof(model.DesignationId)]);
        AddField<SnkTextArea<string>, string>(builder, 9, () => model.Address, model.Address, value => model.Address = value);
        AddField<SnkTextBox<string>, string>(builder, 10, () => model.PhoneNo, model.PhoneNo, value => model.PhoneNo = value);
        AddField<SnkTextBox<string>, string>(builder, 11, () => model.Email, model.Email, value => model.Email = value);
        // Sequence 24 is out of order on purpose. It differs from every other outer sequence here,
        // including 15 to 23 used after the row.
        AddField<SnkFileUpload, List<UploadResult>>(builder, 24, () => model.UploadedFile, model.UploadedFile, value => model.UploadedFile = value);
        AddField<SnkFileUpload, List<UploadResult>>(builder, 12, () => model.UploadedSealFile, model.UploadedSealFile, value => model.UploadedSealFile = value);
        AddField<SnkFileUpload, List<UploadResult>>(builder, 13, () => model.UploadedSignatureFile, model.UploadedSignatureFile, value => model.UploadedSignatureFile = value);
        AddField<SnkCheckBox, bool>(builder, 14, () => model.IsActive, model.IsActive, value => model.IsActive = value);

        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "text-center");
        // The submit button raises OnValidSubmit only when validation passes. Reset is a separate
        // button that calls OnReset.
        builder.AddMarkupContent(17, "<button type=\"submit\" class=\"btn btn-outline-app\"><i class=\"fa-solid fa-save me-2\"></i>Save</button>\r\n            ");
        builder.OpenElement(18, "button");
        builder.AddAttribute(19, "type", "reset");
        builder.AddAttribute(20, "class", "btn btn-danger");
        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnReset));
        builder.AddMarkupContent(22, "<i class=\"fa-solid fa-eraser me-2\"></i> Reset");
        builder.CloseElement();
        builder.CloseElement();

        // Placed after the buttons, this lists every validation message for the form.
        builder.OpenComponent<ValidationSummary>(23);
        builder.CloseComponent();
    }

    /// <summary>
    /// extraName and extraValue add one optional attribute, such as "Type" for the password box or
    /// "DataSource" for the dropdowns.
    /// </summary>
    private void AddField<TComponent, TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, TValue value, Action<TValue> setValue, string extraName = null, object extraValue = null)
        where TComponent : IComponent
    {
        // The region lets every field reuse inner sequences 0 to 7. Fields are told apart only by
        // the outer sequence (3 to 14, and 24), so two fields must never share one.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-lg-4");
        builder.OpenComponent<TComponent>(2);
        // When there is no extra attribute, sequence 3 is simply skipped. Gaps in sequence numbers
        // are allowed.
        if (extraName != null)
            builder.AddAttribute(3, extraName, extraValue);
        builder.AddAttribute(4, "ValidationFor", field);
        builder.AddAttribute(5, "Value", value);
        builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
        builder.AddAttribute(7, "ValueExpression", field);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
