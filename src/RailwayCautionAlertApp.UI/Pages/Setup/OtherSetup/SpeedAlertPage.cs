/*
 * Edits speed alert parameter records through a grid and a form, with the shared form base
 * supplying model, dataSourceList, modalDialogService and the grid and save calls. DefinePage
 * finds the parameter type coded "SPEEDALERT" and keeps its Id, which then filters the grid query
 * and is stamped on every saved model. Dropdown lists load asynchronously in BindControls. Before
 * saving, the route's own station ids and direction are copied onto the model. A modal hosts the
 * import component, and the grid is refreshed once an import finishes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor;
using SnkNetBlazor.Form;
using SnkNetBlazor.Grid;
using SnkNetBlazor.Models;
using SnkNetBlazor.Modal;
using SnkNetShared.Enumerators;
using SnkNetShared.Models;
using SnkNetShared.Services;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup
{
    public partial class SpeedAlertPage : SnkFormBase<ViewTransactionParam, SpeedAlertModel>
    {

        [Inject]
        ApplicationService? applicationService { get; set; }
        /// <summary>
        /// Same id is passed to Show and Hide, so both calls act on one modal.
        /// </summary>
        string importModal = "importModalWindow";
        /// <summary>
        /// Stays 0 until DefinePage runs.
        /// </summary>
        int paramTypeId = 0;

        protected override SnkNetBlazor.Form.SnkFormData DefinePage()
        {
            // With no matching code, a new ParamType is used, so the Id and title come from its
            // defaults.
            var type = StaticValueService.ParamTypeList.Find(x => x.Code == "SPEEDALERT") ?? new ParamType();
            paramTypeId = type.Id;
            pageTitle = type.Name;
            // Not awaited, so DefinePage returns before the lists are loaded.
            BindControls();
            return new SnkFormData() { GridApi = "api/transactionparam/grid", SaveApi = "api/transactionparam/save" };
        }

        protected override BindDataParam PrepareGridParam()
        {
            var joinInfo = new List<JoinInfoParam>();
            // Each join reads an id from a JSON path in vt.RefIdInfo and exposes the listed
            // expressions under the dictionary keys; left join keeps rows whose route or station
            // is missing.
            joinInfo.Add(new JoinInfoParam() { TableName = "setup_param r", JoinCondition = "r.Id = vt.RefIdInfo ->> '$.RouteId'", RefInfoColumns = new Dictionary<string, string>() { { "RouteName", "r.Name" },  { "Direction", "r.PrimaryInfo ->> '$.Direction'" } }, JoinType = " left join " });
            joinInfo.Add(new JoinInfoParam() { TableName = "setup_param fs", JoinCondition = "fs.Id = vt.RefIdInfo ->> '$.FromStationId'", RefInfoColumns = new Dictionary<string, string>() { { "FromStationName", "concat(fs.Name,' (',fs.Code,')')" } }, JoinType = " left join " });
            joinInfo.Add(new JoinInfoParam() { TableName = "setup_param ts", JoinCondition = "ts.Id = vt.RefIdInfo ->> '$.ToStationId'", RefInfoColumns = new Dictionary<string, string>() { { "ToStationName", "concat(ts.Name,' (',ts.Code,')')" } }, JoinType = " left join " });

            // Only rows of this parameter type whose SpeedLimitInfo JSON array has at least one
            // entry are listed.
            return new BindDataParam()
            {
                Condition = $"ParamTypeId = {paramTypeId} and  json_length(PrimaryInfo ->> '$.SpeedLimitInfo') > 0 ",
                JoinInfo = joinInfo
            };
        }

        protected override void PrepareModelForSave()
        {
            model.ParamTypeId = paramTypeId;
            model.Code = model.Code.Trim();
            model.Name = model.Name.Trim();
            // The route list is loaded with needFullData, so Data carries the full SetupParam.
            var route = (SetupParam)dataSourceList["RouteId"].Find(x => x.Value == model.RouteId)?.Data;
            // A null conversion result is saved as 0.
            model.FromStationId = JsonToValueConvertService.ToInt(route.AdditionalData["FromStationId"]) ?? 0;
            model.ToStationId = JsonToValueConvertService.ToInt(route.AdditionalData["ToStationId"]) ?? 0;
            model.Direction = route.AdditionalData["Direction"]?.ToString() ?? "";
        }

        private async void BindControls()
        {
            // Every key gets an empty list first, so lookups work before the awaited loads finish.
            dataSourceList = new Dictionary<string, List<ValueText>>() { { "RouteId", new List<ValueText>() }, { "StationId", new List<ValueText>() }, { "Direction", new List<ValueText>() } };
            dataSourceList["Direction"] = new List<ValueText>() { new ValueText { Value = "U", Text = "UP" }, new ValueText { Value = "D", Text = "DOWN" } };
            dataSourceList["StationId"] = await applicationService.GetValueTextAsync<SetupParam>("STATION");
            dataSourceList["RouteId"] = await applicationService.GetValueTextAsync<SetupParam>("ROUTE", needFullData: true);
            base.StateHasChanged();
        }

        private void ClickAddItem(int ix)
        {
            // Appends a blank entry at the end.
            model.SpeedLimitInfo.Add(new SpeedAlertCoords());
        }

        private void ClickAddItem(SpeedAlertCoords item)
        {
            // Inserting at the item's own index puts the blank entry before it: for [a, b] and
            // item b, the index is 1, giving [a, new, b].
            var ix = model.SpeedLimitInfo.IndexOf(item);
            model.SpeedLimitInfo.Insert(ix, new SpeedAlertCoords());
        }

        private void ClickDeleteItem(SpeedAlertCoords item)
        {
            // IndexOf matches the first equal entry, so that is the position removed.
            var ix = model.SpeedLimitInfo.IndexOf(item);
            model.SpeedLimitInfo.RemoveAt(ix);
        }

        public ImportSpeedAlert? importSpeedAlert { get; set; }


        private void ClickImport()
        {
            // Runs OnAddNew on the import component before its modal opens.
            importSpeedAlert!.OnAddNew();
            modalDialogService.Show(importModal);
        }

        private void AfterImport()
        {
            // Reloads the grid so imported rows appear, then closes the modal.
            BindGridAsync(true);
            modalDialogService.Hide(importModal);
        }
    }
}
