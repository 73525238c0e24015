/*
 * Runs the state setup form page. DefinePage finds the parameter type coded STATE, keeps its Id,
 * titles the page from it, starts loading the country list, and names the grid and save endpoints.
 * The kept Id later filters grid rows and is set on each saved model, so it stays at its default
 * until DefinePage runs.
 */
using Microsoft.AspNetCore.Components;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Form;
using SnkNetBlazor.Models;
using SnkNetShared.Models;
using System.Collections.Generic;

namespace RailwayCautionAlertApp.UI.Pages.Setup.LocationSetup
{
    [Route("/state")]
    public partial class StatePage : SnkFormBase<ViewSetupParam, StateModel>
    {
        private int paramTypeId;

        protected override SnkFormData DefinePage()
        {
            // With no STATE entry, an empty ParamType is used, so the page gets its default Id and
            // Name.
            ParamType? paramType = StaticValueService.ParamTypeList.Find(x => x.Code == "STATE") ?? new();
            paramTypeId = paramType.Id;
            pageTitle = paramType.Name;

            // Not awaited, so DefinePage returns before countries arrive.
            BindControls();

            return new SnkFormData
            {
                GridApi = "api/setupparam/grid",
                SaveApi = "api/setupparam/save"
            };
        }

        protected override BindDataParam PrepareGridParam()
        {
            List<JoinInfoParam> joins = new();
            // Adds each state's country name as CountryName, matched through the CountryId stored
            // in the JSON RefIdInfo column.
            joins.Add(new JoinInfoParam
            {
                TableName = "setup_param c",
                JoinCondition = "c.Id = vt.RefIdInfo ->> '$.CountryId'",
                RefInfoColumns = new Dictionary<string, string>() { { "CountryName", "c.Name" } }
            });

            // For example, paramTypeId 5 gives the filter "ParamTypeId = 5".
            return new BindDataParam { Condition = "ParamTypeId = " + paramTypeId, JoinInfo = joins };
        }

        protected override void PrepareModelForSave()
        {
            model.ParamTypeId = paramTypeId;

            model.Code = model.Code.Trim();
            model.Name = model.Name.Trim();
        }

        private async void BindControls()
        {
            // The empty CountryId list gives the dropdown a source while the request is pending.
            dataSourceList = new Dictionary<string, List<ValueText>> { { "CountryId", new List<ValueText>() } };

            dataSourceList["CountryId"] = await applicationService.GetValueTextAsync<SetupParam>("COUNTRY", "", false, "Name asc");

            // Redraws the page so the dropdown shows the countries loaded after the first render.
            StateHasChanged();
        }
    }
}
