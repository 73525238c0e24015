/*
 * Renders and drives the role setup page: a title, a breadcrumb with an add button, a grid of role
 * rows and a fullscreen modal form. Fields such as model, editContext, dataSource, gridParam,
 * pageTitle and inputModal, and the OnAddNew, OnEdit, OnSubmitAsync, OnReset and OnGridParamChange
 * handlers, come from SnkFormBase. DefinePage resolves the ROLE param type and the grid and save
 * endpoints. PrepareGridParam filters rows to that type, AfterAddNew and AfterEdit load the menu
 * tree into model.Menu, and PrepareModelForSave flattens the checked menu nodes into
 * model.MenuList.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Pages.Shared;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Components;
using SnkNetBlazor.Controls;
using SnkNetBlazor.Form;
using SnkNetBlazor.Grid;
using SnkNetBlazor.Modal;
using SnkNetBlazor.Services;
using SnkNetShared.Models;
using SnkNetShared.Services;
using System.Linq.Expressions;
using SnkNetShared.Enumerators;

namespace RailwayCautionAlertApp.UI.Pages.Setup.PersonSetup
{
    /// <summary>
    /// RoleModel is the edited model and ViewBasicParam the grid row type, which matches the cast
    /// in the Edit button.
    /// </summary>
    [Route("/setup/role")]
    public class RolePage : SnkFormBase<ViewBasicParam, RoleModel>
    {
        [Inject]
        RouterAuthService routerAuthService { get; set; }
        /// <summary>
        /// Id of the ROLE param type. DefinePage sets it, and PrepareGridParam and
        /// PrepareModelForSave read it. It stays 0 until DefinePage runs.
        /// </summary>
        private int paramTypeId;

        /// <summary>
        /// Sequence numbers are literal constants so Blazor's diff can match frames between
        /// renders. They keep rising through the helper methods, leaving gaps such as 3, 11 and 42.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, pageTitle);
            }));
            builder.CloseComponent();

            builder.OpenComponent<PageAnimation>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();

            // The modal's Name is inputModal, the same value the breadcrumb receives and the Edit
            // buttons target as "#" + inputModal.
            builder.OpenComponent<SnkModal>(43);
            builder.AddComponentParameter(44, "Name", inputModal);
            builder.AddComponentParameter(45, "Title", pageTitle);
            builder.AddComponentParameter(46, "CssClass", "modal-fullscreen");
            builder.AddAttribute(47, "ChildContent", (RenderFragment)RenderInputForm);
            builder.CloseComponent();
        }

        private void RenderPageContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BreadCrum>(6);
            builder.AddComponentParameter(7, "Title", pageTitle);
            builder.AddComponentParameter(8, "BackUrl", "/setup");
            builder.AddComponentParameter(9, "InputModal", inputModal);
            builder.AddComponentParameter(10, "OnAddNewClick", EventCallback.Factory.Create(this, OnAddNew));
            builder.CloseComponent();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "py-3");
            builder.OpenComponent<SnkGrid>(14);
            builder.AddComponentParameter(15, "DataSource", dataSource);
            builder.AddComponentParameter(16, "GridParam", gridParam);
            builder.AddComponentParameter(17, "TotalRecord", totalRecords);
            // When the grid reports a new BindDataParam, the inherited OnGridParamChange handles
            // it.
            builder.AddComponentParameter(18, "OnBindParamChange", EventCallback.Factory.Create<BindDataParam>(this, OnGridParamChange));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)RenderGridColumns);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Column>(20);
            builder.AddComponentParameter(21, "Property", "Code");
            builder.CloseComponent();

            builder.OpenComponent<Column>(23);
            builder.AddComponentParameter(24, "Property", "Name");
            builder.CloseComponent();

            builder.OpenComponent<Column>(26);
            builder.AddComponentParameter(27, "Property", "IsActive");
            builder.AddComponentParameter(28, "Title", "Active");
            builder.AddComponentParameter(29, "PropertyInfo", new ColumnInfo(ColumnType.TEXT, ColumnDataType.Boolean));
            builder.AddComponentParameter(30, "Alignment", ColumnAlignment.Center);
            builder.CloseComponent();

            builder.OpenComponent<Column>(32);
            builder.AddComponentParameter(33, "Title", "Action");
            builder.AddComponentParameter(34, "Alignment", ColumnAlignment.Center);
            // Each row reaches the template as object. The click handler casts it to
            // ViewBasicParam, so grid rows must be of that type or the cast throws
            // InvalidCastException.
            builder.AddAttribute(35, "Template", (RenderFragment<object>)(item => editBuilder =>
            {
                editBuilder.OpenElement(36, "button");
                editBuilder.AddAttribute(37, "class", "btn btn-outline-app");
                editBuilder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    OnEdit((ViewBasicParam)item);
                }));
                // Bootstrap's data attributes open the modal on the client, while the click also
                // calls OnEdit to load the row into the form.
                editBuilder.AddAttribute(39, "data-bs-toggle", "modal");
                editBuilder.AddAttribute(40, "data-bs-target", "#" + inputModal);
                editBuilder.AddMarkupContent(41, "<i class=\"fa-solid fa-edit me-3\"></i> Edit");
                editBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void RenderInputForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(48);
            builder.AddComponentParameter(49, "EditContext", editContext);
            builder.AddComponentParameter(50, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmitAsync));
            // The EditContext handed to the fragment is unused; the form is bound through the
            // inherited editContext.
            builder.AddAttribute(51, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormFields));
            builder.CloseComponent();
        }

        private void RenderFormFields(RenderTreeBuilder builder)
        {
            // The object-graph validator is used so that ValidateComplexType on nested models is
            // honoured; DataAnnotationsValidator checks only top-level properties.
            builder.OpenComponent<ObjectGraphDataAnnotationsValidator>(52);
            builder.CloseComponent();

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "row");

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col-md-4 col-lg-3");
            builder.OpenComponent<SnkTextBox<string>>(58);
            // Each input gets Value, ValueChanged and ValueExpression, the same trio @bind-Value
            // produces, plus ValidationFor with the same property expression.
            builder.AddComponentParameter(59, "ValidationFor", (Expression<Func<string>>)(() => model.Code));
            builder.AddComponentParameter(60, "Value", model.Code);
            builder.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<string>(this, __value =>
            {
                model.Code = __value;
            }));
            builder.AddComponentParameter(62, "ValueExpression", (Expression<Func<string>>)(() => model.Code));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "col-md-4 col-lg-3");
            builder.OpenComponent<SnkTextBox<string>>(66);
            builder.AddComponentParameter(67, "ValidationFor", (Expression<Func<string>>)(() => model.Name));
            builder.AddComponentParameter(68, "Value", model.Name);
            builder.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<string>(this, __value =>
            {
                model.Name = __value;
            }));
            builder.AddComponentParameter(70, "ValueExpression", (Expression<Func<string>>)(() => model.Name));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "col-md-4 col-lg-3");
            builder.OpenComponent<SnkCheckBox>(74);
            builder.AddComponentParameter(75, "ValidationFor", (Expression<Func<bool>>)(() => model.IsActive));
            builder.AddComponentParameter(76, "Value", model.IsActive);
            builder.AddComponentParameter(77, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value =>
            {
                model.IsActive = __value;
            }));
            builder.AddComponentParameter(78, "ValueExpression", (Expression<Func<bool>>)(() => model.IsActive));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "col-12");
            // The menu is bound as one TreeNode, and its checked nodes are what
            // PrepareModelForSave turns into MenuList.
            builder.OpenComponent<SnkCustomTreeView>(82);
            builder.AddComponentParameter(83, "ValidationFor", (Expression<Func<TreeNode>>)(() => model.Menu));
            builder.AddComponentParameter(84, "Value", model.Menu);
            builder.AddComponentParameter(85, "ValueChanged", EventCallback.Factory.Create<TreeNode>(this, __value =>
            {
                model.Menu = __value;
            }));
            builder.AddComponentParameter(86, "ValueExpression", (Expression<Func<TreeNode>>)(() => model.Menu));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "text-center");
            // Save is a plain submit button, so EditForm runs validation and calls OnSubmitAsync
            // only when it passes.
            builder.AddMarkupContent(90, "<button type=\"submit\" class=\"btn btn-primary\"><i class=\"fa-solid fa-save me-2\"></i>Save</button>\r\n                ");
            builder.OpenElement(91, "button");
            builder.AddAttribute(92, "type", "reset");
            builder.AddAttribute(93, "class", "btn btn-danger");
            builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnReset));
            builder.AddMarkupContent(95, "<i class=\"fa-solid fa-eraser me-2\"></i> Reset");
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override SnkFormData DefinePage()
        {
            routerAuthService.AuthRoute_RequiredFarm(false);

            // StaticValueService.ParamTypeList must hold a ParamType with Code "ROLE". Find
            // returns null otherwise, and reading paramType.Id then throws NullReferenceException.
            ParamType paramType = StaticValueService.ParamTypeList.Find(x => x.Code == "ROLE");
            paramTypeId = paramType.Id;
            pageTitle = paramType.Name;

            // Both endpoints are generic basic-param ones. Roles are told apart only by the
            // ParamTypeId filter and by the value set before saving.
            return new SnkFormData
            {
                GridApi = $"api/basicparam/grid",
                SaveApi = $"api/basicparam/save"
            };
        }

        protected override BindDataParam PrepareGridParam()
        {
            return new BindDataParam
            {
                Condition = $"ParamTypeId = {paramTypeId} and Code != 'SA'",
                Order = "Id desc",
            };
        }

        protected override void AfterAddNew()
        {
            // A new role starts from CopyObjects.Clone of the full menu tree, not from the
            // StaticValueService.AllMenuList instance itself.
            model.Menu = CopyObjects.Clone(StaticValueService.AllMenuList);
        }

        protected override void AfterEdit()
        {
            // The edited role's tree is built from the full menu. SetCheck applies the saved
            // model.MenuList first, so SetParentCheckState afterwards sees that selection.
            // SetDepth is given 0 for the root.
            TreeNode menu = CopyObjects.Clone(StaticValueService.AllMenuList);
            TreeViewService.SetCheck(menu, model.MenuList);
            TreeViewService.SetDepth(menu, 0);
            TreeViewService.SetParentCheckState(menu);
            TreeViewService.SetVisibleIncludeChildren(menu, menu.Id);
            model.Menu = menu;
        }

        protected override void PrepareModelForSave()
        {
            // ParamTypeId is set to the ROLE type on every save, whatever value the form held.
            model.ParamTypeId = paramTypeId;
            // Trimming drops surrounding whitespace, so " Admin " is saved as "Admin".
            model.Code = model.Code.Trim();
            model.Name = model.Name.Trim();
            List<string> list = new();
            // GetCheckedNodes fills list through ref, and MenuList receives a clone of that list.
            TreeViewService.GetCheckedNodes(model.Menu, ref list);
            model.MenuList = CopyObjects.Clone(list);
            // After its selection is copied to MenuList, only an empty TreeNode is left in Menu.
            // AfterEdit rebuilds the tree from MenuList.
            model.Menu = new TreeNode();
        }
    }
}
