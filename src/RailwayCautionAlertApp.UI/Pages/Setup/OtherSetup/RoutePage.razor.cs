/*
 * Drives a route setup form on SnkFormBase: DefinePage finds the ROUTE parameter type, keeps its
 * id and starts loading dropdown lists, then returns the grid and save endpoints. That id filters
 * the grid query and is written onto each model before saving. Click handlers edit the model's
 * pass-through station rows.
 */
using Microsoft.AspNetCore.Components;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Form;
using SnkNetBlazor.Models;
using SnkNetShared.Models;
using System;
using System.Collections.Generic;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup
{
    public partial class RoutePage: SnkFormBase<ViewSetupParam,RouteModel>
    {
        private int paramTypeId;
        private string importModal = "importModalWindow";

        protected override SnkFormData DefinePage()
        {
            // If no ROUTE type exists, an empty ParamType is used, so the id and title take its
            // defaults.
            var paramInfo = StaticValueService.ParamTypeList.Find(x => x.Code == "ROUTE")??new ParamType();
            paramTypeId = paramInfo.Id;
            pageTitle = paramInfo.Name;
            // BindControls is async void and not awaited, so the page returns before station data
            // arrives; its closing StateHasChanged redraws once the lists are filled.
            BindControls();
            return new SnkFormData
            {
                GridApi = "api/setupparam/grid",
                SaveApi = "api/setupparam/save",
            };
        }
        protected override BindDataParam PrepareGridParam()
        {
            return new BindDataParam
            {
                Condition = "ParamTypeId = "+paramTypeId.ToString()
            };
        }

        protected override void PrepareModelForSave()
        {
            model.ParamTypeId = paramTypeId;
            // Code and Name must be non-null here, or Trim throws.
            model.Code= model.Code.Trim();
            model.Name= model.Name.Trim();
        }

        private async void BindControls()
        {
            dataSourceList = new() {
                {"StationId",[] },
                {"Direction",[] },
            };

            var stationList = await applicationService.GetValueTextAsync<SetupParam>("STATION","",true,"Name asc");
            stationList.ForEach(x =>
            {
                // For example, "Central" with code "CTL" becomes "Central (CTL)", and null Data
                // gives "Central ()".
                x.Text = x.Text + " (" + x.Data?.Code + ")";
            });
            dataSourceList["StationId"] = stationList;
            dataSourceList["Direction"] = new List<ValueText>
            {
                new ()
                {
                    Value="U",
                    Text="UP"
                },
                new ()
                {
                    Value="D",
                    Text="DOWN"
                },
            };

            StateHasChanged();

        }

        private void ClickAddItem(int ix)
        {
            model.PassStationInfo.Add(new PassesThroughStation { });
        }
        private void ClickAddItem(PassesThroughStation item)
        {
            var ix = model.PassStationInfo.IndexOf(item);
            // The new row goes just before the given item; an item not in the list gives index -1,
            // and Insert throws.
            model.PassStationInfo.Insert(ix,new PassesThroughStation { });
        }
        private void ClickDeleteItem(PassesThroughStation item)
        {
            var ix = model.PassStationInfo.IndexOf(item);
            model.PassStationInfo.RemoveAt(ix);
        }
    }
}
