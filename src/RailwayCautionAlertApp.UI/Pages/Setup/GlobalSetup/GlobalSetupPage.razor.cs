/*
 * Lists and saves setup parameters of one type, chosen by the route's typecode. DefinePage maps
 * that code, with dashes removed and upper-cased, to a ParamType from
 * StaticValueService.ParamTypeList. It keeps that type's Id in paramTypeId and uses its Name as
 * the page title. PrepareGridParam filters the grid by that Id and PrepareModelForSave stamps it
 * on each save, so both rely on DefinePage having run first.
 */
namespace RailwayCautionAlertApp.UI.Pages.Setup.GlobalSetup;

using Microsoft.AspNetCore.Components;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Components;
using SnkNetBlazor.Controls;
using SnkNetBlazor.Form;
using SnkNetBlazor.Grid;
using SnkNetBlazor.Modal;
using SnkNetShared.Enumerators;
using SnkNetShared.Models;

public partial class GlobalSetupPage : SnkFormBase<ViewSetupParam, GlobalSetupModel>
{
    [Parameter]
    public string typecode { get; set; } = "";
    [Inject] private RouterAuthService routerAuthService { get; set; }

    int paramTypeId = 0;

    protected override SnkFormData DefinePage()
    {
        routerAuthService.AuthRoute_RequiredFarm(true);

        var paramtypecode = typecode.Replace("-", "").ToUpper();
        // An unknown code yields a new ParamType instead of throwing, so paramTypeId and the title
        // take that object's defaults.
        var paramtype = StaticValueService.ParamTypeList.Find(x => x.Code == paramtypecode) ?? new ParamType();
        paramTypeId = paramtype.Id;
        pageTitle = paramtype.Name;
        gridParam.PageSize = 10;

        return new SnkFormData
        {
            GridApi = "api/setupparam/grid",
            SaveApi = "api/setupparam/save",
        };
    }

    protected override BindDataParam PrepareGridParam()
    {
        return new()
        {
            Condition = "ParamTypeId = " + paramTypeId,
            Order = "Id desc"
        };
    }

    protected override void AfterAddNew()
    {
        base.AfterAddNew();
        // The route value is normalised as in DefinePage, so "station" also clears Code here.
        if (typecode.Replace("-", "").ToUpper() == "STATION")
        {
            model.Code = "";
        }
    }

    protected override void PrepareModelForSave()
    {
        model.ParamTypeId = paramTypeId;
        // Trim needs Code and Name to be non-null when saving.
        model.Code = model.Code.Trim();
        model.Name = model.Name.Trim();
    }
}
