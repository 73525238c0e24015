/*
 * Provides a grid-and-form page that lists and edits setup parameters of the "MAST" parameter
 * type. DefinePage resolves that type's id and starts loading dropdown sources, and the id is then
 * reused to filter grid rows and stamp saved records. Grid rows are joined to station records for
 * display names, and a modal import component can add records and refresh the grid.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Pages.Shared;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Form;
using SnkNetBlazor.Models;
using SnkNetShared.Models;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup;

public partial class MastPage : SnkFormBase<ViewSetupParam,MastModel>
{
    private string importModal = "importModalWindow";
    [Inject] private ApplicationService applicationService { get; set; }

    private int paramTypeId;
    protected override SnkFormData DefinePage()
    {
        // If no "MAST" entry exists, an empty ParamType is used instead, so paramTypeId and
        // pageTitle get that object's default values.
        var paramType = StaticValueService.ParamTypeList.Find(x => x.Code == "MAST") ?? new ParamType() { };
        paramTypeId = paramType.Id;
        pageTitle = paramType.Name;
        // Not awaited, so the page definition returns before the station list loads.
        _ =BindControls();
        return new()
        {
            GridApi = "api/setupparam/grid",
            SaveApi = "api/setupparam/save"

        };
    }

    protected override BindDataParam PrepareGridParam()
    {
        // Joins setup_param twice, once per JSON key extracted from RefIdInfo, to show each
        // station as "Name (Code)".
        List<JoinInfoParam> joinInfoParams = [];
        joinInfoParams.Add(new JoinInfoParam
        {
            TableName = "setup_param fs",
            JoinCondition = "fs.Id = vt.RefIdInfo ->> '$.FromStationId'",
            RefInfoColumns = new Dictionary<string, string>
            {
                {"FromStationName", "concat(fs.Name,' (',fs.Code,')')" }
            }
        });

        joinInfoParams.Add(new JoinInfoParam
        {
            TableName = "setup_param ts",
            JoinCondition = "ts.Id = vt.RefIdInfo ->> '$.ToStationId'",
            RefInfoColumns = new Dictionary<string, string>
            {
                {"ToStationName", "concat(ts.Name,' (',ts.Code,')')" }
            }
        });
        return new BindDataParam
        {
            Condition = $"ParamTypeId = {paramTypeId}",
            JoinInfo = joinInfoParams
        };
    }

    protected override void PrepareModelForSave()
    {
        // Records are stamped with the id resolved in DefinePage, so they match this page's grid
        // filter.
        model.ParamTypeId = paramTypeId;
        model.Code = model.Code.Trim();
        model.Name= model.Name.Trim();
    }

    private async Task BindControls()
    {
        // Both keys exist with empty lists before the await, so controls can look them up while
        // stations are still loading.
        dataSourceList = new Dictionary<string, List<ValueText>>
        {
            {"StationId",new List<ValueText>() },
            {"Direction",new List<ValueText>() }
        };

        dataSourceList["Direction"] = new()
        {
            new ValueText { Value = "U", Text = "UP"},
            new ValueText { Value = "D", Text = "DOWN"}
        };

        dataSourceList["StationId"] = await applicationService.GetValueTextAsync<SetupParam>("STATION", "", false, "Name asc");
        // Needed because this method runs unawaited, so the page must re-render once the stations
        // arrive.
        StateHasChanged();
  }

    /// <summary>
    /// The index argument is ignored, and the blank row always goes at the end.
    /// </summary>
    private void ClickAddItem(int ix)
    {
        model.MastCoordsInfo.Add(new MastCoords());
    }

    private void ClickAddItem(MastCoords item)
    {
        // Inserting at the item's own index puts the blank row before it, so an item at index 2
        // moves to 3.
        var ix = model.MastCoordsInfo.IndexOf(item);
        model.MastCoordsInfo.Insert(ix, new MastCoords());

    }

    private void ClickDeleteItem(MastCoords item)
    {
        var ix = model.MastCoordsInfo.IndexOf(item);
        model.MastCoordsInfo.RemoveAt(ix);
    }
    private void ClickImport()
    {
        // Resets the import component before the modal opens.
        importMast.OnAddNew();
        modalDialogService.Show(importModal);
    }


    private void AfterImport()
    {
        // Reloads the grid so imported records appear, then closes the modal.
        _ =BindGridAsync(true);
        modalDialogService.Hide(importModal);
    }

    public ImportMast importMast {  get; set; }
}
