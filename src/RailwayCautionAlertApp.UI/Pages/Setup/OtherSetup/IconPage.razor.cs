/*
 * Sets up a form-and-grid page for signboard setup parameters. DefinePage finds the SIGNBOARD
 * parameter type, keeps its Id and name, starts loading the signboard type dropdown, and points
 * the base form at the grid and save endpoints. The kept Id then filters grid rows and is written
 * onto each saved model.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Form;
using SnkNetBlazor.Grid;
using SnkNetBlazor.Controls;
using SnkNetBlazor.Models;
using SnkNetBlazor.Modal;
using SnkNetShared.Models;
using RailwayCautionAlertApp.Shared.DbModels;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup;
public partial class IconPage : SnkFormBase<ViewSetupParam, IconModel> {
    [Inject]
    private ApplicationService applicationService { get; set; }
     private int paramTypeId;
    protected override SnkFormData DefinePage()
    {
        var signboardType = StaticValueService.ParamTypeList.Find(x => x.Code == "SIGNBOARD") ?? new ParamType();
        paramTypeId = signboardType.Id;
        pageTitle = signboardType.Name;
        BindControls();
        return new SnkFormData
        {
            GridApi = "api/setupparam/grid",
            SaveApi = "api/setupparam/save"
        };
    }

    protected override BindDataParam PrepareGridParam()
    {
        var joinList = new List<JoinInfoParam>();
        joinList.Add(new JoinInfoParam
        {
            TableName = "basic_param bt",
            JoinCondition = "bt.Id = vt.RefIdInfo ->> '$.SignboardTypeId'",
            RefInfoColumns = new Dictionary<string, string> {
                { "SignboardTypeName", "bt.Name" }
            },
            JoinType = " left join"
        });
        return new BindDataParam
        {
            Condition = "ParamTypeId = " + paramTypeId,
            JoinInfo = joinList
        };
    }

    protected override void PrepareModelForSave()
    {
        model.ParamTypeId = paramTypeId;
        // Code and Name must not be null here, because Trim is called on them.
        model.Code = model.Code.Trim();
        model.Name = model.Name.Trim();
    }

    private async void BindControls()
    {
        // DefinePage does not await this method, so an empty list is in place first;
        // StateHasChanged redraws the page once the real list arrives.
        dataSourceList = new Dictionary<string, List<ValueText>> {
            { "SignboardTypeId", new List<ValueText>() }
        };
        dataSourceList["SignboardTypeId"] = await applicationService.GetValueTextAsync<BasicParam>("SIGNBOARDTYPE", "", false, "Name asc");
        StateHasChanged();
    }
}
